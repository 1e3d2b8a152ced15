using UnityEngine;
using CommonDataClass;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구ID 검사에 성공
	/// </summary>
	public struct Friend_FindFriendSuccess : EventData
	{
		/// <summary>
		/// 친구의 방계정 정보
		/// </summary>
		public DC_SIMPLE_ACCOUNT simple_account;
		
		/// <summary>
		/// Ctor
		/// </summary>
		public Friend_FindFriendSuccess( DC_SIMPLE_ACCOUNT simple_account )
		{
			// The account object is shared, not copied, so later edits to it are seen by
			// receivers.
			this.simple_account = simple_account;
		}
	}
}
