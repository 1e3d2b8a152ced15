/*
 * Runs the arena lobby scene, where slots 0–2 show the local side's masters and slots 3–5 show the
 * opponent's. Awake builds the master picker popup. Start clears the six slots, reads the previous
 * scene, stage ID and opponent from the scene parameters, then uses the stage's game mode sub type
 * to pick a mode object and gives it this scene as uiRoot. The mode object then drives the screen
 * through the public helpers here: player rows, ready markers, start button, slots and a delayed
 * call. Normal and ranking modes start by themselves after three seconds, friend mode waits for
 * the start button, and Wi-Fi mode follows room events until the host sees every player ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.Data.Server;
using Coma.Utility;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame {
    using Action = System.Action;
    /// <summary>
    /// 아레나 게임 로비
    /// </summary>
    public class ArenaReady : SceneBase
    {
        /// <summary>
        /// 슬롯 수
        /// </summary>
        public const int SLOT_COUNT = 6;

        /// <summary>
        /// 랭킹전 정보 : 플레이어 1
        /// </summary>
        [Tooltip("랭킹전 정보 : 플레이어 1")]
        public RankingInfo __UI_RankingInfo1;
        
        /// <summary>
        /// 랭킹전 정보 : 플레이어 2
        /// </summary>
        [Tooltip("랭킹전 정보 : 플레이어 2")]
        public RankingInfo __UI_RankingInfo2;
        
        /// <summary>
        /// 뒤로가기 버튼
        /// </summary>
        [Tooltip("뒤로가기 버튼")]
        public UIButton __UI_Button_Back;
        
        /// <summary>
        /// 선택 가능한 마스터 목록 프리팹
        /// </summary>
        public GameObject selectMastersPrefab;

        /// <summary>
        /// 시작 버튼
        /// </summary>
        public UIButton startButton;

        /// <summary>
        /// 선택된 마스터 목록
        /// </summary>
        [NonSerialized] public SelectMasterPopup selectMasterPopup;

        /// <summary>
        /// 슬롯 컨트롤
        /// </summary>
        [NonSerialized] public ArenaReadySlot[] slots = new ArenaReadySlot[SLOT_COUNT];
        /**
         * 스테이지 ID
         */
        [NonSerialized] public int stageID;
        /**
         * 상대방 정보
         */
        [NonSerialized] public JObject opponentOld;
        /// <summary>
        /// Built in Start from the "Opponent" JObject parameter and left null when that key is
        /// absent; the common mode setup then leaves slots 3–5 empty.
        /// </summary>
        [NonSerialized] public DC_VISIT_ACCOUNT opponent;

        /// <summary>
        /// Set in Start before its own Start runs; while it is null, getSceneType reports Other.
        /// </summary>
        private ArenaReadyImpl impl;
        /// <summary>
        /// Holds the one callback waiting for _CallLater, so a newer CallLater replaces an older
        /// one that has not fired yet.
        /// </summary>
        private Action action;

        /**
         * 초기화
         */
        protected override void Awake()
        {
            base.Awake();
            
            // Created once as a child of this scene and closed at once, so it stays hidden until a
            // slot's change button opens it; every mode reuses this single instance.
            selectMasterPopup = NGUITools.AddChild(this.gameObject, selectMastersPrefab).GetComponent<SelectMasterPopup>();
            this.selectMasterPopup.Close();
        }

        /**
         * 시작
         */
        protected override void Start()
        {
            base.Start();
            
            // Slots are found by the child names "Slots/0" to "Slots/5" and cleared to master ID 0
            // before the mode object fills them, because impl.Start reads uiRoot.slots.
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                var trans = transform.FindChild("Slots/" + i);
                slots[i] = trans.GetComponent<ArenaReadySlot>();
                slots[i].Clear();
            }

            // Both ready markers and both ranking panels start hidden or reset; only the modes
            // that use them turn them on again.
            SetPlayerReady(0, false);
            SetPlayerReady(1, false);
            __UI_RankingInfo1.reset ();
            __UI_RankingInfo2.reset ();

            // "Lobby" is used when no "PrevScene" is given, and "PrevSceneParam" is read only when
            // "PrevScene" exists.
            string prevScene = "Lobby";
            SceneParam recvParam = null;

            if (param.Contains("PrevScene"))
            {
                prevScene = param.Get<string>("PrevScene");
                if (param.Contains("PrevSceneParam"))
                {
                    recvParam = param.Get<SceneParam>("PrevSceneParam");
                }
            }

			// Tells EventManager listeners that this scene is now current, along with the previous
			// scene and its parameter as worked out above.
			EventManager.Send (new Event.SetCurrentScene (this, prevScene, recvParam));
            // Without a "StageID" parameter, stageID stays 0 and that value is used for the stage
            // lookup below.
            if (param.Contains("StageID")) {
                this.stageID = param.Get<int>("StageID");
            }
            if (param.Contains("Opponent")) {
                this.opponent = new DC_VISIT_ACCOUNT(param.Get<JObject>("Opponent"));
            }

            // The stage's gameModeSubType, cast to the enum, picks the mode object; uiRoot must be
            // set before impl.Start because every mode calls back into this scene.
            var extraStage = ExtraGameModeStage.Get(this.stageID);
            this.impl = ArenaReadyImpl.Create((CommonDataClass.GameModeSubType)extraStage.gameModeSubType);
            this.impl.uiRoot = this;
            this.impl.Start();

            // Normal and ranking modes return false here; the base class, which friend and Wi-Fi
            // inherit, returns true.
            this.__UI_Button_Back.gameObject.SetActive(this.impl.backButtonVisible());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Gives the mode object a chance to clean up; Wi-Fi mode uses it to remove its event
            // handlers, and the base version does nothing.
            this.impl.OnDestroy();
        }

        /// <summary>
        /// Returns OutGame only when a mode object exists and shows the back button. For example,
        /// ranking mode gives Other and friend mode gives OutGame.
        /// </summary>
        public override SceneBase.SceneType getSceneType()
        {
            bool backVisible = false;
            if (this.impl != null) {
                backVisible = this.impl.backButtonVisible();
            }
            if (backVisible) {
                return SceneBase.SceneType.OutGame;
            }
            return SceneBase.SceneType.Other;
        }

        /**
         * 시작 버튼 클릭 이벤트를 설정한다.
         */
        public void SetStartButtonCallback(EventDelegate.Callback callback)
        {
            // NGUI's EventDelegate.Set replaces any handlers already on the button instead of
            // adding another one.
            EventDelegate.Set(this.startButton.onClick, callback);
        }

        /**
         * 시작 버튼이 활성화 되어 있는지 설정한다.
         */
        public void SetStartButtonEnable(bool enable)
        {
            this.startButton.isEnabled = enable;
        }

        public void SetStartButtonVisible(bool visible)
        {
            this.startButton.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Indexes above 1 are ignored because the layout has only "bottom/player0" and
        /// "bottom/player1"; the level is shown with the "LV." prefix.
        /// </summary>
        public void SetPlayerInfo(int index, string name, int level)
        {
            if (index > 1) {
                return;
            }
            var trans = this.transform.FindChild("bottom/player" + index);
            trans.SetChildLabelText("name", name);
            trans.SetChildLabelText("lv", "LV." + level);
        }

        /// <summary>
        /// Turning a marker on replays its tweeners, so the ready animation starts over each time.
        /// </summary>
        public void SetPlayerReady(int index, bool ready)
        {
            var trans = this.transform.FindChild("bottom/player" + index + "/ready");
            if (ready) {
                trans.gameObject.SetActive(true);
                trans.ReplayTweeners ();
            } else {
                trans.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// True only when both sides have a slot with a non-zero master ID (0 is what Clear sets).
        /// For example, filled slots 1 and 4 give true, while slots 0–2 filled and 3–5 empty give
        /// false.
        /// </summary>
        public bool CheckLeastOneMasterSelect()
        {
            bool left = false;
            bool right = false;
            for (int i = 0; i < 3; i++)
            {
                if (slots[i].MasterSID != 0)
                {
                    left = true;
                    break;
                }
            }
            
            for (int i = 3; i < 6; i++)
            {
                if (slots[i].MasterSID != 0)
                {
                    right = true;
                    break;
                }
            }
            
            return left && right;
        }

        /// <summary>
        /// A null action is ignored. The call goes through MonoBehaviour.Invoke by method name, so
        /// the string must match _CallLater. Example: CallLater(A, 3) then CallLater(B, 1) runs B
        /// at 1 s; the 3 s timer then finds action cleared and does nothing.
        /// </summary>
        public void CallLater(Action action, float time)
        {
            if (action != null) {
                this.action = action;
                base.Invoke ("_CallLater", time);
            }
        }

        /// <summary>
        /// Clears the action after running it, so a leftover timer from an earlier CallLater cannot
        /// run it twice.
        /// </summary>
        private void _CallLater(){
            if (action != null) {
                action ();
                action = null;
            }
        }
    }

    // 모드별 기능 구현
    public class ArenaReadyImpl
    {
        /// <summary>
        /// Assigned by ArenaReady.Start before Start is called on this object.
        /// </summary>
        public ArenaReady uiRoot;
        
        public virtual void Start()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual bool backButtonVisible()
        {
            return true;
        }

        /// <summary>
        /// Maps the NORMAL, WIFI, FRIEND and RANKING sub types to their classes; any other value
        /// logs an error and returns null.
        /// </summary>
        public static ArenaReadyImpl Create(CommonDataClass.GameModeSubType subType)
        {
            switch (subType)
            {
                case CommonDataClass.GameModeSubType.NORMAL: return new ArenaReadyNormal();
                case CommonDataClass.GameModeSubType.WIFI: return new ArenaReadyWifi();
                case CommonDataClass.GameModeSubType.FRIEND: return new ArenaReadyFriend();
                case CommonDataClass.GameModeSubType.RANKING: return new ArenaReadyRank();
            }
            Debug.LogError("Not implemented.");
            return null;
        }
    }
    
    // 로컬
    public class ArenaReadyCommon : ArenaReadyImpl
    {
        // 선택된 마스터들
        protected List<int> selectedMasters;

        /// <summary>
        /// Only friend mode overrides this to true, so only there can the player swap masters in
        /// slots 0–2.
        /// </summary>
        protected virtual bool VisibleChangeButton => false;

        /// <summary>
        /// Does nothing in the base class; each mode that can start a game overrides it.
        /// </summary>
        protected virtual void OnClickStart()
        {
        }
        
        public override void Start()
        {
            // Copies the saved slot list into a new list so picks made here do not change
            // DataManager's list. The loop below reads entries 0–2, so the list needs at least
            // three.
            selectedMasters = new List<int>(Singleton<DataManager>.Instance.GetSlots());
            
            var accountInfo = Singleton<DataManager>.Instance.accountInfo;
            uiRoot.SetPlayerInfo(0, accountInfo.n_name, accountInfo.lv);
            
            for (int i = 0; i < 3; i++)
            {
                var slot = uiRoot.slots[i];
                // A C# for loop shares one variable across all passes, so this copy gives each
                // lambda its own slot number.
                var index = i;
                slot.SetChangeButtonOnClickCallback(() => OnClickChangeMaster(index));
                slot.SetChangeButtonVisible(VisibleChangeButton);
                // Reuses the selection path, so the slot display and the start button state are
                // set the same way as after a pick in the popup.
                OnSelectMaster(i, selectedMasters[i]);
            }
            
            uiRoot.SetStartButtonCallback(() => OnClickStart());
            // This stays false until the opponent's side is filled, because slots 3–5 were
            // cleared; RefreshOponent checks again.
            uiRoot.SetStartButtonEnable(uiRoot.CheckLeastOneMasterSelect());
            
            if (uiRoot.opponent != null)
            {
                RefreshOponent();
            }
        }

        private void OnClickChangeMaster(int index)
        {
            // The popup gets the current selection list and this slot's current master ID; the
            // pick is written back to the same slot index.
            uiRoot.selectMasterPopup.Open (SelectMasterPopup.MasterSelectType.Default, selectedMasters, (data) => {
                OnSelectMaster(index, data.dcChar.sid);
            }, selectedMasters [index]);
        }

        private void OnSelectMaster(int index, int sid)
        {
            // The ID is stored even when FindMaster returns null; in that case the slot display is
            // left as it was.
            selectedMasters[index] = sid;
            
            var dcChar = Singleton<DataManager>.Instance.FindMaster(selectedMasters[index]);
            if (dcChar != null)
            {
                uiRoot.slots[index].SetMaster(dcChar.sid, dcChar.c_skin, dcChar.lv, dcChar.star_grade);
            }
            
            uiRoot.SetStartButtonEnable(uiRoot.CheckLeastOneMasterSelect());
        }

        /// <summary>
        /// Reads the name and level from the opponent's JSON account info and puts the opponent's
        /// masters into slots 3, 4 and 5. For example, with four masters the fourth one gives 3 + 3
        /// = 6, which reaches SLOT_COUNT and stops the loop.
        /// </summary>
        private void RefreshOponent()
        {
            if(uiRoot.opponent == null)
            {
                return;
            }
            
            var accountInfo = uiRoot.opponent.accountInfo;
            
            uiRoot.SetPlayerInfo(1, (string)accountInfo["n_name"], (int)accountInfo["lv"]);
            
            var masters = uiRoot.opponent.masters;
            for (int i = 0; i < masters.Count; i++)
            {
                if (i + 3 >= ArenaReady.SLOT_COUNT)
                {
                    break;
                }
                var dcChar = masters[i];
                uiRoot.slots[i + 3].SetMaster(dcChar.sid, dcChar.c_skin, dcChar.lv, dcChar.star_grade);
            }
            
            uiRoot.SetStartButtonEnable(uiRoot.CheckLeastOneMasterSelect());
        }
     }
    
    // 아레나 - 일반
    public class ArenaReadyNormal : ArenaReadyCommon
    {
        /// <summary>
        /// This mode starts on its own, so the back button is hidden and the scene type is Other.
        /// </summary>
        public override bool backButtonVisible()
        {
            return false;
        }
        
        public override void Start()
        {
            base.Start();

            // The start button is hidden and OnClickStart runs after 3 seconds through CallLater.
            uiRoot.SetStartButtonVisible(false);
            uiRoot.CallLater (() => {
                OnClickStart ();
            },3.0f);
        }

        protected override void OnClickStart()
        {
            // GameManager is cleared before the local masters and the opponent JSON are set. The
            // callback passed to StartGame changes the scene to "ArenaNormal", and the argument
            // array is opponent auid, stage ID and the three chosen master IDs.
            Singleton<GameManager>.Instance.Clear();
            Singleton<GameManager>.Instance.SetDefaultData(selectedMasters);
            Singleton<GameManager>.Instance.SetOpponent(uiRoot.opponent.jo);
            Singleton<GameManager>.Instance.StartGame(CommonDataClass.GameModeType.ARENA, CommonDataClass.GameModeSubType.NORMAL, false, null,
                                           ()=> uiRoot.ChangeScene("ArenaNormal"),
                                           new object[] { uiRoot.opponent.auid, uiRoot.stageID, selectedMasters[0], selectedMasters[1], selectedMasters[2]  });
        }
    }
    
    // 아레나 - 친구
    public class ArenaReadyFriend : ArenaReadyCommon
    {
        /// <summary>
        /// Shows the change buttons on slots 0–2, so the player can reselect before pressing start.
        /// </summary>
        protected override bool VisibleChangeButton => true;
        
        protected override void OnClickStart()
        {
            Singleton<GameManager>.Instance.Clear ();
            // Unlike the other modes, this one sets GameManager.stage_id directly, passes null
            // where the others pass a scene change callback, and leaves the opponent auid out of
            // the argument array.
            Singleton<GameManager>.Instance.stage_id = uiRoot.stageID;
            Singleton<GameManager>.Instance.SetDefaultData(selectedMasters);
            Singleton<GameManager>.Instance.SetOpponent(uiRoot.opponent.jo);

            Singleton<GameManager>.Instance.StartGame(CommonDataClass.GameModeType.ARENA, CommonDataClass.GameModeSubType.FRIEND, false, null, null,
                                           new object[] { uiRoot.stageID, selectedMasters[0], selectedMasters[1], selectedMasters[2]  });
        }
    }
    
    // 아레나 - 랭킹
    public class ArenaReadyRank : ArenaReadyCommon
    {
        public override bool backButtonVisible()
        {
            return false;
        }
        
        public override void Start()
        {
            base.Start();
            // The local player's panel is always filled; the opponent's panel is filled only when
            // an opponent was given.
            uiRoot.__UI_RankingInfo1.setArenaRankData (Singleton<DataManager>.Instance.rankingWarInfo);
            if(uiRoot.opponent != null)
            {
                uiRoot.__UI_RankingInfo2.setArenaRankData (uiRoot.opponent.rankingWarInfo);
            }

            uiRoot.SetStartButtonVisible(false);
            // As in normal mode, the start button is hidden and the game starts 3 seconds later.
            uiRoot.CallLater (() => {
                OnClickStart ();
            },3.0f);
        }

        protected override void OnClickStart()
        {
            Singleton<GameManager>.Instance.Clear();
            Singleton<GameManager>.Instance.SetDefaultData(selectedMasters);
            Singleton<GameManager>.Instance.SetOpponent(uiRoot.opponent.jo);
            // The argument array puts the opponent auid, the local rank and the opponent's rank
            // before the stage ID and the three master IDs.
            Singleton<GameManager>.Instance.StartGame(CommonDataClass.GameModeType.ARENA, CommonDataClass.GameModeSubType.RANKING, false, null,
                ()=> uiRoot.ChangeScene("ArenaRank"), 
                new object[] { uiRoot.opponent.auid, Singleton<DataManager>.Instance.rankingWarInfo.rank, uiRoot.opponent.rankingWarInfo.rank, uiRoot.stageID, selectedMasters[0], selectedMasters[1], selectedMasters[2]  });
                
        }
     }
    
    // 아레나 - 와이파이
    public class ArenaReadyWifi : ArenaReadyImpl
    {
        // 선택된 마스터들
        public List<int> selectedMasters;
        
        public override void Start()
        {
            // Holds one entry per slot, starting at 0; only slots owned by the local player are
            // updated, in OnRoomChangeMaster.
            selectedMasters = new List<int>() { 0, 0, 0, 0, 0, 0 };

            // init player info
            var playerList = Singleton<RoomManager>.Instance.playerList;
            // Rows come from RoomManager's player list in order; SetPlayerInfo skips rows above
            // index 1.
            for (int i = 0; i < playerList.Count; i++)
            {
                var playerInfo = playerList[i];
                uiRoot.SetPlayerInfo(i, playerInfo.accountName, playerInfo.accountLevel);
                uiRoot.SetPlayerReady(i, playerInfo.ready);
            }

            // init masters
            var slotList = Singleton<RoomManager>.Instance.slotList;
            // Every room slot gets a change callback, but its button is shown only on slots the
            // local player owns; the others stay hidden because Clear hid them.
            for (int i = 0; i < slotList.Count; i++)
            {
                var slot = uiRoot.slots[i];
                var index = i;
                slot.SetChangeButtonOnClickCallback(() => OnClickChangeMaster(index));
                if (slotList[i].owner == Singleton<RoomManager>.Instance.LocalPlayerGUID)
                {
                    slot.SetChangeButtonVisible(true);
                }
            }

            uiRoot.SetStartButtonCallback(() => OnClickStart());
            uiRoot.SetStartButtonEnable(CheckAllSelected());
            
            // These handlers are removed in OnDestroy, when every player has disconnected, or when
            // going back through the top bar.
            EventManager.Add<Event.RoomChangeMaster>(OnRoomChangeMaster);
            EventManager.Add<Event.RoomPlayerReady>(OnRoomPlayerReady);
            EventManager.Add<Event.RoomDisconnectedFromServer>(OnRoomDisconnectedFromServer);
            EventManager.Add<Event.RoomPlayerExit>(OnRoomPlayerExit);

            EventManager.Add<Event.BeforeSceneChangeByTopBar>(OnTopBarBack);
        }

        public override void OnDestroy()
        {
            EventManager.Remove(this);
        }

        /// <summary>
        /// True when every slot owned by the local player has a non-zero master ID; other players'
        /// slots do not count. For example, owned slots holding 5, 0, 7 give false, and owning no
        /// slots gives true.
        /// </summary>
        private bool CheckAllSelected()
        {
            var slotList = Singleton<RoomManager>.Instance.slotList;
            for (int i = 0; i < slotList.Count; i++)
            {
                var slot = slotList[i];
                if (Singleton<RoomManager>.Instance.LocalPlayerGUID == slot.owner)
                {
                    if (slot.masterSID == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        private void OnClickChangeMaster(int index)
        {
            // The local ready state is cleared before the popup opens. The pick is sent to
            // RoomManager, and selectedMasters changes only when the RoomChangeMaster event comes
            // back.
            Singleton<RoomManager>.Instance.SetPlayerReady (false);
            uiRoot.selectMasterPopup.Open (SelectMasterPopup.MasterSelectType.Default, selectedMasters, (data) => {
                Singleton<RoomManager>.Instance.SelectMaster(index, data.dcChar.sid, data.dcChar.lv, data.dcChar.star_grade);
            }, selectedMasters [index]);
        }
        
        private void OnClickStart()
        {
            // The start button only marks this player as ready; the game itself is started in
            // OnRoomPlayerReady by the host.
            Singleton<RoomManager>.Instance.SetPlayerReady(true);
        }

        private void OnRoomChangeMaster(Event.RoomChangeMaster e)
        {
            // Only the local player's slots update selectedMasters and the start button; every
            // slot's display is updated, always with costume 0.
            if (Singleton<RoomManager>.Instance.LocalPlayerGUID == e.slotInfo.owner)
            {
                selectedMasters[e.slotIndex] = e.slotInfo.masterSID;
                uiRoot.SetStartButtonEnable(CheckAllSelected());
            }
            uiRoot.slots[e.slotIndex].SetMaster(e.slotInfo.masterSID, 0, e.slotInfo.masterLevel, e.slotInfo.masterGrade);
        }

        /// <summary>
        /// Finds the player's row by GUID to show the ready marker; on the host, the game starts
        /// once RoomManager reports that all players are ready.
        /// </summary>
        private void OnRoomPlayerReady(Event.RoomPlayerReady e)
        {
            var playerList = Singleton<RoomManager>.Instance.playerList;
            for (int i = 0; i < playerList.Count; i++)
            {
                if (e.playerGUID == playerList[i].guid)
                {
                    uiRoot.SetPlayerReady(i, e.ready);
                    break;
                }
            }

            if (Singleton<RoomManager>.Instance.IsServer())
            {
                if (Singleton<RoomManager>.Instance.IsAllReady())
                {
                    Singleton<RoomManager>.Instance.StartGame();
                }
            }
        }

        private void OnRoomDisconnectedFromServer(Event.RoomDisconnectedFromServer e)
        {
            // Returns to Lobby after the message box closes, whatever the answer.
            SceneBase.ShowMessage(Localization.Get("UI.Wifi.Disconnected"), MessageBox.Type.OK, (bool answer) =>
                                  {
                                      uiRoot.ChangeScene("Lobby");
                                  });
        }

        private void OnRoomPlayerExit(Event.RoomPlayerExit e)
        {
            // 모두 나간 경우 되돌아 가기
            if (Singleton<RoomManager>.Instance.IsAllDisconnected())
            {
                // The handlers are removed and the room is shut down at once, while the scene
                // change to Lobby waits until the message box closes.
                SceneBase.ShowMessage(Localization.Get("UI.Wifi.Disconnected"), MessageBox.Type.OK, (bool answer) =>
                                      {
                                          uiRoot.ChangeScene("Lobby");
                                      });

                EventManager.Remove(this);
                Singleton<RoomManager>.Instance.Shutdown ();
            }
        }

        /// <summary>
        /// Removes the handlers and shuts the room down before changing the scene, so no room
        /// events reach this object afterwards.
        /// </summary>
        private void OnTopBarBack(Event.BeforeSceneChangeByTopBar e)
        {
            EventManager.Remove(this);
            
            Singleton<RoomManager>.Instance.Shutdown ();
            uiRoot.ChangeScene ("Lobby");
        }
    }
}
