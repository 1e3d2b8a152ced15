/*
 * Static request helpers for the event screens. Each method builds a handler for the server reply,
 * then sends one NetworkManager request with its message type and arguments. The handler runs the
 * caller's optional callback last. Reward handlers first apply reward_drop_item to DataManager,
 * then rebuild the rewards to display from event settings held in EventGlobals, and send an
 * ItemAcquire_Open event. RequestEventAllList stores the shared settings these lookups read, and
 * setEventRecord spreads the player's own progress over the same stores.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game.Event;
using Coma.Network;
using Coma.OutGame.EventNDay;
using Coma.OutGame.EventFirstCharge;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Event
{
	using Action = System.Action;
	public class EventUILogic
	{
		/// <summary>
		/// 내 이벤트 데이터 요청 (접속 시 1회 요청)
		/// </summary>
		public static void RequestEventMyRecord(Action callback = null)
		{
			// The reply body is not read and nothing is stored here; only the callback runs.
			Action<JObject> callNetCB = (result) => {
				if(callback != null)
					callback();
			};
			
			NetworkManager.Instance.Request(CMMCMsgType.EventMyRecord, callNetCB);
		}

		/// <summary>
		/// 측정기 기록에 따른 레벨업 아이템 획득
		/// </summary>
		/// <param name="level">기록 레벨 값 (레벨이 오르는 조건 기록 값)</param>
		/// <param name="rewardList">보상 리스트. 획득 연출용 UI를 띄울 리스트</param>
		public static void RequestEventLevelupItemGet(int level, List<RewardData> rewardList, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				// Drops are applied to DataManager before the acquire popup event is built from
				// the same reward_drop_item array.
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
				// The displayed list combines the caller-supplied rewardList with the server's
				// drop items; nothing is looked up in local settings for this event.
				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewardList, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventLevelupItemGet, callNetCB, null, level);
		}

		/// <summary>
		/// 사격 이벤트 보상지급 (실패해도 소모)
		/// </summary>
		public static void RequestEventGunshoot(Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				// Only a result event is raised; the reply's contents are not applied to local
				// data here.
				EventManager.Send(new Event_ResultGunshot());
				
				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventGunshoot, callNetCB);
		}
		
		/// <summary>
		/// 복권 긁기 이벤트 보상 지급 (보상은 캐시만)
		/// </summary>
		public static void RequestEventLotteryScratch(Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				// PopUpLottery listens for this event and reads the prize from
				// lotteryEvent.getMyData().peri. This handler does not update that value, so it
				// must already hold the prize.
				EventManager.Send(new Event_LotteryPopUpOpen());
				
				if(callback != null)
					callback();
			};
			
			NetworkManager.Instance.Request(CMMCMsgType.EventLotteryScratch, callNetCB);
		}

		public static void RequestEventServerOpenFundBuy(long event_id, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				int iTmp;
				// The count comes back as a token converted to text and then parsed. If parsing
				// fails, the stored count stays as it was. It is stored under the id of the event
				// currently held by serverOpenFundEvent, not under the event_id argument.
				if(int.TryParse(result["serveropenfund_buycount"].ToString(), out iTmp) == true)		// String -> Int
				{
					EventGlobals.allEventData.serverOpenFundEvent.setBuyCount(EventGlobals.allEventData.serverOpenFundEvent.getEvent().event_id, iTmp);
				}

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerOpenFundBuy, callNetCB, null, event_id);
		}

		public static void RequestEventServerOpenFundDetailGetItem(long event_id, int accountlv, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				List<RewardData> rewardList = new List<RewardData>();
				// The reward to show is found locally: detail is a JSON array string of per-level
				// entries, and the first entry whose accountlv equals the claimed level supplies
				// one reward. For example, with entries for levels 10 and 20 and accountlv 20,
				// only the second entry's reward string is parsed. With no match, or a reward that
				// parses to null, rewardList stays empty and is still passed on.
				JArray allDetail = JArray.Parse(EventGlobals.allEventData.serverOpenFundEvent.getEvent().detail);
				if(allDetail != null && allDetail.Count > 0)
				{
					for(int i = 0, imax = allDetail.Count; i < imax; i++)
					{
						ServerOpenFundEventProperty serverOpenFundEventProperty = allDetail[i].ToObject<ServerOpenFundEventProperty>();

						if(accountlv == serverOpenFundEventProperty.accountlv)
						{
							RewardData rd = SBBUIUtil.parseRewardStringOne(serverOpenFundEventProperty.reward);
							if(rd != null)
							{
								rewardList.Add(rd);
							}

							// Stops at the first match, so a later entry with the same level is
							// never used.
							break;
						}
					}
				}

				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewardList, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerOpenFundDetailGetItem, callNetCB, null, event_id, accountlv);
		}

		public static void RequestEventServerOpenFundDetailBuyCountGetItem(long event_id, int buycount, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				List<RewardData> rewardList = new List<RewardData>();
				// Same lookup as the account-level claim, but over detail_buycount and matched on
				// purchase count.
				JArray allDetail = JArray.Parse(EventGlobals.allEventData.serverOpenFundEvent.getEvent().detail_buycount);
				if(allDetail != null && allDetail.Count > 0)
				{
					for(int i = 0, imax = allDetail.Count; i < imax; i++)
					{
						ServerOpenFundEventBuyCountProperty serverOpenFundEventBuyCountProperty = allDetail[i].ToObject<ServerOpenFundEventBuyCountProperty>();

						if(buycount == serverOpenFundEventBuyCountProperty.buycount)
						{
							RewardData rd = SBBUIUtil.parseRewardStringOne(serverOpenFundEventBuyCountProperty.reward);
							if(rd != null)
							{
								rewardList.Add(rd);
							}

							break;
						}
					}
				}

				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewardList, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerOpenFundDetailBuyCountGetItem, callNetCB, null, event_id, buycount);
		}

		public static void RequestEventServerNConnectGetItem(long event_id, int day, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				List<RewardData> rewards = null;
				// The whole detail array is deserialized and the first entry for the claimed day
				// is used. If none matches, rewards stays null and null is passed to the acquire
				// popup along with the drops.
				List<NConnectEventProperty> props = JArray.Parse(EventGlobals.allEventData.nConnectEvent.getEvent().detail).ToObject<List<NConnectEventProperty>>();
				NConnectEventProperty prop = props.Find(x => x.day == day);
				if(prop != null)
				{
					rewards = SBBUIUtil.parseRewardString(prop.reward);
				}

				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewards, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerNConnectGetItem, callNetCB, null, event_id, day);
		}

		public static void EventServerKeepConnectGetItem(long event_id, int minute, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				List<RewardData> rewards = null;
				// Matches on minute the way the N-day claim matches on day; no match leaves
				// rewards null.
				List<KeepConnectEventProperty> props = JArray.Parse(EventGlobals.allEventData.keepConnectEvent.getEvent().detail).ToObject<List<KeepConnectEventProperty>>();
				KeepConnectEventProperty prop = props.Find(x => x.minute == minute);
				if(prop != null)
				{
					rewards = SBBUIUtil.parseRewardString(prop.reward);
				}

				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewards, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerKeepConnectGetItem, callNetCB, null, event_id, minute);
		}

		public static void RequestEventAllList(Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				// When compressed_data is absent, none of the three stores is touched, but the
				// callback still runs.
				if(result["compressed_data"] != null)
				{
					// compressed_data arrives as text and is decompressed to a JSON string before
					// parsing; the one parsed object feeds all three stores.
					string decStr = Crypto.Decompress(result["compressed_data"].ToString());
					JObject jObject = JObject.Parse(decStr);
					// DC_SERVER_COMMON_EVENT_SETTING의 SC_SERVER_COMMON_EVENT_SETTING 컬럼 (allEventData)
					EventGlobals.allEventData.setAllEventData(jObject);

					// DC_SERVER_COMMON_EVENT_SETTING의 row로 마련한 전용 세팅 (지금은 출석체크 달력 용도)
					EventNDayGlobals.data.setData(jObject["eventServerOpenNdaySettings"], result["server_open_time"]);
					
					// DC_SERVER_EVENT_FIRST_CHARGE_SETTING 리스트 (기간 이벤트, 항상 1개로 영구 고정)
					EventFirstChargeGlobals.data.setData(jObject["eventServerFirstCharge"]);
				}

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventAllList, callNetCB);
		}

		public static void RequestEventGetServerOpenFundBuyCount(Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				long lTmp;
				int iTmp;
				// Both fields must parse, or nothing is stored. On success, refresh re-derives the
				// event state after the count changes.
				if(long.TryParse(result["event_id"].ToString(), out lTmp) == true && int.TryParse(result["buycount"].ToString(), out iTmp) == true)		// String -> Long, Int
				{
					EventGlobals.allEventData.serverOpenFundEvent.setBuyCount(lTmp, iTmp);
					EventGlobals.allEventData.refresh();
				}

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventGetServerOpenFundBuyCount, callNetCB);
		}

		public static void RequestEventServerVipDisposableReward(long event_id, string package_name, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				// The displayed rewards come from the local one-time VIP package setting found by
				// package_name, while the granted items come from the reply.
				List<RewardData> rewards = SBBUIUtil.parseRewardString(EventGlobals.allEventData.disposableVIPPackageEvent.getReward(package_name));
				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewards, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			// package_name is sent Base64-encoded; the lookup in the reply handler uses the plain
			// name.
			NetworkManager.Instance.Request(CMMCMsgType.EventServerVipDisposableReward, callNetCB, null, event_id, Crypto.base64Encode(package_name));
		}

		public static void RequestEventServerVipRepeatReward(long event_id, string package_name, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				// Same flow as the one-time VIP reward, but reads the repeatable package setting.
				List<RewardData> rewards = SBBUIUtil.parseRewardString(EventGlobals.allEventData.repeatableVIPPackageEvent.getReward(package_name));
				ItemAcquire_Open itemEvent = ItemAcquire_Open.createInstanceResourceAndDropItem(rewards, result["reward_drop_item"]);
				EventManager.Send(itemEvent);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventServerVipRepeatReward, callNetCB, null, event_id, Crypto.base64Encode(package_name));
		}

		public static void RequestEventHotSaleGet(long event_id, int key, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
				// Unlike the handlers above, this one hands the whole reply to openItemAcquire
				// instead of building an ItemAcquire_Open from local settings.
				SBBUIUtil.openItemAcquire(result);

                if(callback != null)
                    callback();
            };

			NetworkManager.Instance.Request(CMMCMsgType.EventHotSaleGet, callNetCB, null, event_id, key);
		}

		public static void RequestEventPeriConsumeGet(long event_id, int key, Action callback = null)
		{
			// Consume and charge claims share one message type and differ only by the type string
			// sent as the last argument.
			RequestEventPeriChargeConsumeGet(event_id, key, "consume", callback);
		}

		public static void RequestEventPeriChargeGet(long event_id, int key, Action callback = null)
		{
			RequestEventPeriChargeConsumeGet(event_id, key, "charge", callback);
		}

		private static void RequestEventPeriChargeConsumeGet(long event_id, int key, string type, Action callback = null)
		{
			Action<JObject> callNetCB = (result) => {
				Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
				SBBUIUtil.openItemAcquire(result);

				if(callback != null)
					callback();
			};

			NetworkManager.Instance.Request(CMMCMsgType.EventPeriChargeConsumeGet, callNetCB, null, event_id, key, type);
		}

		/// <summary>
		/// Public entry for the player's event record as JSON. Null is ignored; otherwise it is
		/// deserialized to DC_EVENT_RECORD and spread over the stores.
		/// </summary>
		public static void setEventRecord(JToken jt)
		{
			if(jt == null)
				return;

			setEventRecord(jt.ToObject<DC_EVENT_RECORD>());
		}

		private static void setEventRecord(DC_EVENT_RECORD der)
		{
			if(der == null)
				return;

			// Each store gets its part of the record: the general events take the whole record,
			// the open-day calendar takes the completed ids, and first-charge data takes its JSON
			// string.
			EventGlobals.allEventData.setAllMyData(der);
			EventNDayGlobals.data.setMyData(der.serverOpenEventCompleteIDS);
			EventFirstChargeGlobals.data.setMyData(der.serverFirstCharge);

			// refresh runs after all three stores are set, so the general event state is
			// recomputed from the new record.
			EventGlobals.allEventData.refresh();
		}
	}
}
