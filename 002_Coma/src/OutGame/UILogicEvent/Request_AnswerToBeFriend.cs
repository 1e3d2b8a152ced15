using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 친구 요청에 대한 응답
	/// </summary>
	public struct Request_AnswerToBeFriend : EventData
	{
		/// <summary>
		/// 요청한 사람 AUID
		/// </summary>
		public long t_auid;

		/// <summary>
		/// Ctor
		/// </summary>
		public Request_AnswerToBeFriend(long t_auid)
		{
			// Holds the requester's id, not the local account's.
			this.t_auid = t_auid;
		}
	}
}
