using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Coma.Data.Server;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// Warrior perform results: entry i of char_list goes with entry i of reward_drop_item.
	/// </summary>
	public struct WarriorPerform_WarriorPerformNotificationOpen : EventData
	{
		public List<CharGameResource> char_list;
		public List<RewardDropItem> reward_drop_item;

		public WarriorPerform_WarriorPerformNotificationOpen(JToken char_list, JToken reward_drop_item)
		{
			// A missing key leaves the list null; the receiver then shows nothing.
			this.char_list = char_list != null ? char_list.ToObject<List<CharGameResource>>() : null;
			this.reward_drop_item = reward_drop_item != null ? reward_drop_item.ToObject<List<RewardDropItem>>() : null;
		}
	}
}
