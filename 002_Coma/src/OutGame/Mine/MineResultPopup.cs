/*
 * Shows the rewards each character brought back from the mine, parsed from the server's
 * complete_reward_info array. On closing, it merges them by resource type into one item-acquire
 * event.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonDataClass;
using Coma.OutGame;
using System;
using Coma.Data;
using Coma.Data.Server;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;
using Coma.UI.Component;
using Coma.Game.GUI;

using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mine
{
	public class MineResultPopup : PopupBase {
		public SBBUIScrollView scrollview;

		/// <summary>
		/// One character's rewards as (resource type, amount) pairs, in server order.
		/// </summary>
		public struct MineResult
		{
			public int sid;
			public List<System.Tuple<GameResourceType, int>> rewards;
		}

		List<MineResult> result = new List<MineResult>();

		protected override void Start()
		{
			base.Start();
			scrollview.onInitializeItem = OnInitializeItem; 
		}

		/// <summary>
		/// Sums the rewards of all characters per resource type, then opens the acquire screen; two
		/// characters each bringing 100 of one type yield a single entry of 200.
		/// </summary>
		public override void Close()
		{
			base.Close ();
			List<RewardData> lstReward = new List<RewardData>();
			for (int i = 0; i < result.Count; i++) {
				for(int j = 0 ; j < result[i].rewards.Count ; j++){
					MineResult target = result[i];
					System.Tuple<GameResourceType, int> reward = target.rewards[j];
					RewardData dat = lstReward.Find( x => x.resourceType == reward.Item1 );
					if(dat == null){
						lstReward.Add( new RewardData(){ resourceType = reward.Item1, resourceNum = reward.Item2 } );
					}else{
						dat.resourceNum += reward.Item2;
					}
				}
			}
			EventManager.Send<ItemAcquire_Open>(ItemAcquire_Open.createInstanceResourceAndDropItem (lstReward,null));
		}

		/// <summary>
		/// Each row has three reward slots named 0 to 2. Slots past the reward count are hidden,
		/// and rewards past the third appear only in the merged total at Close.
		/// </summary>
		void OnInitializeItem(GameObject go, int index)
		{
			MineResult item = result[index];
			Master master = Master.Get(item.sid);
			go.transform.SetChildSpriteName("Face/Texture", System.IO.Path.GetFileName(master.icon), true);
			for (int i = 0; i < 3; i++)
			{
				RewardSlot reward = go.transform.FindComponent<RewardSlot>(i.ToString(), true);
				if(i < item.rewards.Count)
				{
					reward.gameObject.SetActive(true);
					reward.SetReward(item.rewards[i].Item1, item.rewards[i].Item2);
				}
				else
				{
					reward.gameObject.SetActive(false);
				}
			}
		}

		public void Show(JArray ja)
		{
			// Earlier results are cleared so that Close totals only this reply.
			result.Clear();
			for (int i = 0; i < ja.Count; i++) {
				JObject jo = (JObject)ja[i];
				var mr = new MineResult();
				mr.rewards = new List<System.Tuple<GameResourceType, int>>();
				mr.sid = (int)jo["char_sid"];
				JArray rewards = (JArray)jo["gr_reward_delta"];
				for (int j = 0; j < rewards.Count; j++)
				{
					JObject k = (JObject)rewards[j];
					mr.rewards.Add(new System.Tuple<GameResourceType, int>((GameResourceType)(int)k["type"], (int)k["amount"]));
				}
				// The optional extra parts count is added as a COMMON_CHAR_PARTS reward only when
				// it is positive.
				if(jo["extra_common_char_parts_num"] != null)
				{
					int extraParts = (int)jo["extra_common_char_parts_num"];
					if(extraParts > 0)
						mr.rewards.Add(new System.Tuple<GameResourceType, int>(GameResourceType.COMMON_CHAR_PARTS, extraParts));
				}
				result.Add(mr);
			}
			scrollview.SetDataCount(result.Count);
			base.Show();
		}
	}
}
