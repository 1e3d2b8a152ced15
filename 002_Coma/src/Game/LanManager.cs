/*
 * Singleton that holds this peer's LAN role (offline, server or client) on Unity's legacy Network
 * API. In Awake it starts hosting or connecting according to the inspector's hostType. Game events
 * and actor spawns are sent to peers through NetworkView RPCs as a type name plus a JSON string.
 * The receiver rebuilds each one by type lookup and reflection. A failed server start or connect
 * puts hostType back to OfflinePlay. A static call counter, printed into a UI label, supports
 * profiling.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using UnityEngine;

using Coma.Data;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.OutGame.Event;
using Coma.UI;
using Coma.Utility;

namespace Coma.Game
{
    [RequireComponent(typeof(NetworkView))]
    public class LanManager : Singleton<LanManager>
    {
    	public enum HostType
    	{
    		OfflinePlay = 0,
    		Server = 1,
    		Client = 2,
    	}
		#region
		public NetworkLogLevel networkLogLevel = NetworkLogLevel.Off; 
		public HostType hostType = HostType.OfflinePlay;
		public bool useLocalSubMasters = false;
		public string serverIP;
		public int serverPort = 8888;
		public string serverPassword = "YOUR_SERVER_PASSWORD";
		#endregion
		#region for profiler
		/// <summary>
		/// Static, so counts are shared process-wide and survive this component. A name's first
		/// AddCallCount stores 0 and then increments it, giving 1.
		/// </summary>
		public static Dictionary<string, int> callCountMap = new Dictionary<string, int>();
		public static void AddCallCount(string name)
		{
			if (!callCountMap.ContainsKey(name)) {
				callCountMap.Add(name, 0);
			}
			callCountMap[name]++;
		}
		public static void PrintCallCounts()
		{
			// Does nothing if the label object or its UILabel is missing. Otherwise it writes one
			// "name : count" line per entry.
			GameObject textObj = GameObject.Find("UI Root/debugtext");
			if (textObj == null) return;
			UILabel textLabel = textObj.GetComponent<UILabel>();
			if (textLabel == null) return;

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (var pair in callCountMap)
			{
				builder.Append(string.Format("{0} : {1}\n", pair.Key, pair.Value));
			}
			textLabel.text = builder.ToString();
		}
		#endregion
		
		#region ::Public:Methods::
		public static bool IsOnline()
		{
			// Reflects Unity's actual peer state, not hostType. The two can disagree, because
			// hostType is assigned before any connection exists.
			return (UnityEngine.Network.peerType != NetworkPeerType.Disconnected);
		}
		public bool IsOfflinePlaying()
		{
			return hostType == HostType.OfflinePlay;
		}
		public bool IsOnlinePlaying()
		{
			return (hostType != HostType.OfflinePlay);
		}
		
		public bool IsClient()
		{
			return (hostType == HostType.Client);
		}
		public bool IsServer()
		{
			return (hostType == HostType.Server);
		}
		public bool IsServerOrOffline()
		{
			return (hostType == HostType.Server || hostType == HostType.OfflinePlay);
		}
		#endregion

		#region ::Private:Methods::
		
		private static string getAddressString(NetworkPlayer player)
		{
			return string.Concat(player.ipAddress, ":", player.port, " ext(", player.externalIP, ":", player.externalPort, ")");
		}
		
		protected override bool Awake()
		{
			// When base Awake reports false, network setup and event registration are skipped
			// entirely.
			if (!base.Awake()) {
				return false;
			}
			
			UnityEngine.Network.logLevel = this.networkLogLevel;
			
			EventManager.Add<GameStart>(OnGameStart);
			EventManager.Add<SetCurrentScene>(OnSetCurrentScene);
			
			if (hostType == HostType.Server) {
    			int port;
    			string password;
    			// The out values are discarded; the call is made only to start hosting.
    			StartPrivateServer(out port, out password);
    		}
    		else if (hostType == HostType.Client) {
    			// Connects to serverIP when it is not empty, and to the local loopback address
    			// otherwise.
    			if (serverIP != string.Empty) {
    				ConnectToPrivateServer(serverIP, serverPort, serverPassword);
    			}
    			else {
    				ConnectToPrivateServer("127.0.0.1", serverPort, serverPassword);
    			}
    		}

			return true;
		}
		
		protected override bool Start()
		{
			if (!base.Start()) {
				return false;
			}
		
			return true;
		}
		
		protected override void OnDestroy()
		{
			// Pending Invoke calls and this object's event handlers are cleared before base
			// teardown.
			this.CancelInvoke();
			
			EventManager.Remove(this);
			
			base.OnDestroy();
		}

		private void PrintCallCountsToUI()
		{
			PrintCallCounts();
		}

		private void OnGameStart(GameStart data)
		{
		}
		
		private void OnSetCurrentScene(SetCurrentScene e)
		{
			if (e.current is GameScene) {
			}
		}

		#endregion

		#region ::Public:Private Methods::
		//서버인 경우 - 모드에 상관없이 호출하면 될 듯
		public bool StartPrivateServer(out int port, out string password)
		{
			// hostType is set before initializing and put back to OfflinePlay on error, so a
			// failed start leaves the manager offline.
			hostType = HostType.Server;
			
			UnityEngine.Network.incomingPassword = serverPassword;
			
			// Accepts up to 6 connections on serverPort, with NAT punchthrough off. On success,
			// serverIP is replaced by this machine's address.
			NetworkConnectionError error = UnityEngine.Network.InitializeServer(6, serverPort, false);
			
			if (error != NetworkConnectionError.NoError)
			{
				Debug.LogError("Failed to start private server: " + error);
				hostType = HostType.OfflinePlay;
				port = 0;
				password = string.Empty;
				return false;
			}
			else
			{
				serverIP = UnityEngine.Network.player.ipAddress;
				port = serverPort;
				password = UnityEngine.Network.incomingPassword;
				return true;
			}
		}
		
		//클라이언트인 경우 - 개인플레이에도 사용하면 될 듯 (게임매니저가 자연스럽게 서버인 상황)
		public bool ConnectToPrivateServer(string serverIP, int port, string password)
		{
			// A NoError result means only that the connection attempt began; Unity reports the
			// outcome later through OnConnectedToServer or a failure message.
			hostType = HostType.Client;
			
			NetworkConnectionError error = UnityEngine.Network.Connect(serverIP, port, password);
			
			if (error != NetworkConnectionError.NoError)
			{
				Debug.LogError("Failed to connect to private server: " + error);
				hostType = HostType.OfflinePlay;
				return false;
			}
			else
			{
				return true;
			}
		}
		
		public void CancelCurrentConnection()
		{
			// The role is reset before disconnecting, so offline checks hold during any disconnect
			// callbacks.
			hostType = HostType.OfflinePlay;
			UnityEngine.Network.Disconnect();
		}
		
		public void OnServerInitialized()
		{
		}
		
		public void OnPlayerConnected(NetworkPlayer player)
		{
		}
		
		public void OnPlayerDisconnected(NetworkPlayer player)
		{
			//Remove RPC listening of disconnected player and destroy the player object prefab (which is acting as our network ID for now)
			UnityEngine.Network.RemoveRPCs(player);
			UnityEngine.Network.DestroyPlayerObjects (player);
		}
		
		private void OnConnectedToServer()
		{
		}
		
		private void OnDisconnectedFromServer(NetworkDisconnection info)
		{
		}
		
		[RPC]
		public void RPC_InstantiateOfflineObject(string prefabName, Vector3 pos, Quaternion rot, string goName)
		{
			// Runs on each receiving peer and applies the sender's name, so every peer gives the
			// object the same name.
			GameObject go = ResourceManager.InstantiatePrefab(prefabName, pos, rot);
			go.name = goName;
		}
		
		public void SendGameEvent<T>(T data)
		{
			// Only events marked EventNeedsSync are sent, and only while connected. RPCMode.Others
			// excludes the sender, which handles its own copy locally.
			if (!IsOnline()) return;
			if (!(data is EventNeedsSync)) return;
			// typeof(T) is the static type argument, so receivers deserialize into T rather than
			// into the runtime type of data.
			string jsonType = typeof(T).FullName;
			string jsonData = JsonUtil.ToJsonString(data, Formatting.None);
			this.networkView.RPC("RPC_GameEvent", RPCMode.Others, jsonType, jsonData);
		}
		
		[RPC]
		void RPC_GameEvent(string typeName, string json)
		{
			// A namespace-qualified name without an assembly resolves only types in the executing
			// assembly or mscorlib. The EventNeedsSync check then limits rebuilding to event
			// types.
			Type type = Type.GetType(typeName);
			if (type == null || !typeof(EventNeedsSync).IsAssignableFrom(type)) {
				Debug.LogError("Unknown type : " + typeName);
				return;
			}
			object data = JsonUtil.FromJson(json, type);
			// Closes the generic static EventManager.Send over the received type and invokes it
			// with the data and true.
			System.Reflection.MethodInfo method = typeof(EventManager).GetMethod("Send").MakeGenericMethod(type);
			method.Invoke(null, new object[]{data, true});
		}
		
		public void RequestSpawnActor(SpawnActor spawn)
		{
			// Offline, the spawn runs immediately with no network view ID.
			if (IsOfflinePlaying()) {
				spawn.Execute(NetworkViewID.unassigned);
			} else {
				// Online, the view ID is allocated on this peer. RPCMode.All includes the sender,
				// so the local spawn also arrives through the RPC rather than by a direct call.
				NetworkViewID viewID = UnityEngine.Network.AllocateViewID();
				string json = JsonUtil.ToJsonString(spawn, Formatting.None);
				networkView.RPC("PRC_SpawnActor", RPCMode.All, viewID, spawn.GetType().FullName, json);
			}
		}
		
		[RPC]
		void PRC_SpawnActor(NetworkViewID viewID, string typeName, string json)
		{
			Type type = Type.GetType(typeName);
			if (type == null || !typeof(SpawnActor).IsAssignableFrom(type)) {
				Debug.LogError("Unknown type : " + typeName);
				return;
			}
			// A failed deserialization or wrong type gives null, which is logged and ignored.
			SpawnActor spawn = JsonUtil.FromJson(json, type) as SpawnActor;
			if (spawn == null) {
				Debug.LogError("Failed json deserialize : " + typeName);
				return;
			}
			spawn.Execute(viewID);
		}
		#endregion
	}
}
