using System.Collections.Generic;
using CommonDataClass;
using Coma.OutGame;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 길드 추천받기 로직이 끝날 때
	/// </summary>
	public struct Guild_SetRecommendedGuild : EventData
	{
		/// <summary>
		/// 길드 리스트
		/// </summary>
		public List<DC_GUILD> guildList;

		/// <summary>
		/// Ctor
		/// </summary>
		public Guild_SetRecommendedGuild(List<DC_GUILD> guildList)
		{
			// The list is shared, not copied; it may be empty.
			this.guildList = guildList;
		}
	}
}
