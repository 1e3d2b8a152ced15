/*
 * Wraps the warrior-perform server requests. Each reply handler puts the returned slot info into
 * WarriorPerformGlobals through setWarriorPerformInfo. That step also asks FriendGlobals for
 * account info on the three slot friends. Depending on the request, a handler may also apply
 * rewards and master data, or send events such as the receive list, received points and the return
 * notification. Send and unlock merge without overwriting, which keeps local picks on unsent
 * slots. Get, cancel and reward replace every slot.
 */
using UnityEngine;
using Coma.OutGame;
using Coma.Data;
using Coma.OutGame.Friend;
using Coma.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;
using Coma.Data.Server;
using Coma.Utility;
using System;
using System.Collections.Generic;
using CommonDataClass;

namespace Coma.OutGame.WarriorPerform
{
    using Action = System.Action;
    public class WarriorPerformUILogic
    {

		public static void Request_GetWarriorPerform(Action callback = null)
		{
			Action<JObject> netCallback = (JObject result) => {

				setWarriorPerformInfo(result["warrior_perform_info"]);

				// When there is a received-request list, the caller's callback is passed to the
				// friend-info request instead of being called here.
				JArray list = result["recv_req"] as JArray;
				if (list != null) {
					List<long> friends = new List<long>();
					for (int i=0, count=list.Count; i<count; ++i) {
						friends.Add(list[i].ToObject<DC_RECV_WARRIOR_PERFORM_REQ>().f_uid);
					}
					FriendGlobals.requestSimpleAccountInfoIfNeeded(friends, callback);


                    EventManager.Send(new WarriorPerform_SetReceiveList(list));
				}
				else if (callback != null) {
					callback();
				}

			};
			NetworkManager.Instance.Request (CMMCMsgType.GetWarriorPerform, netCallback);
		}
		
		//--------------------------------------
		public static void Request_SendWarriorPerform(long friend_uid, int char_sid, int slot, int type)
		{
			Action<JObject> callback = (JObject result) => {
				setWarriorPerformInfo(result["warrior_perform_info"], false);
			};
			// Merging with overwriteAll false means a slot the server reports with master 0 keeps
			// any master picked locally.
			NetworkManager.Instance.Request (CMMCMsgType.SendWarriorPerform, callback, null, friend_uid, char_sid, slot, type);
		}
				
		//--------------------------------------
		public static void Request_UnlockWarriorPerformSlot(Action callback = null)	// 슬롯 구매
		{
			Action<JObject> netCallback = (JObject result) => {
				setWarriorPerformInfo(result["warrior_perform_info"], false);

				if (callback != null) {
					callback();
				}
			};
			NetworkManager.Instance.Request (CMMCMsgType.UnlockWarriorPerformSlot, netCallback);
		}

		//------------------------------------------------
		public static void Request_ConfirmRecvWarriorPerformReq(long reqUid, Action callback= null)	// 우정 포인트 수령 확인
		{
			Action<JObject> callbackOn = (JObject result) => {

				if (result["confirm_recv_req"] != null) {
                    EventManager.Send(new WarriorPerform_ConfirmPointReceived(result["confirm_recv_req"].ToObject<DC_RECV_WARRIOR_PERFORM_REQ>()));
				}
				DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray);
				
				// The whole reply is passed to the item-acquire popup after the rewards are
				// applied to the account data.
				SBBUIUtil.openItemAcquire(result, 0, 1);
				
				if (callback != null)
					callback();
			};
			NetworkManager.Instance.Request (CMMCMsgType.ConfirmRecvWarriorPerformReq, callbackOn, null, reqUid);
		}

		//--------------------------------------
		public static void Request_WarriorPerformGetReward(Action callback = null) // 보낸 마스터 돌아옴. 우정 포인트 수령
		{
			Action<JObject> netCallback = (JObject result) => {

				// Masters and rewards are applied before the slot info is refreshed. The slot
				// refresh sends an update event that can start another reward check.
				DataManager.Instance.UpdateMastersData(result["char_list"]);
				DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray);

				setWarriorPerformInfo(result["warrior_perform_info"]);

				// WarriorPerform handles this event by loading the notification scene. That scene
				// queues each returned master with its reward.
				EventManager.Send(new WarriorPerform_WarriorPerformNotificationOpen(result["char_list"], result["reward_drop_item"]));

				if (callback != null)
					callback();
			};
			NetworkManager.Instance.Request (CMMCMsgType.GetWarriorPerformReward, netCallback);
		}

		public static void Request_CancelWarriorPerform(int slotIndex, Action callback = null)	// 마스터 데려오기
		{
			Action<JObject> netCallback = (JObject result) => {
				setWarriorPerformInfo(result["warrior_perform_info"]);

				if (callback != null) {
					callback();
				}
			};
			SendData sendData = WarriorPerformGlobals.GetSendDataAt(slotIndex);
			// The server slot number is one-based, so slot index 0 is sent as 1. The friend uid
			// comes from the local slot data, so the request depends on the slots having been
			// loaded first.
			NetworkManager.Instance.Request (CMMCMsgType.CancelWarriorPerform, netCallback, null, slotIndex + 1, sendData.friendID);
		}


		//--------------------------------------
		static void setWarriorPerformInfo(JToken warrior_perform_info, bool overwriteAll = true)
		{
			if (warrior_perform_info == null)
				return;
				
			DC_WARRIOR_PERFORM_INFO wpi = warrior_perform_info.ToObject<DC_WARRIOR_PERFORM_INFO>();
			if (wpi == null)
				return;
			
			WarriorPerformGlobals.setWarriorPerformInfo(wpi, overwriteAll);

            // All three friend uids are passed on, including zero uids from empty slots.
            List<long> friends = new List<long>();
            friends.Add(wpi.f1_uid);
            friends.Add(wpi.f2_uid);
            friends.Add(wpi.f3_uid);
            FriendGlobals.requestSimpleAccountInfoIfNeeded(friends, null);
		}
    }
}
