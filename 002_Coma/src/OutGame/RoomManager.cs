/*
 * Runs a LAN room on Unity's legacy networking: a host opens the room from an invite list, guests
 * connect, every player picks masters into slots and marks ready, and the host starts the game.
 * The state moves from Free to Invite through StartServer or Connect, to Ready when the
 * OnStartMasterSelect RPC arrives, to Play on OnStartGame, to Finished on the GameFinished event,
 * and back to Free through Shutdown. The host holds the player list and checks every slot choice
 * in ProcessSelectMaster before it broadcasts that choice. Clients only copy what the RPCs
 * deliver. Each peer builds slotList from the same ordered playerList, so a slot index names the
 * same slot on every machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Coma.Data;
using Coma.Game;
using Coma.Utility;
using Holoville.HOTween;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using CommonDataClass;

namespace Coma.OutGame
{ 
	using Network = UnityEngine.Network;

	/// <summary>
	/// Every RPC below goes through the attached NetworkView, and this attribute makes sure one is
	/// present.
	/// </summary>
	[RequireComponent(typeof(NetworkView))]
	public class RoomManager : Singleton<RoomManager>
	{
		#region Inner classes

		/// <summary>
		/// Lifecycle of the room; most public calls check it first and return false when they are
		/// called in the wrong state.
		/// </summary>
		public enum State
		{
			Free,
			Invite,
			Ready,
			Play,
			Finished,
		}

		/// <summary>
		/// Per-player flags. The whole list is serialized to JSON in StartMasterSelect, so these
		/// public fields are exactly what clients receive.
		/// </summary>
		public class PlayerInfo
		{
			public string guid;
			public bool connected;
			public bool ready;
			public bool loaded;
			public bool spawned;
            public string accountName;
            public int accountLevel;
		}

		/// <summary>
		/// One master choice. Only the player whose GUID is in owner may change it, and IsAllReady
		/// treats a masterSID of 0 as not yet chosen.
		/// </summary>
		public class SlotInfo
		{
            public string owner;
			public int masterSID;
			public int masterLevel;
            public int masterGrade;
		}

        #endregion

        #region Public variables
        /// <summary>
        /// On the host this is the invite list passed to StartServer, not a copy, so the RemoveAll
        /// in StartMasterSelect also changes the caller's list. Clients replace it with the host's
        /// deserialized list. An entry's position is the account index passed to
        /// GameManager.SetAccount.
        /// </summary>
        public List<PlayerInfo> playerList;
        /// <summary>
        /// Rebuilt by InitSlotList on each peer when master selection starts.
        /// </summary>
        public List<SlotInfo> slotList;
        /// <summary>
        /// Set by StartServer on the host and by the buffered SetStageInfo RPC on clients;
        /// OnStartMasterSelect refuses to run while it is null.
        /// </summary>
        public Data.StageTable stageInfo;

        public State state;
        #endregion

        #region Properties

        public string LocalPlayerGUID
        {
            get
            {
                return Network.player.guid;
            }
        }

        public bool IsOnline
        {
            get
            {
                return Network.peerType != NetworkPeerType.Disconnected;
            }
        }

        #endregion

        /// <summary>
        /// The game-result handlers are registered only when base.Start returns true.
        /// </summary>
        protected override bool Start()
		{
			if (!base.Start())
				return false;

            EventManager.Add<Game.Event.GameFinished>(OnGameFinished);
            EventManager.Add<Game.Event.GameOver>(OnGameOver);

			return true;
        }

        /// <summary>
        /// Slots are laid out in playerList order: RAID gives one slot per player and ARENA gives
        /// three. For example, two players in ARENA give six slots, with indices 0 to 2 owned by
        /// the first player and 3 to 5 by the second. Any other mode leaves the list empty.
        /// </summary>
        private void InitSlotList()
        {
            slotList = new List<SlotInfo>();

            switch (stageInfo.modeType)
            {
                case (int)GameModeType.RAID:
                    foreach (PlayerInfo playerInfo in playerList)
                    {
                        SlotInfo slotInfo = new SlotInfo { owner = playerInfo.guid, };
                        slotList.Add(slotInfo);
                    }
                    break;
                case (int)GameModeType.ARENA:
                    foreach (PlayerInfo playerInfo in playerList)
                    {
                        for (int i = 0; i < 3; ++i)
                        {
                            SlotInfo slotInfo = new SlotInfo { owner = playerInfo.guid, };
                            slotList.Add(slotInfo);
                        }
                    }
                    break;
                default:
                    Debug.LogError( "Invalid GameModeType. StageID: " + stageInfo.ID + ", ModeType2: " + (GameModeType)stageInfo.modeType);
                    break;
            }
        }

        /// <summary>
        /// Returns the master SIDs of the slots this peer owns, in slot order, with 0 for a slot
        /// that has no choice yet.
        /// </summary>
        private List<int> GetLocalMasterList()
        {
            return slotList
                .Where(slotInfo => slotInfo.owner == LocalPlayerGUID)
                .Select(slotInfo => slotInfo.masterSID)
                .ToList();
        }

        #region Server functions

        /// <summary>
        /// Linear scan for the first entry with a matching GUID. It returns the entry together with
        /// its index, or null when the GUID is not in the list.
        /// </summary>
        private Tuple<PlayerInfo, int> FindPlayerInfo(string playerGUID)
        {
            PlayerInfo playerInfo = null;
            int index = 0;

            for (; index < playerList.Count; ++index)
            {
                if (playerList[index].guid == playerGUID)
                {
                    playerInfo = playerList[index];
                    break;
                }
            }

            return playerInfo != null ? Tuple.Create(playerInfo, index) : null;
        }

        /// <summary>
        /// Host-side check of a slot choice. The slot index must be in range, the slot must belong
        /// to the sender, and the master must not be a duplicate. Only then is the slot updated and
        /// the choice broadcast to all peers. A rejected request is only logged, so the requester
        /// gets no reply.
        /// </summary>
        private void ProcessSelectMaster(NetworkPlayer sender, int slotIndex, int masterSID, int masterLevel, int masterGrade)
        {
            if (slotList == null || slotIndex < 0 || slotIndex >= slotList.Count)
            {
                Debug.LogWarning("Invalid slot selection. slotIndex: " + slotIndex + ", sender: " + sender.guid);
                return;
            }

            SlotInfo checkSlot = slotList[slotIndex];
            if (checkSlot.owner != sender.guid)
            {
                Debug.LogWarning("Not owned slot selection. slotIndex: " + slotIndex + ", sender: " + sender.guid);
                return;
            }

            // Re-sending the master already in the slot skips the duplicate check, yet still
            // reaches the broadcast, which resends the current choice to every peer.
            if (checkSlot.masterSID != masterSID)
            {
                SlotInfo checkSlot2 = null; 
                // RAID forbids the same master in any slot of the room. ARENA forbids it only
                // among the owner's own slots, so two players may each pick master 5, but one
                // player cannot put it in two of their three slots.
                switch((GameModeType)stageInfo.modeType)
                {
                    case GameModeType.RAID:
                        checkSlot2 = slotList.Find(x => x.masterSID == masterSID);
                        break;
                    case GameModeType.ARENA:
                        checkSlot2 = slotList.Find(x => x.masterSID == masterSID && x.owner == checkSlot.owner);
                        break;
                }
                
                if (checkSlot2 != null)
                {
                    Debug.LogWarning("Select duplicated master. slotIndex: " + slotIndex + ", masterSID: " + masterSID + ", sender: " + sender.guid);
                    return;
                }

                checkSlot.masterSID = masterSID;
                checkSlot.masterLevel = masterLevel;
                checkSlot.masterGrade = masterGrade;
            }

            // broadcast select message
            networkView.RPC("OnSelectMaster", RPCMode.All, new object[]{sender.guid, slotIndex, masterSID, masterLevel, masterGrade});
        }

        /// <summary>
        /// Host entry point. It needs the Free state and no open connection, resolves the stage,
        /// resets the connection flags and opens a private server. It moves to Invite only when
        /// every step succeeds.
        /// </summary>
        public bool StartServer(int stageID, List<PlayerInfo> inviteList)
        {
            if (state != State.Free)
                return false;

            // An open connection is closed and the call fails, so the caller must call again after
            // the disconnect has finished.
            if (Network.peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("UnityEngin.Network is online. peerType : " + Network.peerType);
                Network.Disconnect();
                return false;
            }

            // find stage info
            stageInfo = Data.StageTable.Get(stageID);
            if (stageInfo == null)
            {
                Debug.LogError( "Failed find stage info. stageID : " + stageID);
                return false;
            }

            playerList = inviteList;
            // Only the host's own entry starts out connected; each guest entry becomes connected
            // in OnPlayerConnected.
            foreach (PlayerInfo playerInfo in playerList)
            {
                if (playerInfo.guid == LocalPlayerGUID)
                {
                    playerInfo.connected = true;
                    playerInfo.ready = false;
                }
                else
                {
                    playerInfo.connected = false;
                    playerInfo.ready = false;
                }
            }

            Singleton<GameManager>.Instance.Clear();

            int port;
            string serverPassword;
            // The port and password returned here are not used by this method.
            if (!Singleton<LanManager>.Instance.StartPrivateServer(out port, out serverPassword))
                return false;

            state = State.Invite;

            return true;
        }

        #endregion

        #region Client functions

        /// <summary>
        /// Client entry point. It uses the password stored on LanManager and goes to Invite once
        /// the connection attempt has started. The outcome arrives later through
        /// OnConnectedToServer or OnFailedToConnect.
        /// </summary>
        public bool Connect(string serverIP, int port)
        {
            if (state != State.Free)
                return false;

            if (Network.peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("UnityEngin.Network is online. peerType : " + Network.peerType);
                Network.Disconnect();
                return false;
            }

            Singleton<GameManager>.Instance.Clear();

            if (!Singleton<LanManager>.Instance.ConnectToPrivateServer(serverIP, port, Singleton<LanManager>.Instance.serverPassword))
                return false;
            
            state = State.Invite;
            
            return true;
        }

        #endregion

        /// <summary>
        /// Returning early when already Free means repeated calls, such as from GameOver and then
        /// OnDisconnectedFromServer, cancel the connection only once.
        /// </summary>
        public void Shutdown()
        {
            if (state == State.Free)
                return;

            state = State.Free;

            Singleton<LanManager>.Instance.CancelCurrentConnection();
        }

        private void OnGameFinished(Game.Event.GameFinished evt)
        {
            state = State.Finished;
        }

        private void OnGameOver(Game.Event.GameOver evt)
        {
            Shutdown();
        }

		public bool IsServer()
		{
			return Network.isServer;
		}

		/// <summary>
		/// Host-only. It drops invitees who never connected, then sends the final list to every
		/// peer, the host included.
		/// </summary>
		public bool StartMasterSelect()
		{
			if (state != State.Invite)
				return false;

			if (!IsServer())
			{
				Debug.LogError("StartMasterSelection() allowed only server");
				return false;
			}

			// Remove not connected player info.
			playerList.RemoveAll(x => x.connected == false);

			// RPCMode.All also runs OnStartMasterSelect on the host, which keeps its own list and
			// skips the deserialization step.
			networkView.RPC("OnStartMasterSelect", RPCMode.All, JsonConvert.SerializeObject(playerList) );

			return true;
		}

        /// <summary>
        /// Builds the visit-account JSON from the master SIDs in the local slots, so masters should
        /// be chosen before this is called. The RPC goes to All, so the local peer records its own
        /// ready flag through the same OnPlayerReady path.
        /// </summary>
        public bool SetPlayerReady(bool ready)
        {
            if (state != State.Ready)
                return false;

            var accountInfoJson = DataManager.Instance.GenerateVisitAccount(GetLocalMasterList());

            networkView.RPC("OnPlayerReady", RPCMode.All, LocalPlayerGUID, ready, accountInfoJson.ToString());

            return true;
        }

        /// <summary>
        /// The host checks its own choice directly, while a client asks the host. Slots change only
        /// when the host's OnSelectMaster broadcast arrives, not when this returns true.
        /// </summary>
        public bool SelectMaster(int slotIndex, int masterSID, int masterLevel, int masterGrade)
        {
            if (state != State.Ready)
                return false;

            if( IsServer())
            {
                ProcessSelectMaster(Network.player, slotIndex, masterSID, masterLevel, masterGrade);
            }
            else
            {
                networkView.RPC("RequestSelectMaster", RPCMode.Server, slotIndex, masterSID, masterLevel, masterGrade);
            }

            return true;
        }

        /// <summary>
        /// Ready only when every connected player is ready and no slot still holds 0. For example,
        /// two ready players with one ARENA slot still at 0 give false.
        /// </summary>
        public bool IsAllReady()
        {
            int cnt1 = playerList.Count(x => x.ready == false && x.connected == true);
            int cnt2 = slotList.Count(x => x.masterSID == 0);
            return cnt1==0 && cnt2==0;
        }

        /// <summary>
        /// Counts every entry, whatever its connected flag.
        /// </summary>
        public bool IsAllLoaded()
		{
            int cnt1 = playerList.Count(x => x.loaded==false);
            return cnt1 == 0;
		}

        public bool IsAllSpawned()
        {
            int cnt1 = playerList.Count(x => x.spawned==false);
            return cnt1 == 0;
        }

        /// <summary>
        /// True when exactly one entry is still marked connected; on the host that count includes
        /// its own entry, which StartServer set.
        /// </summary>
        public bool IsAllDisconnected()
        {
            int cnt = playerList.Count(x => x.connected == true);
            return cnt == 1;
        }

		/// <summary>
		/// Host-only, and it needs IsAllReady. The RPC switches every peer, the host included, into
		/// Play.
		/// </summary>
		public bool StartGame()
		{
			if (state != State.Ready)
				return false;

            if (!IsServer())
            {
                Debug.LogError("StartGame() allowed only server");
                return false;
            }

            if (!IsAllReady())
            {
                Debug.LogError("Not all ready");
                return false;
            }

			networkView.RPC("OnStartGame", RPCMode.All);

			return true;
		}

        /// <summary>
        /// Offline, the event is raised at once. Online, each peer marks this GUID as loaded, and
        /// the event is raised only when every entry has loaded.
        /// </summary>
        public void SendUIWasLoaded()
        {
            if (IsOnline)
            {
                networkView.RPC("OnUIWasLoaded", RPCMode.All, LocalPlayerGUID);
            }
            else
            {
                EventManager.Send(new Coma.Game.Event.UIWasLoaded());
            }
        }

        /// <summary>
        /// Same pattern as SendUIWasLoaded, but for spawning; AllSpawned is raised once every entry
        /// has spawned.
        /// </summary>
        public void SendSpawned()
        {
            if (IsOnline)
            {
                networkView.RPC("OnSpawned", RPCMode.All, LocalPlayerGUID);
            }
            else
            {
                EventManager.Send(new Coma.Game.Event.AllSpawned());
            }
        }

        #region Events

        /// <summary>
        /// Unity callback on the host. A buffered RPC is also delivered to clients that connect
        /// later, so every guest learns the stage on arrival.
        /// </summary>
        void OnServerInitialized()
		{
			networkView.RPC("SetStageInfo", RPCMode.OthersBuffered, stageInfo.ID);
		}

		/// <summary>
		/// Host callback. It drops the connection when the room is not inviting or the GUID was not
		/// invited.
		/// </summary>
		void OnPlayerConnected(NetworkPlayer player)
		{
			if( state != State.Invite)
			{
				Network.CloseConnection(player, true);
				return;
			}

            Tuple<PlayerInfo, int> playerInfoIndex = FindPlayerInfo(player.guid);
            if (playerInfoIndex == null)
			{
                Network.CloseConnection(player, true);
				return;
			}

            playerInfoIndex.Item1.connected = true;

			EventManager.Send(new Event.RoomPlayerConnected() {guid = player.guid});
		}

		/// <summary>
		/// Host callback. The entry is marked disconnected first, and the reaction then depends on
		/// the room state.
		/// </summary>
		void OnPlayerDisconnected(NetworkPlayer player)
		{
            Tuple<PlayerInfo, int> playerInfoIndex = FindPlayerInfo(player.guid);
            if (playerInfoIndex == null)
			{
				Debug.LogError( "Unknown player : " + player.guid + ", " + player.ipAddress);
				return;
			}

            playerInfoIndex.Item1.connected = false;

            switch(state)
            {
                case State.Free:
                    break;
                case State.Invite:
                    EventManager.Send(new Event.RoomPlayerDisconnected() { guid = player.guid });                    
                    break;
                case State.Ready:
                    EventManager.Send(new Event.RoomPlayerDisconnected() { guid = player.guid });                    
                    // During selection, every peer resets the slots of the player who left.
                    networkView.RPC("OnPlayerExit", RPCMode.All, player.guid);
                    break;
                case State.Play:
                    // In play, a game over is declared only when the host is the last entry still
                    // connected.
                    if (IsAllDisconnected())
                    {
                        // show disconnected message
                        SceneBase.ShowMessage(Localization.Get("UI.Wifi.Disconnected"), MessageBox.Type.OK,
                            answer => SceneBase.currentScene.ChangeScene("Lobby", null));

                        // game over
                        EventManager.Send(new Game.Event.GameOver(Data.UIStageResult.Lose));
                    }
                    break;
                case State.Finished:
                    break;
            }
		}

		void OnConnectedToServer()
		{
			EventManager.Send(new Event.RoomConnectedToServer() );
		}

		void OnFailedToConnect(NetworkConnectionError error)
		{
			EventManager.Send(new Event.RoomFailedToConnect() );
		}
		
		/// <summary>
		/// Client callback; the host returns at once. In every state the client then drops back to
		/// Free through Shutdown.
		/// </summary>
		void OnDisconnectedFromServer(NetworkDisconnection info)
		{
			if (IsServer())
				return;

			switch (state)
			{
				case State.Free:
				    break;
				
				case State.Invite:
				case State.Ready:
					EventManager.Send(new Event.RoomDisconnectedFromServer());
					break;

				case State.Play:
                    // show disconnected message
                    SceneBase.ShowMessage(Localization.Get("UI.Wifi.Disconnected"), MessageBox.Type.OK, 
                        answer => SceneBase.currentScene.ChangeScene("Lobby", null));

                    // game over
                    EventManager.Send(new Game.Event.GameOver(Data.UIStageResult.Lose));
					break;

				case State.Finished:
					break;
			}

			Shutdown();
		}

		
		#endregion

		#region RPC functions
		
		/// <summary>
		/// Runs on clients from the host's buffered RPC. If the lookup fails, stageInfo stays null
		/// and OnStartMasterSelect later refuses to proceed.
		/// </summary>
		[RPC]
		void SetStageInfo(int stageID)
		{
            stageInfo = Data.StageTable.Get(stageID);
			if (stageInfo == null)
			{
                Debug.LogError("Failed find stage info. stageID : " + stageID);
				return;
			}
		}
		
        /// <summary>
        /// Runs on every peer. Clients adopt the host's player list, then every peer builds slots
        /// from it and switches to the ready scene for the mode.
        /// </summary>
        [RPC]
		void OnStartMasterSelect(string json)
		{
			if (stageInfo == null)
			{
				Debug.LogError( "stageInfo is null");
				return;
			}

			if (!IsServer())
			{
				playerList = JsonConvert.DeserializeObject<List<PlayerInfo>>(json);
			}
			
			state = State.Ready;

            // This must follow the list replacement so the slot count and owners match the host.
            InitSlotList();

            EventManager.Send(new Event.StartMasterSelect());

            switch ((GameModeType)stageInfo.modeType)
            {
                case GameModeType.RAID:
                    SceneBase.currentScene.ChangeScene("RaidReady", new SceneParam()
                    {
                        { "StageID", stageInfo.ID },
                        { "PrevScene", "SelectExtraStage" },
                        { "PrevSceneParam", new SceneParam(){{"Mode", stageInfo.modeType}}},
                    });
                    break;
                case GameModeType.ARENA:
                    SceneBase.currentScene.ChangeScene("ArenaReady", new SceneParam()
                    {
                        { "StageID", stageInfo.ID },
                        { "PrevScene", "SelectExtraStage" },
                        { "PrevSceneParam", new SceneParam(){{"Mode", stageInfo.modeType}}},
                    });                    
                    break;
                default:
                    Debug.LogError("Invalid GameModeType. StageID: " + stageInfo.ID + ", ModeType2: " + (GameModeType)stageInfo.modeType);
                    break;
            }
		}

        /// <summary>
        /// Unity fills msgInfo with the real sender, so the ownership check uses the connection
        /// identity and not a value the client sent.
        /// </summary>
        [RPC]
        void RequestSelectMaster(int slotIndex, int masterSID, int masterLevel, int masterGrade, NetworkMessageInfo msgInfo)
        {
            if (!IsServer())
                return;

            ProcessSelectMaster(msgInfo.sender, slotIndex, masterSID, masterLevel, masterGrade);
        }

        /// <summary>
        /// Runs on every peer. The host already wrote the slot in ProcessSelectMaster, so only
        /// clients copy the values; every peer then raises the change event.
        /// </summary>
        [RPC]
        void OnSelectMaster(string playerGUID, int slotIndex, int masterSID, int masterLevel, int masterGrade)
        {
            if (slotList == null || slotIndex < 0 || slotIndex >= slotList.Count)
            {
                Debug.LogWarning("Invalid slot selection. slotIndex: " + slotIndex + ", player: " + playerGUID);
                return;
            }

            SlotInfo checkSlot = slotList[slotIndex];
            if (!IsServer())
            {
                checkSlot.masterSID = masterSID;
                checkSlot.masterLevel = masterLevel;
                checkSlot.masterGrade = masterGrade;
            }

            EventManager.Send(new Event.RoomChangeMaster(){ slotIndex = slotIndex, slotInfo = checkSlot});
        }

        [RPC]
        void OnPlayerExit(string playerGUID)
        {
            // 이탈한 플레이어의 선택정보를 초기화 하고 갱신정보를 날린다.
            for (int i = 0; i < slotList.Count; ++i)
            {
                // The GUID is compared against each slot's owner, so for ARENA all three slots of
                // the player who left are reset.
                SlotInfo checkSlot = slotList[i];
                if (checkSlot.owner == playerGUID)
                {
                    checkSlot.masterSID = -1; // 접속종료
                    EventManager.Send(new Event.RoomChangeMaster() { slotIndex = i, slotInfo = checkSlot });
                }
            }

            EventManager.Send(new Event.RoomPlayerExit() { playerGUID = playerGUID });
        }

        /// <summary>
        /// Records the ready flag, registers the player's visit account at the player's list index,
        /// and hands each slot this player owns to GameManager, keyed by slot index.
        /// </summary>
        [RPC]
        void OnPlayerReady(string playerGUID, bool ready, string visitAccountJson)
        {
            var playerInfo = FindPlayerInfo(playerGUID);
            if (playerInfo == null)
            {
                Debug.LogError( "Unknown player : " + playerGUID);
                return;
            }

            playerInfo.Item1.ready = ready;

            // Set visit account info
            var visitAccount = new DC_VISIT_ACCOUNT(JObject.Parse(visitAccountJson));
            Singleton<GameManager>.Instance.SetAccount(playerInfo.Item2, visitAccount);

            for(int i=0; i < slotList.Count; ++i )
            {
                SlotInfo slotInfo = slotList[i];
                if(slotInfo.owner == playerGUID)
                {
                    // The master is looked up in the visit account by the SID chosen for this
                    // slot.
                    var master = visitAccount.masters.Find(x => x.sid == slotInfo.masterSID);
                    Singleton<GameManager>.Instance.SetMaster( i, master, visitAccount.items, visitAccount.auid);
                }
            }

            EventManager.Send(new Event.RoomPlayerReady() { playerGUID = playerGUID, ready = ready});
        }

		/// <summary>
		/// Runs on every peer. It enters Play and starts the game with this peer's own masters.
		/// </summary>
		[RPC]
		void OnStartGame()
		{
			state = State.Play;

            // The host always plays as player 0 and a client as player 1.
            int playerID = (IsServer()) ? 0 : 1;

            var masterList = GetLocalMasterList();
            switch ((GameModeType)stageInfo.modeType)
            {
                case GameModeType.RAID:
                    // RAID uses only the first local slot.
                    Singleton<GameManager>.Instance.StartGame(GameModeType.RAID, GameModeSubType.WIFI, false, null, null, stageInfo.ID, playerID,masterList[0]);
                    break;
                case GameModeType.ARENA:
                    // LAN에서는 2명 미만인 경우가 없으니까 굳이 체크 안해도 됨.
                    while(masterList.Count<3)
                        masterList.Add(0);

                    // The opponent's "uid" value from GameManager is cast to long and passed as
                    // the account ID.
                    long account_ID = (long)Singleton<GameManager>.Instance.GetOpponent()["uid"];
                    Singleton<GameManager>.Instance.StartGame(GameModeType.ARENA, GameModeSubType.WIFI, false, null, null, account_ID, stageInfo.ID, playerID, masterList[0], masterList[1], masterList[2]);
                    break;
            }
		}

		/// <summary>
		/// Marks the sender as loaded, and raises UIWasLoaded only once the whole list is loaded.
		/// </summary>
		[RPC]
		void OnUIWasLoaded(string playerGUID)
		{
            var playerInfo = FindPlayerInfo(playerGUID);
            if (playerInfo == null)
			{
				Debug.LogError( "Unknown player : " + playerGUID);
				return;
			}

            playerInfo.Item1.loaded = true;

            if (IsAllLoaded())
            {
                EventManager.Send(new Coma.Game.Event.UIWasLoaded());
            }
		}

        /// <summary>
        /// Marks the sender as spawned, and raises AllSpawned only once the whole list has spawned.
        /// </summary>
        [RPC]
        void OnSpawned(string playerGUID)
        {
            var playerInfo = FindPlayerInfo(playerGUID);
            if (playerInfo == null)
            {
                Debug.LogError( "Unknown player : " + playerGUID);
                return;
            }

            playerInfo.Item1.spawned = true;

            if (IsAllSpawned())
            {
                EventManager.Send(new Coma.Game.Event.AllSpawned());
            }
        }

		#endregion
    }
}
