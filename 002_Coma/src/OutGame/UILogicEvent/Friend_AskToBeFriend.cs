using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구추가 요청
	/// </summary>
	public struct Friend_AskToBeFriend : EventData
	{
		/// <summary>
		/// 친구계정ID
		/// </summary>
		public long t_auid;

		/// <summary>
		/// Ctor
		/// </summary>
		public Friend_AskToBeFriend(long t_auid)
		{
			// Any long is accepted; validity is left to the receiver.
			this.t_auid = t_auid;
		}
	}
}
