using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구ID직접입력 요청 팝업에서 요청취소
	/// </summary>
	public struct Friend_DeleteAskToBeFriend : EventData
	{
		/// <summary>
		/// 친구계정ID
		/// </summary>
		public long t_auid;

		/// <summary>
		/// Ctor
		/// </summary>
		public Friend_DeleteAskToBeFriend(long t_auid)
		{
			// The id is stored as given; zero or negative values are not checked here.
			this.t_auid = t_auid;
		}
	}
}
