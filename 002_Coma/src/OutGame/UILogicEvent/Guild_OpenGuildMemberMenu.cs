using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 유저의 계정정보 팝업을 열 때
	/// </summary>
	public struct Guild_OpenGuildMemberMenu : EventData
	{
		/// <summary>
		/// 유저의 Aid
		/// </summary>
		public long userAUID;

		/// <summary>
		/// Ctor
		/// </summary>
		public Guild_OpenGuildMemberMenu(long userAUID)
		{
			// Any long is accepted; checking it is left to the receiver.
			this.userAUID = userAUID;
		}
	}
}
