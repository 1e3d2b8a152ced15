/*
 * Runs local-network lobby discovery and stage invitations over a native plugin that carries JSON
 * strings. Each device broadcasts its own HostInfo as PK_HOST_INFO_NTF. ProcessJavaMSG receives
 * plugin strings, resolves the packet class by name in this namespace and calls the private
 * Handle_ method that takes (string, that packet type). Heard hosts sit in hostDic with a
 * timestamp. The inviter fills inviteList, starts a room server and sends PK_INVITE_REQ. Replies
 * and room connection events update inviteList, which is relayed to accepted players. invitationID
 * ties all invite packets to one round, and ClearInvite resets it.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Coma.OutGame.Event;
using Coma.Utility;
using Coma.Game;
using Coma.Data;

using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Wifi
{
	using Network = UnityEngine.Network;

	/// <summary>
	/// One invited player and their response. These are also serialized as the list inside
	/// PK_INVITE_STATUS_NTF.
	/// </summary>
	public class InviteInfo
	{
		public HostInfo				hostInfo;
		public InviteResponse		response;
	}
	
	/// <summary>
	/// Its namespace is used to resolve incoming PacketName values, so each packet class must stay
	/// in this namespace and keep the name it is sent under.
	/// </summary>
	class PacketBase
	{
	}

	class PK_HOST_INFO_NTF : PacketBase
	{
		public HostInfo				hostInfo;	// 브로드캐스팅 되는 방장 정보
	}

	/// <summary>
	/// serverIP and serverPort give the room the receiver connects to. The receiver also sends its
	/// ACK back to serverIP.
	/// </summary>
	class PK_INVITE_REQ : PacketBase
	{
		public string				invitationID;
		public string				senderName;
		public int					stageID;
		public string				serverIP;
		public int					serverPort;
	}

	class PK_INVITE_ACK : PacketBase
	{
		public string				invitationID;
		public InviteResponse		response;
	}

	class PK_INVITE_STATUS_NTF : PacketBase
	{
		public string				invitationID;
		public float				waitTime;
		public List<InviteInfo>		inviteList;
	}
	
	class PK_INVITE_CLOSE_NTF : PacketBase
	{
		public string				invitationID;
	}

	public class WifiLobbyManager : Singleton<WifiLobbyManager>
	{
		/// <summary>
		/// Seconds of real time after a host's last broadcast before UpdateHostInfoExpire drops it.
		/// </summary>
		public const float			LOBBY_INFO_EXPIRE_TIME = 42.0f;

		/// <summary>
		/// Limit on the inviteWaitTime that CheckInviteTimeout accumulates.
		/// </summary>
		public const float			INVITE_WAIT_TIME_LIMIT = 10.0f;

		/// <summary>
		/// When set, ProcessJavaMSG logs each raw plugin message and the part it parses.
		/// </summary>
		public bool					printPluginMsgLog = false;					

		INativePlugin				native;

		// invite variables
		string						invitationID;
		/// <summary>
		/// Accumulated locally by CheckInviteTimeout, or copied from the inviter's status packets.
		/// </summary>
		float						inviteWaitTime;
		/// <summary>
		/// Set only after InviteSend has started the room server; ClearInvite resets it.
		/// </summary>
		bool						invitationSender;

		// broadcast host info
		Dictionary<string, HostInfoHolder> hostDic = new Dictionary<string, HostInfoHolder>();

		/// <summary>
		/// Stored under the host's playerGUID. UpdateHostInfoExpire relies on that key when it
		/// removes entries.
		/// </summary>
		class HostInfoHolder
		{
			public HostInfo			hostInfo;
			public float			lastUpdateTime;
		}

		/// <summary>
		/// On the inviter, the first entry is the local host, already marked Accept.
		/// </summary>
		public List<InviteInfo>		inviteList = new List<InviteInfo>();

		public List<HostInfo> HostList
		{
			get
			{
				List<HostInfo> ret = new List<HostInfo>();
				// Copies the values into a new list, so callers can change it without touching
				// hostDic.
				hostDic.ForEach(x => ret.Add(x.Value.hostInfo));
				return ret;
			}
		}
		
		void OnApplicationPause(bool pauseStatus)
		{
		}

		void OnStartChangeGameScene(StartChangeGameScene e)
		{
			native.DisableThread();
		}

		void OnSetCurrentScene(SetCurrentScene evt)
		{
			// The previous scene is compared by name and the current one by type. Leaving
			// GameScene ends any invite round, shuts down the room and restarts the plugin thread.
			if (evt.previous == "GameScene")
			{
				ClearInvite();
				native.EnableThread();
			}
			else if (evt.current is Game.GUI.GameScene)
			{
				native.DisableThread();
			}
			else if (evt.current is Lobby || evt.current is SelectGameMode || evt.current is SelectExtraStage || evt.current is RaidReady)
			{
				native.EnableThread();
			}
		}

		void OnUpdateAccountInfo(UpdateAccountInfo e)
		{
			UpdateLocalHostInfo();
		}

		void OnRoomPlayerConnected(RoomPlayerConnected e)
		{
			UpdateInviteInfo(e.guid, InviteResponse.Accept);
		}

		void OnRoomPlayerDisconnected(RoomPlayerDisconnected e)
		{
			UpdateInviteInfo(e.guid, InviteResponse.Refuse);
		}

		void OnRoomDisconnectedFromServer(RoomDisconnectedFromServer e)
		{
			ClearInvite();
		}

		void OnStartMasterSelect(StartMasterSelect e)
		{
			// Resets the invite state but leaves the room online.
			ClearInvite(false);
		}

		// housekeeping

		void ClearInvite(bool shutdownRoom = true)
		{
			// The room is shut down only when requested and only if it is online.
			if (shutdownRoom && RoomManager.Instance.IsOnline)
				RoomManager.Instance.Shutdown();

			inviteList.Clear();
			invitationSender = false;
			inviteWaitTime = 0.0f;
			invitationID = null;
		}

		HostInfo GetLocalHostInfo()
		{
			var account = DataManager.Instance.accountInfo;
			// Unity's legacy Network.player supplies the GUID and IP address that other devices
			// use to key and address this host.
			var player = Network.player;

			HostInfo info = new HostInfo() {
				playerGUID = player.guid,
				accountName = account.n_name,
				accountLevel = account.lv,
				iconID = account.team_slot1,
				serverID = account.guid,
				masterCount = DataManager.Instance.GetMasterCount(),
				ipAddress = player.ipAddress
			};

			return info;
		}

		void UpdateLocalHostInfo()
		{
			var packet = new PK_HOST_INFO_NTF();
			packet.hostInfo = GetLocalHostInfo();

			var root = new JObject();
			// Same envelope as SendPacket: ProcessJavaMSG reads SenderGUID, PacketName and
			// PacketData.
			root["SenderGUID"] = RoomManager.Instance.LocalPlayerGUID;
			root["PacketName"] = typeof(PK_HOST_INFO_NTF).Name;
			root["PacketData"] = JObject.FromObject(packet);

			var message = root.ToString();
			native.SetBroadcastJson(message);
		}

		void UpdateHostInfoExpire()
		{
			// For example, at 100 s of real time the cutoff is 58 s, so holders last updated
			// before 58 s are removed.
			var expire = Time.realtimeSinceStartup - LOBBY_INFO_EXPIRE_TIME;
			// Removals are collected first, because removing from a Dictionary during its foreach
			// throws InvalidOperationException.
			List<HostInfo> removeInfo = new List<HostInfo>();
			foreach (var info in hostDic)
			{
				if (info.Value.lastUpdateTime < expire)
					removeInfo.Add(info.Value.hostInfo);
			}

			foreach (var info in removeInfo)
			{
				hostDic.Remove(info.playerGUID);
				EventManager.Send(new WifiHostDelete() { info = info });
			}
		}

		bool FindHostInfo(string guid, out HostInfo info)
		{
			HostInfoHolder holder;
			if (hostDic.TryGetValue(guid, out holder))
			{
				info = holder.hostInfo;
				return true;
			}
			
			// On a miss the out value is a new HostInfo, so callers must check the returned bool.
			info = new HostInfo();
			return false;
		}

		void UpdateInviteInfo(string guid, InviteResponse response)
		{
			var info = inviteList.Find(x => x.hostInfo.playerGUID == guid);
			if (info != null)
				info.response = response;

			// The event and the relay go out even when no entry matches the guid.
			EventManager.Send(new WifiInviteStatusUpdate());
			SendInviteStatus();

			var acceptCount = inviteList.Count(x => x.response == InviteResponse.Accept);
			var waitCount = inviteList.Count(x => x.response == InviteResponse.Wait);
			// The local inviter entry counts as one Accept. With two targets who both refuse, the
			// counts are Accept 1 and Wait 0, so the round ends; if one target accepts, Accept is
			// 2 and the round continues.
			if (waitCount == 0 && acceptCount == 1)
			{
				EventManager.Send(new WifiInviteAllRefused());
				ClearInvite();
			}
		}

		void SendInviteStatus()
		{
			var packet = new PK_INVITE_STATUS_NTF();

			packet.invitationID = invitationID;
			packet.waitTime = inviteWaitTime;
			packet.inviteList = inviteList;

			foreach (var info in inviteList)
			{
				// The status is sent to every entry marked Accept.
				if (info.response != InviteResponse.Accept)
					continue;

				SendPacket(info.hostInfo.ipAddress, packet);
			}
		}

		void CheckInviteTimeout()
		{
			if (invitationID == null)
				return;
			
			// Uses scaled frame time. At 60 fps and a time scale of 1, about 600 frames reach the
			// 10 s limit.
			inviteWaitTime += Time.deltaTime;
			if (INVITE_WAIT_TIME_LIMIT <= inviteWaitTime)
			{
				EventManager.Send(new WifiInviteTimeout());
				ClearInvite();
			}
		}

		public float GetInviteWaitTimeRemainRatio()
		{
			// For example, a wait of 2.5 s gives 0.25 and returns 0.75. The clamp keeps the result
			// between 0 and 1 once the limit is passed.
			float wastTime = this.inviteWaitTime / WifiLobbyManager.INVITE_WAIT_TIME_LIMIT;
			return 1.0f - Mathf.Clamp(wastTime, 0.0f, 1.0f);
		}

		// receive packet processors

		void Handle_PK_PLUGIN_NET_STATE(JObject jo)
		{
			// Only the state "ONLINE" triggers a fresh broadcast of the local host info.
			bool iState = jo["state"].ToObject<string>().Equals("ONLINE");
			if (iState == true)
				UpdateLocalHostInfo();
		}

		void Handle_PK_HOST_INFO_NTF(string senderGUID, PK_HOST_INFO_NTF packet)
		{
			HostInfoHolder holder;
			// For a known host, the timestamp is refreshed, and WifiHostUpdate is sent only when
			// the content differs according to Equals.
			if (hostDic.TryGetValue(packet.hostInfo.playerGUID, out holder))
			{
				holder.lastUpdateTime = Time.realtimeSinceStartup;

				if (holder.hostInfo.Equals(packet.hostInfo) == false)
				{
					holder.hostInfo = packet.hostInfo;
					EventManager.Send(new WifiHostUpdate() { info = packet.hostInfo });
				}
			}
			else
			{
				// 같은 아이피에서 같은 계정으로 여러 앱이 켜진 경우, 마지막으로 보낸 HostInfo만 살리고 나머지 정보 지운다
				foreach (var x in hostDic)
				{
					// Setting only the first match's lastUpdateTime to 0 makes it fall below the
					// cutoff once real time passes 42 s, so the next expiry pass removes it.
					if (x.Value.hostInfo.serverID == packet.hostInfo.serverID &&
						x.Value.hostInfo.accountName == packet.hostInfo.accountName)
					{
						x.Value.lastUpdateTime = 0.0f;
						break;
					}
				}

				hostDic.Add(packet.hostInfo.playerGUID, new HostInfoHolder() { hostInfo = packet.hostInfo, lastUpdateTime = Time.realtimeSinceStartup });
				EventManager.Send(new WifiHostAdd() { info = packet.hostInfo });
			}
		}

		void Handle_PK_INVITE_REQ(string senderGUID, PK_INVITE_REQ packet)
		{
			// The request is answered with Ignore when a round is already active, the room is
			// online, or any PopupBase exists.
			if (invitationID != null ||
				RoomManager.Instance.IsOnline ||
				UnityEngine.Object.FindObjectOfType<PopupBase>() != null)
			{
				SendPacket(packet.serverIP, new PK_INVITE_ACK() { invitationID = packet.invitationID, response = InviteResponse.Ignore });
				return;
			}

			// For an unknown stage there is no reply and no round starts.
			var stageInfo = StageTable.Get(packet.stageID);
			if (stageInfo == null)
				return;

			// Set before the popup opens, so further requests are ignored and later packets for
			// this round match.
			invitationID = packet.invitationID;

			var senderName = packet.senderName;
			var stageName = stageInfo.stageTitle;
			
			WifiInvitedPopup.Open().SetInfo(senderName, stageName, packet.serverIP, packet.serverPort);
		}

		void Handle_PK_INVITE_ACK(string senderGUID, PK_INVITE_ACK packet)
		{
			// Invite packets with a different invitationID are dropped.
			if (invitationID == packet.invitationID)
			{
				UpdateInviteInfo(senderGUID, packet.response);
				EventManager.Send(new WifiInviteStatusUpdate());
			}
		}

		void Handle_PK_INVITE_STATUS_NTF(string senderGUID, PK_INVITE_STATUS_NTF packet)
		{
			if (invitationID == packet.invitationID)
			{
                // The receiver replaces its list with the inviter's copy.
                this.inviteList = packet.inviteList;
				this.inviteWaitTime = packet.waitTime;
				EventManager.Send(new WifiInviteStatusUpdate());
			}
		}

		void Handle_PK_INVITE_CLOSE_NTF(string senderGUID, PK_INVITE_CLOSE_NTF packet)
		{
			if (invitationID == packet.invitationID)
			{
				EventManager.Send(new WifiInviteClosed());
				ClearInvite();
			}
		}

		// send and broadcast

		void SendPacket<T>(string ipAddress, T packet)
		{
			var root = new JObject();
			root["SenderGUID"] = RoomManager.Instance.LocalPlayerGUID;
			root["PacketName"] = typeof(T).Name;
			root["PacketData"] = JObject.FromObject(packet);

			var lastDotIndex = ipAddress.LastIndexOf('.');
			var lastNum = Int16.Parse(ipAddress.Substring(lastDotIndex + 1));

			var message = root.ToString();
			native.Send(lastNum, message);

		}

		public void ProcessJavaMSG(string pluginMsg)
		{
			if (printPluginMsgLog)
				Debug.Log("WiFi Receive Plugin Message : " + pluginMsg);

			// ignore junk front part: (PLUGIN_WIFI)@

			int startMarkerIndex = pluginMsg.IndexOf('@');
			// With no '@', IndexOf returns -1, so Substring(0) keeps the whole message.
			string message = pluginMsg.Substring(startMarkerIndex + 1);

			if (printPluginMsgLog)
				Debug.Log("WiFi Receive Plugin Message to Parse : " + message);

			// parse packet to json
			JObject jo = JObject.Parse(message);

			// pre-parse for system messages
			if ("PK_PLUGIN_NET_STATE".Equals((string)jo["cmd"]))
			{
				// System messages use a "cmd" key instead of the envelope and are handled before
				// the loopback check.
				Handle_PK_PLUGIN_NET_STATE(jo);
				return;
			}

			// get sender's guid
			string senderGUID = (string)jo["SenderGUID"];

			// ignore loop back messages
			if (RoomManager.Instance.LocalPlayerGUID.Equals(senderGUID))
				return;

			// get packet type name
			string packetName = (string)jo["PacketName"];
			// Type.GetType with a name that is not assembly-qualified searches only the calling
			// assembly and mscorlib.
			string fullName = typeof(PacketBase).Namespace + "." + packetName;
			var packetType = Type.GetType(fullName);
			if (packetType == null)
			{
				Debug.LogError(string.Format("type {0} not found", fullName));
				return;
			}

			// get packet
			object packet = jo["PacketData"].ToObject(packetType);
			if (packet == null)
			{
				Debug.LogError(string.Format("packet {0} not found", fullName));
				return;
			}

			// find packet handler
			var methodSig = GetType().GetMethodsBySig(BindingFlags.Instance | BindingFlags.NonPublic, typeof(void), typeof(string), packetType);
			if (methodSig.Count <= 0)
			{
				Debug.LogError(string.Format("handle packet {0} not found", packetName));
				return;
			}

			methodSig[0].Invoke(this, new object[] { senderGUID, packet });
		}

		public void Stop()
		{
			// native is null-checked here only.
			if (native != null)
				native.DisableThread();
		}

		public bool InviteSend(int stageID, List<string> targetList)
		{
			// Any earlier round and any online room are cleared before the new round is built.
			ClearInvite();

			// fill invite info
			inviteList.Add(new InviteInfo() { hostInfo = GetLocalHostInfo(), response = InviteResponse.Accept });

			foreach (var t in targetList)
			{
				HostInfo info;
				if (FindHostInfo(t, out info) == false)
				{
					// An unknown target GUID aborts with an empty list before any room starts.
					inviteList.Clear();
					return false;
				}
				inviteList.Add(new InviteInfo() { hostInfo = info });
			}

			// Room 열기
			var playerList = new List<RoomManager.PlayerInfo>(inviteList.Count);
			foreach (var info in inviteList)
				playerList.Add(new RoomManager.PlayerInfo() { guid = info.hostInfo.playerGUID, accountName = info.hostInfo.accountName, accountLevel = info.hostInfo.accountLevel });
			if (RoomManager.Instance.StartServer(stageID, playerList) == false)
				return false;

			// Invite 보내기
			invitationSender = true;
			// A 16-character id that every packet in this round carries.
			invitationID = Utility.String.RandomStringAscii(16, true, true, true);

			var packet = new PK_INVITE_REQ();
			packet.invitationID = invitationID;
			packet.senderName = DataManager.Instance.accountInfo.n_name;
			packet.stageID = stageID;
			packet.serverIP = LanManager.Instance.serverIP;
			packet.serverPort = LanManager.Instance.serverPort;

			// Sent to each listed player except the local one.
			inviteList.ForEach(x => {
				if (x.hostInfo.playerGUID != RoomManager.Instance.LocalPlayerGUID)
					SendPacket(x.hostInfo.ipAddress, packet);
			});

			return true;
		}

		public bool IsInvitationSender()
		{
			return invitationSender;
		}

		public void InviteRefuse(string ipAddress)
		{
			if (invitationID == null)
				return;

			// Replies Refuse to the given address, then ends the round locally.
			SendPacket(ipAddress, new PK_INVITE_ACK() { invitationID = invitationID, response = InviteResponse.Refuse });
			ClearInvite();
		}

		public void InviteCancel()
		{
			// Only the inviter notifies the listed players. Both inviter and receiver then reset
			// their state.
			if (invitationSender)
			{
				var packet = new PK_INVITE_CLOSE_NTF();
				packet.invitationID = invitationID;
				
				foreach (var x in inviteList)
					SendPacket(x.hostInfo.ipAddress, packet);
			}

			ClearInvite();
		}
	}
}
