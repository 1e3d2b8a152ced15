using System.Collections.Generic;
using CommonDataClass;
using Coma.OutGame;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 길드 상세정보 팝업을 열 때
	/// </summary>
	public struct Guild_OpenGuildInfo : EventData
	{
		/// <summary>
		/// 길드 정보
		/// </summary>
		public DC_GUILD guild;

		/// <summary>
		/// 길드원 목록
		/// </summary>
		public List<DC_GUILD_MEMBER> guildMemberList;

		/// <summary>
		/// Ctor
		/// </summary>
		public Guild_OpenGuildInfo(DC_GUILD guild, List<DC_GUILD_MEMBER> guildMemberList)
		{
			this.guild = guild;
			// The member list is shared, not copied, and is not tied to guild here.
			this.guildMemberList = guildMemberList;
		}
	}
}
