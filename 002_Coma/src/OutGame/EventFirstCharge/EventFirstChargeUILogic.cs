/*
 * Sends the first-charge reward claim. The reply's drops are applied to DataManager and shown in
 * an acquire popup together with the rewards listed in the current first-charge setting, or with
 * none if no event is current, before the optional callback runs.
 */
using System;
using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;
using Coma.Network;
using Coma.OutGame.EventNDay;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.EventFirstCharge
{
	using Action = System.Action;
	public class EventFirstChargeUILogic
	{
		public static void RequestEventServerFirstChargeReward(long event_id, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				List<RewardData> rewards = null;
				if(EventFirstChargeGlobals.data.hasEvent)
				{
					rewards = SBBUIUtil.parseRewardString(EventFirstChargeGlobals.data.getEvent().reward);
				}

				EventManager.Send(ItemAcquire_Open.createInstanceResourceAndDropItem(rewards, result["reward_drop_item"]));

				if(callback != null)
					callback();
			};
			
			NetworkManager.Instance.Request(CMMCMsgType.EventServerFirstChargeReward, callNetCB, null, event_id);
		}
	}
}
