using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.Network
{
	/// <summary>
	/// Talks to the game server, or to the zone server while no game server is chosen. A request
	/// is an HTTP GET of http://host:port/&lt;request name&gt;?args=&lt;the arguments as the caller
	/// gives them, as a JSON array&gt;&amp;access_token=&lt;the login's token, absent before
	/// login&gt;, made with the engine's WWW; the reply is a JSON object. Requests go out one at a
	/// time in the order they were made, and their callbacks run in Update on the frame loop. A
	/// reply whose err_type is not NONE is an error: it is kept in lastError and goes to onFail, or
	/// is shown as the message Error.&lt;ErrorType&gt; when there is no onFail. A reply that
	/// carries account_info updates the account, one that carries newcnt_info its red dots, one
	/// that carries mission_info the missions' red dot and the completed missions' toasts, one that
	/// carries event_record (a DC_EVENT_RECORD row) the events' records, and one that carries char
	/// (a DC_CHAR row) or char_parts (a list of DC_CHAR_PARTS rows) the masters and their parts.
	/// </summary>
	public class NetworkManager : Singleton<NetworkManager>
	{
		[Flags]
		public enum Flag
		{
			None = 0,
			Offline = 1 << 0,
			FromLogin = 1 << 1,
			FromLobby = 1 << 2,
		}

		class Packet
		{
			public string url;
			public Action<JObject> onSuccess;
			public System.Action onFail;
		}

		public Flag flags;
		public string encryptionKey;
		public string clientPairKey;
		public string server_version;
		public JObject lastError;
		public MasterInfo masterInfo = new MasterInfo();
		public OadInfo oad = new OadInfo();

		string accessToken;
		string zoneServer;
		ServerInfo gameServer;
		TimeSpan serverTimeOffset;
		Queue<Packet> packets = new Queue<Packet>();
		Packet current;
		WWW www;
		IChatSocket chatSocket = new ChatSocket();
		Coroutine chatReceiver;

		public string DeviceInfo { get { return SystemInfo.deviceUniqueIdentifier; } }
		public DateTime ServerUtcNow { get { return DateTime.UtcNow + serverTimeOffset; } }
		public DateTime AccountLocalTime { get { return ConvertUTCTimeToAccountLocalTime(ServerUtcNow); } }

		public DateTime ConvertUTCTimeToAccountLocalTime(DateTime utcTime)
		{
			return DataManager.Instance.accountInfo.GetLocalTime(utcTime);
		}

		public bool HasFlag(Flag flag)
		{
			return (flags & flag) != 0;
		}

		public bool isInNetworkProcessing()
		{
			return current != null || packets.Count > 0;
		}

		/// <param name="address">host:port</param>
		public void SetZoneServer(string address)
		{
			zoneServer = address;
		}

		/// <summary>
		/// Null goes back to the zone server.
		/// </summary>
		public void SetGameServer(ServerInfo server)
		{
			gameServer = server;
		}

		public ServerInfo GetGameServer()
		{
			return gameServer;
		}

		public int GetGameServerGroup()
		{
			return gameServer.group;
		}

		public string GetGameServerName()
		{
			return gameServer.name;
		}

		public string GetCurrentHost()
		{
			return gameServer != null ? gameServer.selectedHost : zoneServer;
		}

		public void OnLogin(string accessToken)
		{
			this.accessToken = accessToken;
		}

		public void Request(CMMCMsgType type, Action<JObject> onSuccess, System.Action onFail = null, params object[] args)
		{
			Send(type, accessToken, onSuccess, onFail, args);
		}

		public void RequestWithoutAccessToken(CMMCMsgType type, Action<JObject> onSuccess, System.Action onFail = null, params object[] args)
		{
			Send(type, null, onSuccess, onFail, args);
		}

		/// <summary>
		/// The reply holds the server's public key (encryption_key) and version.
		/// </summary>
		public void RequestEncryptKey(Action<JObject> onSuccess)
		{
			RequestWithoutAccessToken(CMMCMsgType.GetEncryptionKey, onSuccess);
		}

		/// <summary>
		/// The login info goes as base64 of its JSON; the reply holds access_token.
		/// </summary>
		public void RequestLoginEx(string accountID, string publisherID, JObject loginInfo, Action<JObject> onSuccess, System.Action onFail)
		{
			RequestWithoutAccessToken(CMMCMsgType.LoginEx, onSuccess, onFail, accountID, publisherID, Crypto.base64Encode(loginInfo.ToString(Formatting.None)));
		}

		public void RequestCreateAccount(string nickname, string type, Action<JObject> onSuccess, System.Action onFail)
		{
			Request(CMMCMsgType.CreateMyAccountInfo, onSuccess, onFail, Crypto.base64Encode(nickname), type);
		}

		/// <summary>
		/// ServerUtcNow follows the reply's server_time from then on.
		/// </summary>
		public void RequestServerTime(System.Action next)
		{
			Request(CMMCMsgType.GetServerTime, result =>
			{
				serverTimeOffset = ((DateTime)result["server_time"]).ToUniversalTime() - DateTime.UtcNow;
				next();
			});
		}

		public void RequestClientLog(string log, Action<JObject> onSuccess = null, System.Action onFail = null)
		{
			Request(CMMCMsgType.WriteClientLog, onSuccess, onFail, Crypto.base64Encode(log));
		}

		public void RequestLogOut()
		{
			Request(CMMCMsgType.Logout, null);
			accessToken = null;
		}

		public void BuyShopItem(int goodsSID, int count, Action<JObject> onSuccess, System.Action onFail)
		{
			Request(CMMCMsgType.BuyShopGacha, onSuccess, onFail, goodsSID, count);
		}

		/// <summary>
		/// Connects the chat socket to the reply's ip and port.
		/// </summary>
		public void RequestChatServer(Action<JObject> onSuccess, System.Action onFail)
		{
			Request(CMMCMsgType.GetChatServerInfo, result =>
			{
				chatSocket.Initialize();
				chatSocket.Connect((string)result["ip"], (int)result["port"]);
				onSuccess(result);
			}, onFail);
		}

		public void StartChatMessage()
		{
			chatReceiver = StartCoroutine(chatSocket.ReceiveChatData());
		}

		public void StopChatMessage()
		{
			if (chatReceiver != null)
				StopCoroutine(chatReceiver);
			chatReceiver = null;
		}

		public void JoinChatChannel(string channel)
		{
			chatSocket.JoinChatChannel(channel);
		}

		public void LeaveChannel(string channel)
		{
			chatSocket.LeaveChannel(channel);
		}

		public void SendChat(string channel, string from, string chat)
		{
			chatSocket.SendChat(channel, from, chat);
		}

		void Send(CMMCMsgType type, string token, Action<JObject> onSuccess, System.Action onFail, object[] args)
		{
			string url = string.Format("http://{0}/{1}?args={2}", GetCurrentHost(), type, Uri.EscapeDataString(JArray.FromObject(args).ToString(Formatting.None)));
			if (token != null)
				url += "&access_token=" + Uri.EscapeDataString(token);
			packets.Enqueue(new Packet { url = url, onSuccess = onSuccess, onFail = onFail });
		}

		void Update()
		{
			if (current == null && packets.Count > 0)
			{
				current = packets.Dequeue();
				www = new WWW(current.url);
			}
			if (current == null || !www.isDone)
				return;

			Packet packet = current;
			current = null;
			JObject result;
			if (!string.IsNullOrEmpty(www.error))
				result = new JObject { ["err_type"] = (int)ErrorType.Exception, ["msg"] = www.error };
			else
				result = JObject.Parse(www.text);

			ErrorType error = result["err_type"] == null ? ErrorType.NONE : (ErrorType)(int)result["err_type"];
			if (error != ErrorType.NONE)
			{
				lastError = result;
				Debug.LogWarning(string.Format("{0} failed: {1}", packet.url, result.ToString(Formatting.None)));
				if (packet.onFail != null)
					packet.onFail();
				else
					SceneBase.ShowMessage(Localization.Get("Error." + error), MessageBox.Type.OK);
				return;
			}
			if (result["account_info"] != null)
				DataManager.Instance.SetAccountInfo(result["account_info"]);
			if (result["newcnt_info"] != null)
				DataManager.Instance.SetNewCntInfo(result["newcnt_info"]);
			if (result["mission_info"] != null)
				Coma.OutGame.Mission.MissionGlobals.setMissionData(result["mission_info"], result["complete_mission_id"]);
			Coma.OutGame.Event.EventUILogic.setEventRecord(result["event_record"]);
			if (result["char"] != null)
				DataManager.Instance.SetMasterData(result["char"]);
			if (result["char_parts"] != null)
				DataManager.Instance.setMasterAndMasterParts(result["char_parts"].ToObject<List<DC_CHAR_PARTS>>(), null);
			if (result["char"] != null || result["char_parts"] != null)
				EventManager.Send(new Coma.OutGame.Event.RefreshMasterList());
			if (packet.onSuccess != null)
				packet.onSuccess(result);
		}
	}
}
