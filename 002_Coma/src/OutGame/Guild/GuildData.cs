/*
 * Holds one guild's info plus an optional member list; the DC_GUILD constructor leaves the member
 * list null, while the JSON constructor fills both parts.
 */
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Guild
{
	public class GuildData {
		public DC_GUILD guildinfo;
		public List<DC_GUILD_MEMBER> memberlist;

		public GuildData ( DC_GUILD guildinfo) {
			this.guildinfo = guildinfo;
		}

		public GuildData( JObject jo) {
			guildinfo = jo["guildinfo"].ToObject<DC_GUILD>();
			memberlist = jo["memberlist"].ToObject<List<DC_GUILD_MEMBER>>();
		}
	}

}
