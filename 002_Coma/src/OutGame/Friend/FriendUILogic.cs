/*
 * Wraps the friend-related server calls. Each static method builds a response handler, then sends
 * a CMMCMsgType request through the NetworkManager singleton, with its arguments in an object
 * array. The handlers turn the JObject reply into data-class objects, store account data in
 * FriendGlobals, and report results as UILogicEvent messages or through optional callbacks.
 * Request_GetFriendInfo is the central reload: a successful ask, and an answer reply of 1, both
 * run it again, and it in turn passes every uid it saw to FriendGlobals for account lookups. The
 * invitation handlers also credit reward items through DataManager and open the item-acquire
 * popup.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.UI;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Coma.OutGame.Friend
{
  using Action = System.Action;
  /// <summary>
  /// Holds no state; every member apart from the empty constructor is static.
  /// </summary>
  public class FriendUILogic
  {
    public FriendUILogic()
    {
    }

    /// <summary>
    /// Fetches received requests, sent requests, friends and recommendations in one call. callback
    /// is not run here; it is handed on to FriendGlobals.requestSimpleAccountInfoIfNeeded, so when
    /// it fires is up to that method.
    /// </summary>
    public static void Request_GetFriendInfo(Action callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        List<DC_RECV_FRIEND_REQ> listRecvFriendReq = result["recv_friend_req_list"].ToObject<List<DC_RECV_FRIEND_REQ>>();
        List<DC_SENT_FRIEND_REQ> listSetFriendReq = result["sent_friend_req_list"].ToObject<List<DC_SENT_FRIEND_REQ>>();
        List<DC_FRIEND> listFriend = result["friend_list"].ToObject<List<DC_FRIEND>>();
        List<DC_SIMPLE_ACCOUNT> listSimpleAccount = result["recommend_friend_list"].ToObject<List<DC_SIMPLE_ACCOUNT>>();
        // Collects the other party's uid from each list (sender for received requests, target for
        // sent ones, the friend uid, the recommended owner) so account details can be asked for in
        // one batch; duplicates are not removed here.
        List<long> auidList = new List<long>();

        // A list whose value is JSON null deserializes to null, hence these guards; such null
        // lists are still passed as they are into the refresh event below.
        if (listRecvFriendReq != null)
          listRecvFriendReq.ForEach((Action<DC_RECV_FRIEND_REQ>) (x => auidList.Add(x.from_uid)));
        if (listSetFriendReq != null)
          listSetFriendReq.ForEach((Action<DC_SENT_FRIEND_REQ>) (x => auidList.Add(x.t_uid)));
        if (listFriend != null)
          listFriend.ForEach((Action<DC_FRIEND>) (x => auidList.Add(x.f_uid)));
        if (listSimpleAccount != null)
          listSimpleAccount.ForEach((Action<DC_SIMPLE_ACCOUNT>) (x => auidList.Add(x.owner_uid)));

        FriendGlobals.requestSimpleAccountInfoIfNeeded(auidList, callback);

        EventManager.Send<UILogicEvent.Friend_Refresh>(new UILogicEvent.Friend_Refresh(listRecvFriendReq, listSetFriendReq, listFriend, listSimpleAccount), false);
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetFriendInfo, action, null);
    }

    public static void Request_DeleteFriend(long t_auid)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // Listeners get the uid echoed back by the server, not the t_auid argument.
        long deleteAuid = Convert.ToInt64(result["delete_friend_uid"]);
        EventManager.Send<UILogicEvent.Friend_DeleteFriendSuccess>(new UILogicEvent.Friend_DeleteFriendSuccess(deleteAuid), false);
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.DeleteFriend, action, null, new object[1]
      {
        (object) t_auid
      });
    }

    public static void Request_SendFriendPoint(long t_auid)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        int sendCount = Convert.ToInt32(result["send_count"]);
        EventManager.Send<UILogicEvent.Friend_SendFriendPointSuccess>(new UILogicEvent.Friend_SendFriendPointSuccess(sendCount), false);
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.SendFriendPoint, action, null, new object[1]
      {
        (object) t_auid
      });
    }

    public static void Request_AskToBeFriend(long t_auid)
    {
      // No event is sent on success; instead every friend list is reloaded from the server.
      Action<JObject> action = (Action<JObject>) (result => FriendUILogic.Request_GetFriendInfo(null));

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.AskToBeFriend, action, null, new object[1]
      {
        (object) t_auid
      });
    }

    public static void Request_DeleteAskToBeFriend(long t_auid)
    {
      // Unlike delete-friend, this event carries the caller's t_auid captured by the lambda, not a
      // value from the reply.
      Action<JObject> action = (Action<JObject>) (result => EventManager.Send<UILogicEvent.Friend_DeleteAskToBeFriend>(new UILogicEvent.Friend_DeleteAskToBeFriend(t_auid), false));

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.DeleteAskToBeFriend, action, null, new object[1]
      {
        (object) t_auid
      });
    }

    public static void Request_AnswerToBeFriend(long t_auid, bool accept)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // A reply answer of 1 reloads all friend lists; any other value only sends an event with
        // t_auid.
        int num = Convert.ToInt32(result["answer"]);
        if (num == 1)
          FriendUILogic.Request_GetFriendInfo(null);
        else
          EventManager.Send<UILogicEvent.Request_AnswerToBeFriend>(new UILogicEvent.Request_AnswerToBeFriend(t_auid), false);
      });

      // accept goes to the server as 1 or 0 rather than as a bool.
      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.AnswerToBeFriend, action, null, new object[2]
      {
        (object) t_auid,
        accept ? (object) 1 : (object) 0
      });
    }

    public static void Request_FindFriend(string nickname)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // A missing simple_account key leaves obj null, and setSimpleAccount is still called with
        // it before the checks below.
        DC_SIMPLE_ACCOUNT obj = (DC_SIMPLE_ACCOUNT) null;
        if (result["simple_account"] != null)
          obj = result["simple_account"].ToObject<DC_SIMPLE_ACCOUNT>();
        FriendGlobals.setSimpleAccount(obj);

        // An account with uid 0 or an empty name counts as not found, so listeners receive null
        // instead of the partial account.
        if (obj == null || obj.owner_uid == 0L || string.IsNullOrEmpty(obj.name))
          EventManager.Send<UILogicEvent.Friend_FindFriendSuccess>(new UILogicEvent.Friend_FindFriendSuccess((DC_SIMPLE_ACCOUNT) null), false);
        else
          EventManager.Send<UILogicEvent.Friend_FindFriendSuccess>(new UILogicEvent.Friend_FindFriendSuccess(obj), false);
      });

      // The nickname goes through Crypto.base64Encode before it is sent.
      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.FindFriend, action, null, new object[1]
      {
        (object) Crypto.base64Encode(nickname)
      });
    }

    public static void Request_GetSimpleAccountInfo(long[] auidArray, Action callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // Stores the account list before sending the refresh event and before running callback.
        FriendGlobals.setSimpleAccountList(result["simple_account_list"]);
        EventManager.Send<UILogicEvent.Friend_RefreshFriendList>(new UILogicEvent.Friend_RefreshFriendList(), false);

        if (callback != null)
          callback();
      });
      // Joins the uids into one comma-separated string with no trailing comma: {5, 9, 12} becomes
      // "5,9,12", and an empty array sends an empty string.
      var stringBuilder = new System.Text.StringBuilder();
      for (var index = 0; index < auidArray.Length; ++index)
      {
        stringBuilder.Append(auidArray[index]);
        if (index + 1 < auidArray.Length)
          stringBuilder.Append(",");
      }

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetSimpleAccountInfo, action, null, new object[1]
      {
        (object) stringBuilder.ToString()
      });
    }

    public static void Request_Kakaofriendinfo(List<long> kakaoIDList, Action<JObject> callback = null)
    {
      // This method and the two below pass the raw reply to callback untouched; with a null
      // callback the reply is dropped.
      Action<JObject> action = (Action<JObject>) (result =>
      {
        if (callback != null)
          callback(result);
      });

      var jsonRequest = new JObject();
      // The payload is {"friendlist": [...]}, serialized without indentation and run through
      // Crypto.base64Encode to form the single argument.
      jsonRequest["friendlist"] = JArray.FromObject(kakaoIDList);

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.Kakaofriendinfo, action, null, new object[1]
      {
        Crypto.base64Encode(JsonUtil.ToJsonString(jsonRequest, Newtonsoft.Json.Formatting.None))
      });
    }

    public static void Request_KakaofriendPointSend(long kakaoID, Action<JObject> callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        if (callback != null)
          callback(result);
      });

      // Same payload shape as the list request, but with a one-element list.
      var sendFriendList = new List<long>();
      sendFriendList.Add(kakaoID);

      var jsonRequest = new JObject();
      jsonRequest["friendlist"] = JArray.FromObject(sendFriendList);

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.KakaofriendPointSend, action, null, new object[1]
      {
        Crypto.base64Encode(JsonUtil.ToJsonString(jsonRequest, Newtonsoft.Json.Formatting.None))
      });
    }

    public static void Request_KakaofriendPointReceive(Action<JObject> callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        if (callback != null)
          callback(result);
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.KakaofriendPointReceive, action, null);
    }

    public static void Request_KakaofriendInvitationInfo(Action callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // Hands the whole reply to the friend manager in FriendGlobals, then runs callback.
        FriendGlobals.kakaoFriendManager.setMyInvitationInfo(result);

        if (callback != null)
          callback();
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.KakaofriendInvitationInfo, action, null);
    }

    public static void Request_KakaofriendInvitationReward(int KakaoInviteTableID, Action callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // Marks the table id as received, credits reward_drop_item through DataManager, and opens
        // the acquire popup from the same reply, then runs callback.
        FriendGlobals.kakaoFriendManager.rewardReceived(KakaoInviteTableID);
        Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
        SBBUIUtil.openItemAcquire(result, 0, 1);
        
        if (callback != null)
          callback();
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.KakaofriendInvitationReward, action, null, new object[1]
      {
        KakaoInviteTableID
      });
    }

    public static void Request_KakaofriendInvitation(Action callback = null)
    {
      Action<JObject> action = (Action<JObject>) (result =>
      {
        // Like the reward handler, but refreshes the invitation info from the reply instead of
        // marking a single table id.
        FriendGlobals.kakaoFriendManager.setMyInvitationInfo(result);
        Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
        SBBUIUtil.openItemAcquire(result, 0, 1);

        if (callback != null)
          callback();
      });

      Singleton<NetworkManager>.Instance.Request(CMMCMsgType.KakaofriendInvitation, action, null);
    }
  }
}
