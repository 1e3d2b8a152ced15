using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구에게 우정포인트 보내기 성공시
	/// </summary>
	public struct Friend_SendFriendPointSuccess : EventData
	{
		/// <summary>
		/// 보낸 횟수
		/// </summary>
		public int send_count;

		/// <summary>
		/// Ctor
		/// </summary>
		public Friend_SendFriendPointSuccess(int send_count)
		{
			// A plain count copied from the caller; this struct does no range check.
			this.send_count = send_count;
		}
	}
}
