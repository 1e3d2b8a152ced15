/*
 * Sends the ranked-arena server requests and applies each response: ranking info goes to
 * ArenaRankGlobals, account state goes to DataManager, and visit data and skill saves go back to
 * the caller through callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.OutGame.UILogicEvent;
using Coma.Network;
using Coma.Utility;

using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.Data;
using Coma.Data.Server;

namespace Coma.OutGame.ArenaRank {
	using Action = System.Action;
public class ArenaRankUILogic {

	/// <summary>
	/// Clearing before the request leaves the UI with an empty list until the response arrives.
	/// </summary>
	public static void Request_GetArenaRankInfo() {
		ArenaRankGlobals.Reset();
		Action<JObject> doWork = (result) => {
			ArenaRankGlobals.SetArenaRankInfo(result);
		};
		NetworkManager.Instance.Request(CMMCMsgType.GetArenaRankInfo, doWork, null);
	}

	
	public static void Request_VisitAccount(long targetAUID, Action<JObject> callback) {
		Action<JObject> doWork = (result) => {
			callback((JObject)result["visit_info"]);
		};
		NetworkManager.Instance.Request(CMMCMsgType.VisitAccount, doWork, null, new object[] { targetAUID });
	}

	public static void Request_ResetArenaRankDailyPlayCount() {
		Action<JObject> doWork = (result) => {
			DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
		};
		NetworkManager.Instance.Request(CMMCMsgType.ResetArenaRankDailyPlayCount, doWork, null);
	}
	
	/// <summary>
	/// On success, only the formation field is passed to SetRankingWarInfo, wrapped in a new
	/// object.
	/// </summary>
	public static void Request_UpdateArenaRankFormation(string formation) {
		Action<JObject> doWork = (result) => {
			JObject jObject = new JObject();
			jObject["formation"] = formation;
			DataManager.Instance.SetRankingWarInfo(jObject);
		};
		NetworkManager.Instance.Request(CMMCMsgType.UpdateArenaRankFormation, doWork, null, new object[] { formation });
	}
	
	/// <summary>
	/// Each reward entry adds its table rewards by reward_id and applies its drop items to the
	/// account; everything collected opens as one acquisition popup.
	/// </summary>
	public static void Request_GetArenaRankReward() {
		Action<JObject> doWork = (result) => {
			DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
			List<Coma.Data.Server.RewardData> rewardData = new List<Coma.Data.Server.RewardData>();
			
			JArray item_drop = new JArray();
			if (result["reward_info"] != null) {
				JArray reward_list = result["reward_info"] as JArray;
				for(int i=0 ; i<reward_list.Count ; i++) {
					List<RewardData> reward = Utility.SBBUIUtil.getRewardDataList(Convert.ToInt32(reward_list[i]["reward_id"]));
					if (reward != null && reward.Count > 0) {
						rewardData.AddRange(reward);
					}
					
					JArray drop = reward_list[i]["reward_drop_item"] as JArray;
					if (drop != null && drop.Count > 0) {
						DataManager.Instance.AcquireReward(drop);
						for (int j = 0; j < drop.Count; j++) {
							item_drop.Add(drop[j]);
						}
					}
				}
			}
			EventManager.Send(ItemAcquire_Open.createInstanceResourceAndDropItem(rewardData, item_drop));
		};
		NetworkManager.Instance.Request(CMMCMsgType.GetArenaRankReward, doWork, null);
	}
	
	/// <summary>
	/// The sequence is sent as base64 of compact JSON, and on success the same data is stored as
	/// JSON on the local master, where Util.getSkillOrder later reads it.
	/// </summary>
	public static void Request_CharacterSetSkillSequence(int masterID, CharSkillSequence data, Action callback = null) {
		Action<JObject> doWork = (result) => {
			DC_CHAR dcChar = DataManager.Instance.FindMaster(masterID);
			if (dcChar != null) {
				dcChar.skillSequence = JsonUtil.ToJObject(data).ToString();
			}
			if (callback != null) {
				callback();
			}
		};
		
		NetworkManager.Instance.Request(CMMCMsgType.CharacterSetSkillSequence, doWork, null
			, new object[] { masterID, Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(data), Formatting.None)) });
	}
	
}
}
