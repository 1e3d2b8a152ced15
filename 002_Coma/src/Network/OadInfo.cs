/*
 * Every versus-mode request goes through one helper. It writes the reply into the shared OAD data
 * first and only then runs the caller's optional callback, so the callback can read the refreshed
 * state. The ranking and reward-claim requests skip the helper and store nothing. No method keeps
 * instance state: all of them use the static helper and the static data accessor.
 */
using System;
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Coma.Network
{
    using Action = System.Action;

    /// <summary>
    /// The versus mode's requests (NetworkManager.oad). Each reply is handed to the matching part
    /// of DataManager.oad before the callback runs; structured arguments go as base64 of their
    /// JSON.
    /// </summary>
    public class OadInfo
    {
        /// <summary>
        /// Read afresh on each use. The reply lambdas use it only when a reply arrives, so they
        /// write into whatever oad object DataManager holds at that moment.
        /// </summary>
        static Data.OAD.OAD data { get { return DataManager.Instance.oad; } }

        /// <summary>
        /// onResult is called unconditionally, so every caller passes a handler, an empty one where
        /// the reply holds nothing to keep, while callback may be null. The args reach the server
        /// in the order given.
        /// </summary>
        static void Request(CMMCMsgType type, Action<JObject> onResult, Action callback, params object[] args)
        {
            // The error action is null, so these wrapped requests give their callers no failure
            // hook.
            Singleton<NetworkManager>.Instance.Request(type, result =>
            {
                onResult(result);
                if (callback != null)
                {
                    callback();
                }
            }, null, args);
        }

        public static string Encode(object value)
        {
            // The JSON is compact, with no indentation, before it is base64-encoded.
            return Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(value), Formatting.None));
        }

        public void Request_AccountOad(Action callback)
        {
            Request(CMMCMsgType.AccountOad, result =>
            {
                data.myInfo.setAccountOAD(result["dc_account_oad"]);
                data.shopManager.setAccountOADShop(result["dc_account_oad_shop"]);
            }, callback);
        }

        public void Request_AccountOadInitSetting(AccountOadMap map, Action callback)
        {
            // Sending the initial setting returns the resulting placement, stored just as
            // Request_AccountOadPlacement stores a fetched one.
            Request(CMMCMsgType.AccountOadInitSetting, result => data.mapManager.setAccountOADPlacement(result["dc_account_oad_placement"]), callback, Encode(map));
        }

        public void Request_AccountOadPlacement(Action callback)
        {
            Request(CMMCMsgType.AccountOadPlacement, result => data.mapManager.setAccountOADPlacement(result["dc_account_oad_placement"]), callback);
        }

        public void Request_AccountOadSetAreaPlacement(int mapID, AccountOadMapArea area, Action callback)
        {
            // The reply is not stored, so this call leaves the map manager's placement as it was.
            Request(CMMCMsgType.AccountOadSetAreaPlacement, result => { }, callback, mapID, Encode(area));
        }

        public void Request_AccountOadCardUpgrade(int cardID, Action callback)
        {
            // An upgrade reply carries the whole account OAD row and replaces it, as
            // Request_AccountOad does.
            Request(CMMCMsgType.AccountOadCardUpgrade, result => data.myInfo.setAccountOAD(result["dc_account_oad"]), callback, cardID);
        }

        public void Request_AccountOadLog(Action callback)
        {
            // The history store receives the whole reply rather than one field.
            Request(CMMCMsgType.AccountOadLog, result => data.history.setLog(result), callback);
        }

        public void Request_OadRankingListRequest(Action callback)
        {
            Request(CMMCMsgType.OadRankingListRequest, result => data.history.setRanking(result), callback);
        }

        /// <summary>
        /// The reward list is fetched again only when its md5 differs from the cached list's.
        /// </summary>
        public void Request_OadRewardMD5(Action callback)
        {
            Request(CMMCMsgType.OadRewardMD5, result => data.rewardInfo.setMD5Hash((string)result["md5"]), callback);
        }

        public void Request_OadRewardList(Action callback)
        {
            Request(CMMCMsgType.OadRewardList, result => data.rewardInfo.setRewardList(result["dc_oad_reward"]), callback);
        }

        public void Request_ShopOadCardList(Action callback)
        {
            Request(CMMCMsgType.ShopOadCardList, result => data.shopManager.setAccountOADShop(result["dc_account_oad_shop"]), callback);
        }

        /// <summary>
        /// The reply's RequestMatchingInfo list goes to the matching manager, which asks for the
        /// first target's details.
        /// </summary>
        public void Request_OadMatchingRequest(string battleKey, int mode, int tryCount, bool useCash, Action callback)
        {
            // useCash goes to the server as 1 or 0, and the arguments keep the order battleKey,
            // mode, tryCount, flag.
            Request(CMMCMsgType.OadMatchingRequest, result =>
            {
                data.myInfo.setAccountOAD(result["dc_account_oad"]);
                // The account row is replaced before the target list is handed on, so whatever the
                // matching manager starts from the list already sees the updated account.
                data.matchingManager.setMatchingTargetList(result);
            }, callback, battleKey, mode, tryCount, useCash ? 1 : 0);
        }

        public void Request_OadRequestMatchingDetail(long auid, Action callback)
        {
            Request(CMMCMsgType.OadRequestMatchingDetail, result => data.opponentInfo.setGameStartResult(result), callback, auid);
        }

        public void Request_OadUnLocked(long auid, Action callback)
        {
            Request(CMMCMsgType.OadUnLocked, result => { }, callback, auid);
        }

        public void Request_OadRankingRequest(string battleKey, Action<JObject> onReceived, Action onError)
        {
            // Bypasses the helper: nothing is stored, onReceived gets the raw reply, and onError
            // is passed through as the failure handler.
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.OadRankingRequest, onReceived, onError, battleKey);
        }

        public void Request_OadRewardGet(string battleKey, Action<JObject> onReceived, Action onError)
        {
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.OadRewardGet, onReceived, onError, battleKey);
        }
    }
}
