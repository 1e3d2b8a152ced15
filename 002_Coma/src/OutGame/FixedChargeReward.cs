/*
 * Previews the rewards in a server result and grants them only when the button is pressed. Show
 * parses the result into entries and fills slots in order. Extra slots are hidden, and nothing
 * opens when there are no rewards.
 */
using System;
using Coma.Data;
using Coma.Game.GUI;
using Coma.OutGame.Event;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame
{
	public class FixedChargeReward : PopupBase
	{
		[Serializable]
		public struct Attributes
		{
			public UIGrid grid;
			public RewardSlot[] slots;
			public UIButton button;
		}

		public Attributes attributes;
		
		#region public

		public void Show(JObject result)
		{
			var eventObject = UILogicEvent.ItemAcquire_Open.createInstanceFromJObject(result, 0, 1);
			
			if(eventObject.reward == null) return;
			if(eventObject.reward.Count == 0) return;
			
			base.Show(null);

			for(int i = 0; i < attributes.slots.Length; i++)
			{
				var slot = attributes.slots[i];
				
				if(i < eventObject.reward.Count)
				{
					slot.gameObject.SetActive(true);
					slot.SetReward(eventObject.reward[i]);
				}
				else
				{
					slot.gameObject.SetActive(false);
				}
			}
			
			// Hidden slots are left out of the grid so shown rewards pack together.
			attributes.grid.hideInactive = true;
			attributes.grid.Reposition();

			EventDelegate.Set(attributes.button.onClick, () =>
			{
				// Grants from the raw reward_drop_item array rather than from the shown entries.
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
				
				Close();
			});
		}

		#endregion
	}
}
