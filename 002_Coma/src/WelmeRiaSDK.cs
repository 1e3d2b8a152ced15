/*
 * Implements the publisher SDK interface on top of the Android plugin, and its public On...
 * methods take JSON strings that drive each step. Init creates the plugin. OnInitComplete stores
 * the SDK version, device and channel IDs and asks for the server address. OnServerAddress records
 * the game server, patch root and server-list URL and then sends PublisherSDKInitialized. Login
 * and OnAuthentication meet through loginStart and pendingAuthData, so authentication data that
 * arrives before Login waits for an auto-login. A successful auth exchange fills the user and auth
 * fields that SetLoginExInfo copies into the login request, and OnFinishLogin loads the in-app
 * table that OnGoodsList uses to filter store goods.
 */
using System.Collections;
using System.Collections.Generic;
using Coma.Data;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.OutGame.Wifi;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma
{
    public class WelmeRiaSDK : Singleton<WelmeRiaSDK>, IPublisherSDK
    {
        /// <summary>
        /// Created by Init; any method that calls the plugin needs Init to have run first.
        /// </summary>
        IWelmeRiaPlugin plugin;
        /// <summary>
        /// Set by OnServerAddress as a ';'-separated list; RequestServerList splits it, so it must
        /// be set before that call.
        /// </summary>
        string serverListUrl;

        /// <summary>
        /// Set by Login and cleared by OnAuthentication once that method takes its data.
        /// </summary>
        bool loginStart;
        /// <summary>
        /// Holds auth JSON that arrived while no login was in progress; the next auto-login
        /// consumes it.
        /// </summary>
        private string pendingAuthData;

        string channelID;
        string cmbiChannelID;

        /// <summary>
        /// Filled on a successful auth and cleared by OnLogout; IsLoginned depends only on
        /// cyouToken.
        /// </summary>
        string cyouUID;
        string cyouOID;
        string cyouToken;

        /// <summary>
        /// Filled from the auth response and copied by SetLoginExInfo into the login request.
        /// </summary>
        string authPassword;
        string authChannelID;
        string authToken;
        string authServerGroupID;
        string authServerIP;

        /// <summary>
        /// Remembers the payID of the most recent CashierDesk call so that OnPaymentSuccess can
        /// report it.
        /// </summary>
        string lastPayID;

        /// <summary>
        /// Maps a product id to (shop id, use flag), as received from the in-app goods list.
        /// </summary>
        Dictionary<string, System.Tuple<int, bool>> inAppTable;

        void InitInAppProductTable()
        {
            // The table is replaced before the request is sent, so until the response arrives
            // OnGoodsList finds it empty and keeps no goods.
            inAppTable = new Dictionary<string, System.Tuple<int, bool>>();
            System.Action<JObject> onSuccess = result =>
            {
                var goodslist = (JArray)result["goodslist"];
                foreach (JObject gooditem in goodslist)
                {
                    string _productid = (string)gooditem["_productid"];
                    int _shopid = (int)gooditem["_shopid"];
                    // The use flag is true only for the value 1.
                    bool _use = (int)gooditem["_use"] == 1;

                    // A repeated _productid makes Dictionary.Add throw, and the entries after it
                    // are not added.
                    inAppTable.Add(_productid, System.Tuple.Create(_shopid, _use));
                }
            };

            JObject param = new JObject();
            param["store"] = StoreName;
            param["channel"] = ChannelID;

            // The request carries the store name and channel as JSON, base64-encoded.
            NetworkManager.Instance.Request(CMMCMsgType.GetInAppGoodsList, onSuccess, null, Crypto.base64Encode(param.ToString()));
        }

        public string DefaultLanguage { get { return "cn"; } }
        public string DefaultVoiceLanguage { get { return "jp"; } }

        public string SDKVersion { get; private set; }
        public string DeviceID { get; private set; }

        public string GameServerAddress { get; private set; }

        public string PatchDataRootURL { get; set; }

        public string StoreName { get { return "cyou"; } }
        public string LoginType { get { return null; } }
        public string ChannelID { get { return channelID; } }

        public string UserID { get { return cyouUID; } }
        public bool IsLoginned { get { return cyouToken != null; } }

        public bool Initialized { get; private set; }
        public bool PushEnabled { get; set; }
        public bool SkipStory { get { return true; } }

        public bool IsAvailableStoreDeveloperPage { get { return false; } }

        public void Init()
        {
            // After a successful init, calling again only re-sends PublisherSDKInitialized and
            // leaves the plugin alone.
            if (Initialized == true)
            {
                EventManager.Send<PublisherSDKInitialized>();
                return;
            }

            plugin = new WelmeRiaAndroid();
            plugin.Init();
        }

        public void RequestServerList(System.Action<JObject> callback)
        {
            // Depends on OnServerAddress having set serverListUrl.
            StartCoroutine(RequestServerListImpl(callback, serverListUrl));
        }

        public static IEnumerator RequestServerListImpl(System.Action<JObject> callback, string serverListUrl)
        {
            // Each URL is tried in order and the first one to answer without an error wins; when
            // all of them fail the player is asked to retry, and a yes tries the whole list again.
            string[] serverListUrls = serverListUrl.Split(';');

            bool retry = true;
            while(retry)
            {
                for ( int i=0; i<serverListUrls.Length; ++i)
                {
                    WWW www = new WWW(serverListUrls[i]);
                    while (!www.isDone) yield return null;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        ProcessServerListJson(callback, www.text);
                        yield break;
                    }
                }

                // Error
                bool answered = false;
                SceneBase.ShowMessage(Localization.Get("Network.Common.Retry"), MessageBox.Type.YESNO, answer =>
                {
                    if (!answer)
                    {
                        // On no, the waiting indicator is cleared and a LogOut event is sent, and
                        // the loop ends without calling callback.
                        EventManager.Send<SetWaiting>(new SetWaiting(false, true));
                        EventManager.Send<LogOut>();

                        retry = false;
                    }

                    answered = true;
                });

                while (!answered) yield return null;
            }
        }

        static void ProcessServerListJson(System.Action<JObject> callback, string jsonString)
        {
            JObject param = new JObject();
            JObject server_group_info = new JObject();
            // If several entries have recommend 1, the last one wins; the value stays 0 when none
            // do.
            int recommended_server_group_num = 0;

            // The response is a JSON array with one object per server group.
            JArray jarray = JArray.Parse(jsonString);
            for (int i = 0; i < jarray.Count; ++i)
            {
                JObject serverItem = (JObject)jarray[i];

                // server address
                int serverId = (int)serverItem["serverId"];
                string serverName = (string)serverItem["serverName"];
                string serverAddress = "";
                // Up to three ip:port pairs are joined with ';' and empty ips are skipped: ip1
                // empty, ip2 "a" with port "1" and ip3 "b" with port "2" give "a:1;b:2".
                if (!string.IsNullOrEmpty((string)serverItem["ip1"]))
                    serverAddress = serverAddress + (string)serverItem["ip1"] + ":" + (string)serverItem["port1"];
                if (!string.IsNullOrEmpty((string)serverItem["ip2"]))
                {
                    if (!string.IsNullOrEmpty(serverAddress)) serverAddress += ";";
                    serverAddress = serverAddress + (string)serverItem["ip2"] + ":" + (string)serverItem["port2"];
                }
                if (!string.IsNullOrEmpty((string)serverItem["ip3"]))
                {
                    if (!string.IsNullOrEmpty(serverAddress)) serverAddress += ";";
                    serverAddress = serverAddress + (string)serverItem["ip3"] + ":" + (string)serverItem["port3"];
                }

                // recommened
                if ((int)serverItem["recommend"] == 1)
                    recommended_server_group_num = serverId;

                // status
                // 화면모양 0 : B존 표시
                //         1 : 비추표시(점검중 제외)
                //         2 : 점검중표시
                int status = 0;
                int congestion = 0;
                int allow_new_account = 1;
                // Maps the source status code to a display status and congestion: codes 0 and 2
                // show status 2, codes 3 and 4 show status 1 with congestion 1 and 2, and any
                // other code keeps 0 and 0. allow_new_account is always 1.
                switch ((int)serverItem["status"])
                {
                    case 0:	// 개방예정
                        status = 2;
                        congestion = 0;
                        break;
                    case 1: // 개방
                        status = 0;
                        congestion = 0;
                        break;
                    case 2: // 점검중
                        status = 2;
                        congestion = 0;
                        break;
                    case 3: // 서버다운
                        status = 1;
                        congestion = 1;
                        break;
                    case 4: // 폭주
                        status = 1;
                        congestion = 2;
                        break;
                }

                JObject server_info = new JObject();
                // Each group is keyed by its id as a string, both here and in server_group_info.
                server_info["sg_num"] = serverId.ToString();
                server_info["sg_name"] = serverName;
                server_info["sg_ip"] = serverAddress;
                server_info["status"] = status;
                server_info["congestion"] = congestion;
                server_info["allow_new_account"] = allow_new_account;

                server_group_info[serverId.ToString()] = server_info;
            }

            param["server_group_info"] = server_group_info;
            param["recommended_server_group_num"] = recommended_server_group_num;
            
            // Called synchronously with the built object; callback must not be null.
            callback(param);
        }

        public void Login(bool autoLogin)
        {
	        // Tells OnAuthentication that a login is in progress; the event log call follows.
	        loginStart = true;
			GameEventLog("20200");
			// An auto-login reuses auth data that arrived earlier. The field is cleared before the
			// call, so OnAuthentication processes the data instead of storing it again.
			if (autoLogin && pendingAuthData != null)
	        {
				var tmpParam = pendingAuthData;
		        pendingAuthData = null;
				OnAuthentication(tmpParam);
	        }
	        else
	        {
				plugin.LoginStart(autoLogin);
			}
        }

        public void Logout(bool closeSession)
        {
            plugin.Logout();
        }

        public void DeleteAccount()
        {
        }

        public void CheckUnconsumed(System.Action next)
        {
            // 이전 결제문제 자동진행없음

            next?.Invoke();
        }

        public void RequestGoodsList()
        {
            plugin.RequestGoodsList();
        }

        public void CashierDesk( string goodsID, string payID)
        {
            // Builds "uid,serverGroup,payID" and base64-encodes it: uid 7, group 3 and payID "p1"
            // give "7,3,p1" before encoding.
            string pushInfo = string.Format("{0},{1},{2}", Singleton<DataManager>.Instance.accountInfo.uid, Singleton<NetworkManager>.Instance.GetGameServerGroup(), payID);
            pushInfo = Crypto.base64Encode(pushInfo);

            lastPayID = payID;

            plugin.CashierDesk(goodsID, pushInfo);
        }

        public void GameEventLog(string eventID)
        {
            plugin.GameEventLog(eventID);
        }

        public void UserSupport()
        {
            plugin.UserSupport();
        }

        public void Community()
        {
        }

        public void Quit()
        {
            plugin.Quit();
        }

        public void SetLoginExInfo(JObject loginInfo)
        {
            loginInfo["a_name"] = cyouUID;
            // The password is AES-256 encrypted with the network manager's clientPairKey before it
            // goes into the request.
            loginInfo["pass"] = Crypto.AESEncrypt256(authPassword, Singleton<NetworkManager>.Instance.clientPairKey);
            loginInfo["cl_sdk_ver"] = SDKVersion;
            loginInfo["chnlid"] = authChannelID;
            loginInfo["a_tkn"] = authToken;
            loginInfo["a_sgid"] = authServerGroupID;
            loginInfo["a_sip"] = authServerIP;
            loginInfo["cmbi_id"] = cmbiChannelID;
        }

        public void OnUpdateAccountInfo()
        {
            string roleID = Singleton<DataManager>.Instance.accountInfo.uid.ToString();
            string roleName = Singleton<DataManager>.Instance.accountInfo.n_name;
            string roleLevel = Singleton<DataManager>.Instance.accountInfo.lv.ToString();
            int vipLevel = Singleton<DataManager>.Instance.accountInfo.vip_lv;
            // The money value is cast to int to fit the plugin's int parameter.
            int balance =(int)Singleton<DataManager>.Instance.accountInfo.c_money;
            
            plugin.UpdateGameInfo(roleID, roleName, roleLevel, vipLevel, balance);
        }

        public void OnFinishLogin()
        {
            string serverID = Singleton<NetworkManager>.Instance.GetGameServerGroup().ToString();
            string serverName = Singleton<NetworkManager>.Instance.GetGameServerName();
            plugin.LoginFinish(serverID, serverName);
            
            // Loaded after every finished login, replacing the previous table.
            InitInAppProductTable();
        }

        public void RequestUserProfile() { }
        public void RequestInvitableFriends(bool first, int limit) { }
        public void RequestRegisteredFriends(bool first, int limit) { }
        public void SendInviteMessage(string friendUuid, string templateId) { }
        public void OnInitComplete(string jsonString)
        {
            GameEventLog("20000");

            // Reads the SDK version, device ID and both channel IDs from the init reply.
            JObject param = JObject.Parse(jsonString);
            SDKVersion = (string)param["SDKVersion"];
            DeviceID = (string)param["DeviceID"];
            channelID = (string)param["ChannelID"];
            cmbiChannelID = (string)param["CMBIChannelID"];

            // Set before the address request, so any later Init call takes the short path.
            Initialized = true;

            plugin.RequestServerAddress();
        }

        public void OnServerAddress(string jsonString)
        {
            JObject result = JObject.Parse(jsonString);

            int status = (int)result["status"];
            // Only status 1 counts as success; any other status shows the SDK's description and
            // sends no initialization event.
            if (status == 1)
            {
                string host = (string)result["host"];
                string port = (string)result["port"];
                // Host and port are joined as "host:port", the form PatchScene later passes to the
                // zone server.
                GameServerAddress = host + ":" + port;

                PatchDataRootURL = (string)result["resource_url"];

                serverListUrl = (string)result["serverlist_url"];

                EventManager.Send<PublisherSDKInitialized>();
            }
            else
            {
                string desp = (string)result["desp"];

                SceneBase.ShowMessage(desp, MessageBox.Type.OK, null);
            }
        }

        public void OnAuthentication(string jsonString)
        {
	        // Auth data that arrives while no login is in progress is stored, replacing any
	        // earlier pending data, and waits for the next auto-login.
	        if (!loginStart)
	        {
		        pendingAuthData = jsonString;
		        return;
	        }
			// Cleared before processing, so a second auth callback without a new Login is stored
			// instead of being sent twice.
			loginStart = false;

			GameEventLog("20210");

			JObject param = JObject.Parse(jsonString);
			System.Action<JObject> onSuccess = result =>
			{
				JToken data = result["data"];
				int status = (int)data["status"];
				// Any status other than 1 reports failure to the plugin and shows the raw status
				// number.
				if (status != 1)
				{
					plugin.LoginFailed();

					SceneBase.ShowMessage("Login status : " + status, MessageBox.Type.OK, null);
					return;
				}

				cyouUID = (string) data["userid"];
				cyouOID = (string) data["oid"];
				cyouToken = (string) data["access_token"];

				plugin.LoginSuccess(cyouUID, cyouOID, cyouToken);

				// The auth fields come from the top level of the response, while the user fields
				// come from its data object.
				authPassword = (string) result["password"];
				authChannelID = (string) result["channelId"];
				authToken = (string) result["token"];
				// The server group and host are taken from the network manager at the moment the
				// response arrives.
				authServerGroupID = NetworkManager.Instance.GetGameServerGroup().ToString();
				authServerIP = NetworkManager.Instance.GetCurrentHost();

				GameEventLog("20250");

				// Announces the authenticated user id to listeners once the plugin has been told
				// of the success.
				PublisherAuthenticated data2 = new PublisherAuthenticated();
				data2.userid = cyouUID;
				EventManager.Send(data2);
			};
			System.Action onFail = () =>
			{
				SceneBase.ShowMessage(Localization.Get("Error.Login.Fail"), MessageBox.Type.OK, null);
			};

				GameEventLog("20220");

			// Forwards the SDK's data, channel id and opcode together with device info, client
			// version, SDK version and platform name.
			NetworkManager.Instance.RequestWithoutAccessToken(
										CMMCMsgType.CyouLogin, onSuccess, onFail,
										(string) param["data"],
										(string) param["channelid"],
										(string) param["opcode"],
										NetworkManager.Instance.DeviceInfo,
										AppInfo.GetClientVersion(),
										SDKVersion,
										AppInfo.GetPlatformName());
        }

        public void OnLogout(string jsonString)
        {
            // clear all
            cyouUID = null;
            cyouOID = null;
            // Clearing the token makes IsLoginned false.
            cyouToken = null;

            Singleton<DataManager>.Instance.LogOut();

            Singleton<WifiLobbyManager>.Instance.Stop();

            // After the server logout request, the scene changes to Patch with AutoLogin off, so
            // the flow starts again from patching.
            Singleton<NetworkManager>.Instance.RequestLogOut();

            // Show Login GUI
            SceneBase.currentScene.ChangeScene("Patch", new SceneParam { { "AutoLogin", false } });
        }

        public void OnGoodsList(string jsonString)
        {
            // The shared goods list is rebuilt from scratch on every call.
            PublisherSDK.goodsList.Clear();

            JObject param = JObject.Parse(jsonString);
            // The goods array is read from the reply's data field.
            JArray goodsList = param["data"] as JArray;

            for (int i = 0; i < goodsList.Count; ++i)
            {
                JObject item = (JObject)goodsList[i];
                PublisherGoods goods = new PublisherGoods();
                goods.goodsId = (string)item["goods_id"];
                goods.goodsRegisterId = (string)item["goods_register_id"];
                goods.goodsName = (string)item["goods_name"];
                goods.goodsDescribe = (string)item["goods_describe"];
                goods.goodsPrice = (string)item["goods_price"];
                goods.goodsNumber = (string)item["goods_number"];
                // Only goods whose register id is in the in-app table are kept, each linked to its
                // shop entry through the table's shop id.
                if (inAppTable.ContainsKey(goods.goodsRegisterId))
                {
                    var idx = inAppTable[goods.goodsRegisterId].Item1;
                    var shop = Shop.Get(idx);
                    goods.sid = shop.ID;

                    // Data은 앱스토어를 위해 좀 가공되어있는데, 굉장히 길어서(500단어?) 시트의 아이콘이름사용
                    if (string.IsNullOrEmpty(goods.goodsIcon))
                    {
                        // Falls back to the shop sheet's icon when the goods have none.
                        goods.goodsIcon = shop.icon;
                    }
                
                    PublisherSDK.goodsList.Add(goods);
                }
            }

            EventManager.Send<PublisherGoodsListReceived>();
        }

        public void OnPaymentSuccess(string jsonString)
        {
            // Reports the payID saved by the most recent CashierDesk call.
            EventManager.Send(new PublisherPaymentSuccess()
            {
                payID = lastPayID
            });
        }
    }
}
