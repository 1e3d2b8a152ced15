using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구 대전
	/// </summary>
	public struct Friend_Battle : EventData
	{
		/// <summary>
		/// 친구의 UID
		/// </summary>
		public long friend_uid;
		
		/// <summary>
		/// Ctor
		/// </summary>
		public Friend_Battle(long friend_uid)
		{
			// No check is made that this uid is actually a friend.
			this.friend_uid = friend_uid;
		}
	}
}
