/*
 * Implements IPublisherSDK inside the app, with fixed store, channel and user values instead of
 * calls to an outside publisher service. Init sets the patch root URL and flags, then announces
 * itself through EventManager. Login only sets IsLoginned and reports the account ID that
 * SetLoginData stored; SetLoginExInfo later copies that ID and the encrypted password into the
 * login request. The goods list and purchases go to the game server as NetworkManager requests
 * carrying base64-encoded JSON, and their results come back as EventManager events. Friend lists
 * and invite replies are built locally from counters in one TemporaryDataForKakao object, so
 * paging needs a call with first set to true before later pages.
 */
using System;
using System.Collections.Generic;
using static Coma.SystemUtil;

using Coma.Data;
using Coma.Utility;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Event;
using Coma.OutGame.Wifi;
using Coma.Network;

using Newtonsoft.Json.Linq;

namespace Coma
{
    public class DevDummySDK : Singleton<DevDummySDK>, IPublisherSDK
    {
        /// <summary>
        /// Null until SetLoginData runs, so a Login before that reports a null userid.
        /// </summary>
        private string accountID;
        private string password;

        public DevDummySDK()
        {
        }

        public string SDKVersion { get { return "0.0.0.0"; } }
        public string DeviceID { get { return UnityEngine.SystemInfo.deviceUniqueIdentifier; } }
        public string StoreName { get { return "dev"; } }
        public string LoginType { get { return null; } }
        public string ChannelID { get { return "kakao"; } }
        public string UserID { get { return "1234567890"; } }

        public bool IsLoginned { get; private set; }
        public bool Initialized { get; private set; }
        public bool PushEnabled { get; set; }
        public bool IsAvailableStoreDeveloperPage { get { return true; } }
        /// <summary>
        /// Each read calls a static method on the Android plugin class through JNI; any exception,
        /// such as running outside Android, returns the fixed address in the catch block.
        /// </summary>
        public string GameServerAddress
        {
            get
            {
                try
                {
                    using (var pluginClass = new UnityEngine.AndroidJavaClass("com.bratabex.cmm.DevDummySDK"))
                    {
                        return pluginClass.CallStatic<string>("GetServerAddress");
                    }
                }
                catch
                {
                    return "192.168.0.14:52862";
                }
            }
        }
        /// <summary>
        /// Null until Init assigns it.
        /// </summary>
        public string PatchDataRootURL { get; set; }
        public string DefaultLanguage { get { return GetDefaultLanguage(); } }
        public string DefaultVoiceLanguage { get { return "jp"; } }
        /// <summary>
        /// Read from the UI setting on every access, so a change to skip_story takes effect at
        /// once.
        /// </summary>
        public bool SkipStory { get { return UISetting.getBooleanValue(UISetting.BooleanValueType.skip_story); } }

        public void Init()
        {
            // Set before the PublisherSDKInitialized event, so listeners already see the URL and
            // Initialized as true.
            PatchDataRootURL = "http://cdn.example/temp";
            Initialized = true;
            IsLoginned = false;
            EventManager.Send(new PublisherSDKInitialized());
        }
        
        public void RequestServerList(Action<JObject> callback)
        {
            BrataBexSDK.RequestServerListImpl(callback);
        }

        /// <summary>
        /// autoLogin is ignored and no credentials are checked; the ID comes from SetLoginData.
        /// </summary>
        public void Login(bool autoLogin)
        {
            IsLoginned = true;
            EventManager.Send(new PublisherAuthenticated() { userid = accountID });
        }
        
        /// <summary>
        /// Local data is cleared before the lobby and server logout, and the scene change comes
        /// last; AutoLogin false is passed to the Patch scene. closeSession is not used.
        /// </summary>
        public void Logout(bool closeSession)
        {
            IsLoginned = false;
            DataManager.Instance.LogOut();
            WifiLobbyManager.Instance.Stop();
            NetworkManager.Instance.RequestLogOut();
            SceneBase.currentScene.ChangeScene("Patch", new SceneParam { { "AutoLogin", false } });
        }

        public void DeleteAccount()
        {
        }

        /// <summary>
        /// There is nothing to check, so next runs at once; a null next is allowed.
        /// </summary>
        public void CheckUnconsumed(System.Action next)
        {
            if (next != null)
                next();
        }
        
        public void RequestGoodsList()
        {
            GoodsListImpl(StoreName, ChannelID);
        }
        void GoodsListImpl(string storeName, string channelID)
        {
            Action<JObject> onComplete = delegate (JObject result)
            {
                PublisherSDK.goodsList.Clear();
                JArray goodslist = (JArray)result["goodslist"];
                List<Tuple<int, PublisherGoods>> goodslist_2 = new List<Tuple<int, PublisherGoods>>();
                // The casts expect every entry to have _productid, _shopid, _price and _use of
                // those types; a missing "goodslist" makes the loop throw.
                foreach (JObject goods in goodslist)
                {
                    string productid = (string)goods["_productid"];
                    int shopid = (int)goods["_shopid"];
                    float price = (float)goods["_price"];
                    // Only entries with _use equal to 1 are kept; any other value skips the entry.
                    bool use = (int)goods["_use"] == 1;
                    if (use == false)
                        continue;

                    var _shop = Shop.Get(shopid);

                    var good = new PublisherGoods();
                    good.goodsId = productid;
                    good.goodsRegisterId = productid;
                    good.goodsName = Localization.Get(_shop.name);
                    good.goodsDescribe = Localization.Get(_shop.description);
                    good.goodsIcon = _shop.icon;
                    // Uses the current culture's float format, e.g. 4.5f becomes "4.5".
                    good.goodsPrice = price.ToString();

                    good.sid = _shop.ID;
                    // Pairs each item with its shop order so the sort below can order them.
                    goodslist_2.Add(Tuple.Create(_shop.shopOrder, good));
                }
                // Tuples sort by Item1 first, e.g. shop orders 3, 1, 2 put the goods in order 1,
                // 2, 3; equal orders fall back to comparing the PublisherGoods objects.
                goodslist_2.Sort();

                PublisherSDK.goodsList = new List<PublisherGoods>();
                foreach (var pay in goodslist_2)
                {
                    PublisherSDK.goodsList.Add(pay.Item2);
                }
                EventManager.Send(new PublisherGoodsListReceived());
            };

            // With the default properties the payload is {"store":"dev","channel":"kakao"},
            // base64-encoded.
            JObject json = new JObject();
            json["store"] = storeName;
            json["channel"] = channelID;
            NetworkManager.Instance.Request(CMMCMsgType.GetInAppGoodsList, onComplete, null, Crypto.base64Encode(json.ToString()));
        }

        public void CashierDesk(string goodsID, string payID)
        {
            CashierDesk_BrataBex(goodsID, payID);
        }

        /// <summary>
        /// Sends a payment record with result 0 for the given product and payload; success shows
        /// the completion message, then refreshes the purchase history.
        /// </summary>
        private void CashierDesk_BrataBex(string goodsID, string payID)
        {
            Action<JObject> onComplete = delegate (JObject result)
            {
                SceneBase.ShowMessage(Localization.Get("UI.Shop.InApp.Complete"), MessageBox.Type.OK, null);

                // Chained inside the success callback, so the history is fetched only after the
                // payment request has been answered.
                NetworkManager.Instance.Request(CMMCMsgType.HistoryInfo, delegate (JObject result2)
                {
                    DataManager.Instance.SetHistoryInfo(result2["history_info"]);
                }, null);
            };

            JObject dataJson = new JObject();
            dataJson["productId"] = goodsID;

            JObject json = new JObject();
            json["result"] = 0;
            // Hard-coded here rather than read from StoreName and ChannelID, though both currently
            // match.
            json["store"] = "dev";
            json["channel"] = "kakao";
            json["payload"] = payID;
            // The nested object is sent as a JSON string inside the outer JSON, not as an object.
            json["data"] = dataJson.ToString();

            NetworkManager.Instance.Request(CMMCMsgType.BrataBexDevCashPayMent, onComplete, null, Crypto.base64Encode(json.ToString()));
        }

        public void GameEventLog(string eventID)
        {
        }

        public void UserSupport()
        {
            string toAddress = "support@studio.example";
            // The title is formatted with today's date in yyyy-MM-dd form and the account
            // nickname; both parts are URL-escaped so they stay valid inside the mailto query.
            string subject = Utility.ZENMETORTextUtil.EscapeURL(Localization.Format("System.Support.MailTitle", DateTime.Now.ToString("yyyy-MM-dd"), DataManager.Instance.accountInfo.n_name));
            string body = Utility.ZENMETORTextUtil.EscapeURL(Localization.Format("System.Support.MailBody"
                    , UserID
                    , AppInfo.GetClientVersion()
                    , UnityEngine.SystemInfo.deviceModel
                    , NetworkManager.Instance.GetGameServerName()
                ));
            UnityEngine.Application.OpenURL("mailto:" + toAddress + "?subject=" + subject + "&body=" + body);
        }

        public void Community()
        {
            UnityEngine.Application.OpenURL("http://community.example/game");
        }

        public void Quit()
        {
            UnityEngine.Application.Quit();
        }

        /// <summary>
        /// Kept only in memory for Login and SetLoginExInfo.
        /// </summary>
        public void SetLoginData(string accountID, string password)
        {
            this.accountID = accountID;
            this.password = password;
        }

        /// <summary>
        /// Overwrites a_name and pass in the caller's object; the password is encrypted with
        /// NetworkManager's clientPairKey, so that key must exist before this call.
        /// </summary>
        public void SetLoginExInfo(JObject loginInfo)
        {
            loginInfo["a_name"] = accountID;
            loginInfo["pass"] = Crypto.AESEncrypt256(password, NetworkManager.Instance.clientPairKey);
        }

        public void OnUpdateAccountInfo()
        {
        }

        public void OnFinishLogin()
        {
        }

        public void RequestUserProfile()
        {
            // Points at an icon file inside the app data folder.
            var profileImageURL = string.Format("file://{0}/Data/Client_ICON.png", UnityEngine.Application.dataPath);
            EventManager.Send(new UpdateUserProfile("kakao test", string.Empty, profileImageURL));
        }

        /// <summary>
        /// The two totals fix the list sizes at 38 and 52; each index is the next start position,
        /// and each limit is the page size set by a first call.
        /// </summary>
        private class TemporaryDataForKakao
        {
            public int invitableFriendsTotal = 38;
            public int invitableFriendsIndex;
            public int invitableFriendsLimit;
            public int registeredFriendsTotal = 52;
            public int registeredFriendsIndex;
            public int registeredFriendsLimit;
            public bool bSendInviteMessage;
            public int invitationCount;
        }
        private TemporaryDataForKakao temporaryDataForKakao = new TemporaryDataForKakao();

        /// <summary>
        /// Example with limit 15: the calls return 0-14, 15-29, then 30-37, and hasNext is false
        /// after the third. Later calls return an empty list. Without a first call the limit stays
        /// 0, so every page is empty while hasNext stays true.
        /// </summary>
        public void RequestInvitableFriends(bool first, int limit)
        {
            if (first)
            {
                temporaryDataForKakao.invitableFriendsIndex = 0;
                temporaryDataForKakao.invitableFriendsLimit = limit;
                // Starting a new invitable list also resets the invite toggle and the invite count
                // used by SendInviteMessage.
                temporaryDataForKakao.bSendInviteMessage = false;
                temporaryDataForKakao.invitationCount = 0;
            }

            int startIndex = temporaryDataForKakao.invitableFriendsIndex;
            int endIndex = Math.Min(startIndex + temporaryDataForKakao.invitableFriendsLimit, temporaryDataForKakao.invitableFriendsTotal);

            temporaryDataForKakao.invitableFriendsIndex += temporaryDataForKakao.invitableFriendsLimit;
            // Clamps the cursor so hasNext becomes false once the end is reached and later pages
            // start at the total.
            if (temporaryDataForKakao.invitableFriendsIndex > temporaryDataForKakao.invitableFriendsTotal)
            {
                temporaryDataForKakao.invitableFriendsIndex = temporaryDataForKakao.invitableFriendsTotal;
            }

            bool bHasNext = (temporaryDataForKakao.invitableFriendsIndex < temporaryDataForKakao.invitableFriendsTotal);

            List<KakaoFriend> friends = new List<KakaoFriend>();
            for (int i = startIndex; i < endIndex; ++i)
            {
                KakaoFriend friend = new KakaoFriend();
                // Identity fields come from the index, e.g. index 5 gives uuid_5, userId 10005 and
                // name_5.
                friend.uuid = string.Format("uuid_{0}", i);
                friend.userId = 10000 + i;
                friend.profileNickName = string.Format("name_{0}", i);

                friends.Add(friend);
            }

            EventManager.Send(new KakaoFriend_ResponseInvitableFriends(friends, temporaryDataForKakao.invitableFriendsTotal, bHasNext));
        }

        /// <summary>
        /// Same paging as RequestInvitableFriends over 52 entries, but a first call here leaves the
        /// invite state alone.
        /// </summary>
        public void RequestRegisteredFriends(bool first, int limit)
        {
            if (first)
            {
                temporaryDataForKakao.registeredFriendsIndex = 0;
                temporaryDataForKakao.registeredFriendsLimit = limit;
            }

            int startIndex = temporaryDataForKakao.registeredFriendsIndex;
            int endIndex = Math.Min(startIndex + temporaryDataForKakao.registeredFriendsLimit, temporaryDataForKakao.registeredFriendsTotal);

            temporaryDataForKakao.registeredFriendsIndex += temporaryDataForKakao.registeredFriendsLimit;
            if (temporaryDataForKakao.registeredFriendsIndex > temporaryDataForKakao.registeredFriendsTotal)
            {
                temporaryDataForKakao.registeredFriendsIndex = temporaryDataForKakao.registeredFriendsTotal;
            }

            bool bHasNext = (temporaryDataForKakao.registeredFriendsIndex < temporaryDataForKakao.registeredFriendsTotal);

            List<KakaoFriend> friends = new List<KakaoFriend>();
            for (int i = startIndex; i < endIndex; ++i)
            {
                KakaoFriend friend = new KakaoFriend();
                friend.uuid = string.Format("uuid_{0}", i);
                friend.userId = 10000 + i;
                friend.profileNickName = string.Format("name_{0}", i);

                friends.Add(friend);
            }

            EventManager.Send(new KakaoFriend_ResponseRegisteredFriends(friends, temporaryDataForKakao.registeredFriendsTotal, bHasNext));
        }

        /// <summary>
        /// Neither argument is used. The toggle makes calls succeed and fail with -501 in turn;
        /// from the fourth call on, -532 replaces either result. Example: success, -501, success,
        /// -532, -532. Only a first RequestInvitableFriends resets this.
        /// </summary>
        public void SendInviteMessage(string friendUuid, string templateId)
        {
            temporaryDataForKakao.bSendInviteMessage = !temporaryDataForKakao.bSendInviteMessage;

            bool bSuccess = true;
            int errorCode = 0;
            if(!temporaryDataForKakao.bSendInviteMessage)
            {
                bSuccess = false;
                errorCode = -501;
            }

            // The count is incremented before the test, so three calls pass this check and the
            // fourth does not.
            if((++temporaryDataForKakao.invitationCount) > 3)
            {
                bSuccess = false;
                errorCode = -532;
            }

            EventManager.Send(new KakaoFriend_ResponseSendInviteMessage(bSuccess, errorCode));
        }
    }
}
