/*
 * Runs the lobby scene. It spawns up to three slot heroes into the current village theme, lets the
 * player tap one to focus the camera on it and show its stats, and keeps the top and bottom bar
 * badges current. Awake subscribes the account, mission, attendance, event-list, master-list and
 * back-navigation handlers. Start builds the theme before loading heroes, because LoadMasters
 * places heroes at the spawn points that updateVillageTheme fills. Selection state lives in
 * selectedMaster and bShowLobby: Select hides the bars and moves the camera, and the
 * before-go-back handler undoes this through _unselect. Two checks reschedule themselves with
 * Invoke, and two flags keep a server request from being sent again while one is pending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Game.Event;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.Mission;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame
{
    using Action = System.Action;
    public class Lobby : OutGameScene
    {
        /// <summary>
        /// Number of hero slots. It sizes spawnPosition and masters, and updateVillageTheme reads
        /// exactly this many children under MyCharacters.
        /// </summary>
        private const int MASTER_SLOT_COUNT = 3;

        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        public TweenPosition topBarTween;
        public TweenPosition bottomBarTween;
        public GameObject masterLabelPrefab;
        public TweenPosition leftInfoTween;
        public TweenPosition rightInfoTween;
        public AccountInfoPopup accountInfoPopup;
        public ImagePopup imagePopup;

        /// <summary>
        /// True while the left tab is slid out. Its button toggles it, and the back handler reads
        /// it so it can close the tab first.
        /// </summary>
        private bool leftTabVisible;
        private LobbyMaster _selectedMaster;
        /// <summary>
        /// Pending yaw for the selected hero in degrees per frame. OnDrag feeds it and Update
        /// decays it toward zero.
        /// </summary>
        private float rotateAmount;
        /// <summary>
        /// Instance of the village prefab now in the scene; it is destroyed and replaced when the
        /// account's background id changes.
        /// </summary>
        private GameObject currentVillageTheme;
        /// <summary>
        /// Set while a CheckGlobalBaseDatePast request is pending, so that resumes and
        /// notifications do not send another one; the result callback clears it.
        /// </summary>
        private bool ignoreCheckGlobalBaseDatePast;
        /// <summary>
        /// Set while an event record request started by a cash change is pending; its completion
        /// callback clears it.
        /// </summary>
        private bool ignoreRequestEventMyRecord;
        /// <summary>
        /// Spawn points taken from the active theme's MyCharacters children, matched index for
        /// index with masters.
        /// </summary>
        private Transform[] spawnPosition = new Transform[MASTER_SLOT_COUNT];
        /// <summary>
        /// Hero component for each slot index; a null entry means no hero was spawned for that
        /// slot.
        /// </summary>
        private LobbyMaster[] masters = new LobbyMaster[MASTER_SLOT_COUNT];
        /// <summary>
        /// Starts at -1 so the first updateVillageTheme call loads a theme, unless the account's id
        /// is also -1, because that method returns early only when the ids match.
        /// </summary>
        private int currentVillageThemeID = -1;
        /// <summary>
        /// False while a hero is selected and the bars are tweened away; it decides what the back
        /// handler does.
        /// </summary>
        private bool bShowLobby = true;

        [NonSerialized]
        public static float lastNewCntTime = 0;

        /// <summary>
        /// Every assignment is mirrored into EquipmentGlobals: null clears the current master id,
        /// and a hero sets it to that hero's SID.
        /// </summary>
        private LobbyMaster selectedMaster
        {
            get
            {
                return _selectedMaster;
            }
            set
            {
                _selectedMaster = value;
                if (_selectedMaster == null)
                {
                    EquipmentGlobals.clearCurrentMasterID();
                }
                else
                {
                    EquipmentGlobals.setCurrentMasterID(_selectedMaster.SID);
                }
            }
        }

        /// <summary>
        /// Hides the popups, marks network traffic as coming from the lobby, wires the left tab
        /// toggle, subscribes the event handlers and sets the initial badges.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            accountInfoPopup.gameObject.SetActive(false);
            uiElements.fixedChargeReward.gameObject.SetActive(false);
            // ORs in the FromLobby bit and leaves any other flags set.
            Singleton<NetworkManager>.Instance.flags |= NetworkManager.Flag.FromLobby;

            EventDelegate.Set(uiElements.leftTabProps.button.onClick, () =>
            {
                showLeftTab(!leftTabVisible, true);
            });

            // These subscriptions have to exist before Start sends UpdateAccountInfo, so that the
            // top bar gets filled on entry.
            EventManager.Add<Event.UpdateAccountInfo>(OnUpdateAccountInfo);
            EventManager.Add<Mission_Notification>(OnMissionNotification);
            EventManager.Add<Attendance_AttendanceInfoChanged>(OnAttendanceInfoChanged);
            EventManager.Add<Event_EventListChanged>(OnEventListChanged);
            EventManager.Add<Event.RefreshMasterList>(OnRefreshMasterList);
            EventManager.Add<Event.UIHistoryManagerBeforeGoBack>(OnUIHistoryManagerBeforeGoBack);

            updateAttendanceNotification();
            updateMissionNotification();
            updateEventNotification();
            updateAdventureNotification();

            if (SBBUIUtil.isAvailableMoreGameButton())
            {
                uiElements.button_more_game.gameObject.SetActive(true);
                ZENMETORTextUtil.localizeButton(uiElements.button_more_game, "UI.Common.MoreGame.Button");
                EventDelegate.Set(uiElements.button_more_game.onClick, () =>
                {
                    AppInfo.OpenAppStoreDeveloper(UISetting.moreGameURL());
                });
            }
            else
            {
                uiElements.button_more_game.gameObject.SetActive(false);
            }

            // The achievement button is visible only when the GameCenter singleton reports that it
            // is available.
            Transform gameCenter = transform.FindChild("BottomBar/GameCenter");
            gameCenter.SetActive(Singleton<GameCenter>.Instance.Available);
            gameCenter.SetSpriteName("GoogleGameCenter");
        }

        /// <summary>
        /// Order matters here. The theme is built before LoadMasters, so spawnPosition holds the
        /// new theme's points. selectedMaster is reset to null to clear any master id left in
        /// EquipmentGlobals.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            uiElements.buttonAlarm.SetActive(false);
            EventManager.Send(new Event.SetCurrentScene(this, string.Empty, null), false);
            updateVillageTheme();
            selectedMaster = null;
            LoadMasters();

            SceneBase.tooltipSetting.show = true;
            SceneBase.tooltipSetting.fixedPosition = true;
            SceneBase.tooltipSetting.position = new Vector2(0f, 100f);

            // Sending a default UpdateAccountInfo runs OnUpdateAccountInfo through the Awake
            // subscription, which fills the nickname, level, gauge and VIP badge.
            EventManager.Send(default(Event.UpdateAccountInfo), false);
            EventManager.Send(default(ApplyOption), false);
            CheckLimitedContents();
            // The new-count request is issued only after the slot unlock check calls back.
            Property.PropertyGlobals.checkSlotUnlock(() =>
            {
                RequestNewCnt();
            });

            // Tutorial setup runs only while tutorialBT is still null.
            if (tutorialBT == null)
            {
                SetTutorial();
                StartTutorial();
            }

            if (param.Get<bool>("FromLogin", false))
            {
                PublisherSDK.Instance.CheckUnconsumed(null);
            }

            uiElements.lifeTimeAlaram.Show();
            uiElements.fixedChargeAlarm.Show();

            // The OAD level requirement label is filled from table entry 4011 and is shown only
            // while the account is below that level.
            ZENMETORTextUtil.localize(transform, "BottomBar/oad/level/text", "Glossary.Common.Level", getOADMinLevel());
            transform.SetChildActive("BottomBar/oad/level", !canUseOAD(), true);

            // The image popup is shown only after the tutorial has ended.
            if (Singleton<DataManager>.Instance.GetTutorialStep() == TutorialStep.End)
            {
                imagePopup.Show();
            }
        }

        /// <summary>
        /// Cancels the self-rescheduling updateEventNotification timer so it does not fire after
        /// the scene goes away.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            CancelInvoke("updateEventNotification");
        }

        /// <summary>
        /// Unity calls this with false when the app resumes; the reset check then catches a server
        /// reset time that passed while the app was paused.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                CheckServerResetTime();
            }
        }

        /// <summary>
        /// Throttles the new-count request using the static lastNewCntTime and an interval in
        /// seconds from table entry 99998. Example with an interval of 60: a first call at
        /// Time.time 5 sends the request and stores 5; a call at 30 takes the cached
        /// CheckNewCntInfo path; a call at 65 sends again.
        /// </summary>
        private void RequestNewCnt()
        {
            float interval = GlobalValueTable.Get(99998).valueNum;
            if (lastNewCntTime == 0f || Time.time >= lastNewCntTime + interval)
            {
                lastNewCntTime = Time.time;
                // Only the tutorial flags are taken from the reply here; a reply without
                // tutorial_info changes nothing.
                Action<JObject> onResult = (JObject result) =>
                {
                    if (result["tutorial_info"] != null)
                    {
                        Singleton<DataManager>.Instance.SetTutorialFlagInfo((JObject)result["tutorial_info"]);
                    }
                };
                Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetNewcntInfo, onResult, (Action)null);
            }
            else
            {
                Singleton<DataManager>.Instance.CheckNewCntInfo();
            }
        }

        /// <summary>
        /// Slot index i from DataManager maps to spawnPosition[i] and masters[i]. The slot list
        /// therefore must not be longer than MASTER_SLOT_COUNT, and spawnPosition must already hold
        /// the theme's points. A slot whose master lookup fails is skipped, and its masters entry
        /// keeps its previous value.
        /// </summary>
        private void LoadMasters()
        {
            int[] slots = Singleton<DataManager>.Instance.GetSlots();
            for (int i = 0; i < slots.Length; i++)
            {
                DC_CHAR masterInfo = Singleton<DataManager>.Instance.FindMaster(slots[i]);
                if (masterInfo == null)
                {
                    continue;
                }

                // Clears whatever an earlier load left at this spawn point before the new hero is
                // created.
                if (spawnPosition[i].childCount > 0)
                {
                    spawnPosition[i].RemoveAllChild();
                }

                string prefabName = Singleton<DataManager>.Instance.GetMasterPrefabAtSlot(i, true);
                GameObject masterObject = ResourceManager.InstantiatePrefab(prefabName);
                if (masterObject != null)
                {
                    // The name and level label is a separate object placed under the lobby;
                    // MasterLabel.SetMaster is handed the hero's transform and offset.
                    GameObject labelObject = Instantiate(masterLabelPrefab) as GameObject;
                    labelObject.transform.parent = transform;
                    labelObject.transform.position = transform.position;
                    labelObject.transform.rotation = transform.rotation;
                    labelObject.transform.localScale = Vector3.one;

                    LobbyMaster lobbyMaster = masterObject.GetComponent<LobbyMaster>();
                    MasterLabel label = labelObject.GetComponent<MasterLabel>();
                    label.SetMaster(lobbyMaster.transform, lobbyMaster.offset, masterInfo.lv, masterInfo.star_grade, masterInfo.GetMaster().name, masterInfo.tc_lv);
                    // The hero keeps its slot index, which Select uses to pick the camera path
                    // node.
                    lobbyMaster.SetMaster(i, masterInfo.sid, masterInfo.c_skin, label);
                    masters[i] = lobbyMaster;
                }
                else
                {
                    masters[i] = null;
                }
            }
            // Moves and parents each spawned hero to its spawn point.
            updateMasterPosition();
        }

        /// <summary>
        /// Snaps every spawned hero to its slot's spawn point and reparents it there. It runs after
        /// loading and after a theme swap has detached the heroes.
        /// </summary>
        private void updateMasterPosition()
        {
            for (int i = 0, count = masters.Length; i < count; i++)
            {
                if (masters[i] != null)
                {
                    masters[i].transform.position = spawnPosition[i].position;
                    masters[i].transform.rotation = spawnPosition[i].rotation;
                    masters[i].transform.parent = spawnPosition[i];
                }
            }
        }

        /// <summary>
        /// Taps are handled only once the tutorial is over, and at that point clickable is forced
        /// on.
        /// </summary>
        private void OnClick()
        {
            if (Singleton<DataManager>.Instance.GetTutorialStep() == TutorialStep.End)
            {
                SceneBase.clickable = true;
            }
            else
            {
                return;
            }

            if (!SceneBase.clickable)
            {
                return;
            }

            // Taps are ignored while topBarTween is enabled, and ShowLobby enables it on every
            // show or hide. A ray from the main camera through the release point selects the
            // LobbyMaster it hits. Hitting anything else, or nothing, calls Select(null), which
            // leaves the current choice unchanged.
            if (!topBarTween.enabled && SBInput.IsTouchEnded())
            {
                Vector3 touchPoint = SBInput.GetTouchPoint();
                RaycastHit hit = new RaycastHit();
                bool isHit = Physics.Raycast(Camera.main.ScreenPointToRay(touchPoint), out hit);
                if (isHit && hit.transform.gameObject)
                {
                    LobbyMaster master = hit.transform.gameObject.GetComponent<LobbyMaster>();
                    if (master)
                    {
                        Select(master);
                    }
                    else
                    {
                        Select(null);
                    }
                }
                else
                {
                    Select(null);
                }
            }
        }

        /// <summary>
        /// Advances Manager by the frame time and spins the selected hero by rotateAmount, which
        /// decays toward zero.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            Manager.Update(Time.deltaTime);

            if (selectedMaster != null)
            {
                // Both branches shrink rotateAmount by 20 times its own value per second and clamp
                // at zero, so it never flips sign. Example: 10 with a 0.02 s frame becomes 10 -
                // 0.02*10*20 = 6, and -10 becomes -6. Any frame of 0.05 s or longer stops it at
                // once.
                if (rotateAmount > 0f)
                {
                    rotateAmount = Mathf.Max(rotateAmount - Time.deltaTime * rotateAmount * 20f, 0f);
                }
                else
                {
                    rotateAmount = Mathf.Min(rotateAmount - Time.deltaTime * rotateAmount * 20f, 0f);
                }

                if (rotateAmount != 0f)
                {
                    // The yaw is negated, so a rightward drag, which gives a positive delta, turns
                    // the hero by negative yaw.
                    selectedMaster.transform.Rotate(new Vector3(0f, -rotateAmount, 0f));
                }
            }
        }

        /// <summary>
        /// Each left-tab button gets its required account level from its own GlobalValueTable
        /// entry: 10001 for Core, 10002 for Property and 10003 for Rune.
        /// </summary>
        private void CheckLimitedContents()
        {
            int limitLevel = (int)GlobalValueTable.Get(10001).valueNum;
            LevelLimitter limitter = transform.FindComponent<LevelLimitter>("BottomBar/LeftTab/Core", true);
            limitter.SetLimit(limitLevel);

            limitLevel = (int)GlobalValueTable.Get(10002).valueNum;
            limitter = transform.FindComponent<LevelLimitter>("BottomBar/LeftTab/Property", true);
            limitter.SetLimit(limitLevel);

            limitLevel = (int)GlobalValueTable.Get(10003).valueNum;
            limitter = transform.FindComponent<LevelLimitter>("BottomBar/LeftTab/Rune", true);
            limitter.SetLimit(limitLevel);
        }

        /// <summary>
        /// Records the mode and slides both bars in or out. The hero info panels are put in the
        /// opposite state, so hiding the lobby reveals the info and showing it hides the info.
        /// Hiding also closes the left tab and the chat.
        /// </summary>
        private void ShowLobby(bool show)
        {
            bShowLobby = show;
            if (!show)
            {
                // Before hiding, each tween starts from where its bar sits now, so a hide that
                // begins in mid-move does not jump.
                if (topBarTween != null)
                {
                    topBarTween.from = topBarTween.transform.localPosition;
                }
                if (bottomBarTween != null)
                {
                    bottomBarTween.from = bottomBarTween.transform.localPosition;
                }
            }

            if (show)
            {
                topBarTween.PlayReverse();
                bottomBarTween.PlayReverse();
            }
            else
            {
                topBarTween.PlayForward();
                bottomBarTween.PlayForward();
                showLeftTab(false, true);
                uiElements.chat.CloseChat();
            }

            // Both bar tweens are restarted and enabled after the direction is chosen; OnClick
            // reads topBarTween.enabled to ignore taps during this.
            topBarTween.ResetToBeginning();
            bottomBarTween.ResetToBeginning();
            topBarTween.enabled = true;
            bottomBarTween.enabled = true;
            ShowInfo(!show);
        }

        /// <summary>
        /// Refreshes the selected hero's panels first so they show current data as they slide; with
        /// no hero selected the refresh does nothing.
        /// </summary>
        private void ShowInfo(bool show)
        {
            updateSelectedMasterInfo();
            if (show)
            {
                leftInfoTween.PlayForward();
                rightInfoTween.PlayForward();
            }
            else
            {
                leftInfoTween.PlayReverse();
                rightInfoTween.PlayReverse();
            }

            leftInfoTween.ResetToBeginning();
            leftInfoTween.enabled = true;
            rightInfoTween.ResetToBeginning();
            rightInfoTween.enabled = true;
        }

        /// <summary>
        /// Null is ignored. The first pick hides the lobby; a pick while another hero is chosen
        /// unselects the old one and swaps. Either way the camera moves over 0.5 s to CameraPath
        /// node index + 1, so slot 2 goes to node 3. Node 0 stays free for the overview that
        /// _unselect returns to. Other heroes are then hidden.
        /// </summary>
        private void Select(LobbyMaster master)
        {
            if (master != null)
            {
                if (selectedMaster == null)
                {
                    selectedMaster = master;
                    ShowLobby(false);
                }
                else
                {
                    selectedMaster.UnSelect();
                    selectedMaster = master;
                }

                selectedMaster.Select();
                iTween.MoveTo(Camera.main.gameObject, iTweenPath.GetPath("CameraPath")[selectedMaster.index + 1], 0.5f);
                showSelectedMasterOnly();
            }
        }

        /// <summary>
        /// Deselection goes through the UI history manager's back step; when the lobby is hidden,
        /// this class's before-go-back handler performs _unselect.
        /// </summary>
        public void UnSelect()
        {
            Singleton<DataManager>.Instance.uiHistoryManager.goBack(false);
        }

        /// <summary>
        /// Requires a selected hero. It resets the hero's spin, brings the bars back, reactivates
        /// every spawned hero with its label and returns the camera to CameraPath node 0.
        /// </summary>
        private void _unselect()
        {
            selectedMaster.transform.localRotation = Quaternion.identity;
            selectedMaster.UnSelect();
            selectedMaster = null;
            ShowLobby(true);

            for (int i = 0; i < masters.Length; i++)
            {
                if (masters[i] != null)
                {
                    masters[i].gameObject.SetActive(true);
                    masters[i].ShowLabel(true);
                }
            }

            iTween.MoveTo(Camera.main.gameObject, iTweenPath.GetPath("CameraPath")[0], 0.5f);
        }

        /// <summary>
        /// Swaps the selected hero without touching the camera or the bars, and refreshes the info
        /// panels; a null hero leaves everything unchanged.
        /// </summary>
        private void ChangeMaster(LobbyMaster master)
        {
            if (master == null)
            {
                return;
            }

            if (selectedMaster != null)
            {
                selectedMaster.UnSelect();
            }

            selectedMaster = master;
            selectedMaster.Select();
            updateSelectedMasterInfo();
            showSelectedMasterOnly();
        }

        /// <summary>
        /// Deactivates every spawned hero except the selected one; empty slots are skipped.
        /// </summary>
        private void showSelectedMasterOnly()
        {
            for (int i = 0; i < masters.Length; i++)
            {
                if (masters[i] != null)
                {
                    if (masters[i] == selectedMaster)
                    {
                        masters[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        masters[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the village only when the account's lobby_background id differs from the loaded
        /// one. It then takes spawn points from the new prefab's MyCharacters children 0 to 2 and
        /// moves the heroes onto them.
        /// </summary>
        private void updateVillageTheme()
        {
            if (Singleton<DataManager>.Instance.accountInfo.lobby_background == currentVillageThemeID)
            {
                return;
            }

            currentVillageThemeID = Singleton<DataManager>.Instance.accountInfo.lobby_background;
            if (currentVillageTheme != null)
            {
                // The old theme is destroyed before the lookup, so an unknown id or a failed load
                // leaves no village at all. Heroes are detached first so they outlive the old theme.
                for (int i = 0; i < masters.Length; i++)
                {
                    if (masters[i] != null)
                    {
                        masters[i].transform.parent = null;
                    }
                }
                Destroy(currentVillageTheme);
                currentVillageTheme = null;
            }

            // An id with no table row or prefab returns here with currentVillageThemeID already
            // updated, so a repeat call with the same id does not retry the load.
            VillageThemeTable theme = VillageThemeTable.Get(currentVillageThemeID);
            if (theme == null)
            {
                return;
            }

            currentVillageTheme = ResourceManager.InstantiatePrefab(theme.villageThemeprefab);
            if (currentVillageTheme == null)
            {
                return;
            }

            // The prefab must have a MyCharacters child with at least MASTER_SLOT_COUNT children.
            Transform characters = currentVillageTheme.transform.Find("MyCharacters");
            for (int i = 0; i < MASTER_SLOT_COUNT; i++)
            {
                spawnPosition[i] = characters.GetChild(i);
            }
            updateMasterPosition();
        }

        /// <summary>
        /// Before the stored reset time, only a cash-change refresh of the event record may run.
        /// Once that time is reached, one CheckGlobalBaseDatePast request is sent, guarded by
        /// ignoreCheckGlobalBaseDatePast until its reply arrives.
        /// </summary>
        private void CheckServerResetTime()
        {
            if (Singleton<NetworkManager>.Instance.AccountLocalTime < Singleton<DataManager>.Instance.temporaryValues.nextServerResetTime)
            {
                requestEventMyRecordWhenCashChanged();
                return;
            }

            if (ignoreCheckGlobalBaseDatePast)
            {
                return;
            }

            ignoreCheckGlobalBaseDatePast = true;
            // A zero nextServerResetTime means no reset time has been stored yet, so the first
            // reply always sets one, even when event_change is false.
            bool bFirstTime = Singleton<DataManager>.Instance.temporaryValues.nextServerResetTime.Ticks == 0L;
            Action<JObject> onResult = (JObject result) =>
            {
                ignoreCheckGlobalBaseDatePast = false;
                bool eventChanged = result["event_change"].ToObject<bool>();
                if (bFirstTime || eventChanged)
                {
                    // The next reset time is derived from the server's date, and then the
                    // attendance badge and the event record are refreshed for the new period.
                    DateTime serverDate = result["date"].ToObject<DateTime>();
                    Singleton<DataManager>.Instance.temporaryValues.nextServerResetTime = SBBUIUtil.getNextServerResetTime(serverDate, true);
                    updateAttendanceNotification();
                    Event.EventUILogic.RequestEventMyRecord(null);
                }

                Singleton<DataManager>.Instance.SetHistoryInfo(result["history_info"]);

                // The fixed-charge reward popup appears only for accounts with a nonzero fc_type
                // or fc_lt, and only when the reply carries gr_reward_delta or reward_drop_item.
                if (Singleton<DataManager>.Instance.accountInfo.fc_type != 0 || Singleton<DataManager>.Instance.accountInfo.fc_lt != 0)
                {
                    if (result["gr_reward_delta"] != null || result["reward_drop_item"] != null)
                    {
                        uiElements.fixedChargeReward.Show(result);
                    }
                }
            };
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.CheckGlobalBaseDatePast, onResult, (Action)null);
        }

        /// <summary>
        /// Requests the event record only when one of the cash deltas in temporaryValues is nonzero
        /// and no such request is pending; the completion callback clears the guard.
        /// </summary>
        private void requestEventMyRecordWhenCashChanged()
        {
            if (ignoreRequestEventMyRecord)
            {
                return;
            }

            if (Singleton<DataManager>.Instance.temporaryValues.cashValueMinus == 0L && Singleton<DataManager>.Instance.temporaryValues.cashValuePlus == 0L)
            {
                return;
            }

            ignoreRequestEventMyRecord = true;
            Event.EventUILogic.RequestEventMyRecord(() =>
            {
                ignoreRequestEventMyRecord = false;
            });
        }

        /// <summary>
        /// Required account level for OAD, read from GlobalValueTable entry 4011 and truncated to
        /// an int.
        /// </summary>
        private int getOADMinLevel()
        {
            return (int)GlobalValueTable.Get(4011).valueNum;
        }

        private bool canUseOAD()
        {
            return Singleton<DataManager>.Instance.accountInfo.lv >= getOADMinLevel();
        }

        /// <summary>
        /// Stores the new state first, then moves the tab root's local x to showX or hideX. The
        /// move is tweened over leftTabProps.time with easeOutCubic, or applied at once when
        /// useTween is false.
        /// </summary>
        private void showLeftTab(bool visible, bool useTween = true)
        {
            leftTabVisible = visible;
            float x = 0f;
            float time = uiElements.leftTabProps.time;
            iTween.EaseType easeType = iTween.EaseType.linear;
            if (visible)
            {
                x = uiElements.leftTabProps.showX;
                easeType = iTween.EaseType.easeOutCubic;
            }
            else
            {
                x = uiElements.leftTabProps.hideX;
                easeType = iTween.EaseType.easeOutCubic;
            }

            if (useTween)
            {
                iTween.MoveTo(uiElements.leftTabProps.root, iTween.Hash("x", x, "islocal", true, "time", time, "easetype", easeType));
            }
            else
            {
                Vector3 position = uiElements.leftTabProps.root.transform.localPosition;
                position.x = x;
                uiElements.leftTabProps.root.transform.localPosition = position;
            }
        }

        /// <summary>
        /// A badge is a child object named ButtonAlarm under the target path. The first show
        /// creates it from notificationPrefab at local (x, y), and later calls find it again by
        /// name; hiding only deactivates it. A missing target path does nothing.
        /// </summary>
        private void SetNotificationAlarm(string button, bool show, int x = 0, int y = 0)
        {
            Transform target = transform.Find(button);
            if (target == null)
            {
                return;
            }

            GameObject prefab = uiElements.notificationPrefab;
            Transform alarm = target.Find("ButtonAlarm");
            if (show)
            {
                if (alarm == null && prefab != null)
                {
                    GameObject alarmObject = NGUITools.AddChild(target.gameObject, prefab);
                    alarmObject.transform.localScale = Vector3.one;
                    alarmObject.name = "ButtonAlarm";
                    alarmObject.transform.localPosition = new Vector3(x, y);
                    alarm = alarmObject.transform;
                }
                alarm.SetActive(true);
            }
            else if (alarm != null)
            {
                alarm.SetActive(false);
            }
        }

        /// <summary>
        /// Recomputes the badges that come from local data. The shop badge shows when either free
        /// gacha has zero or less time remaining. The left tab button's badge is the OR of the
        /// Core, Rune and Property badges, so a closed tab still signals them. The method ends by
        /// rescheduling the OAD check and checking the server reset time.
        /// </summary>
        private void CheckClientNotification()
        {
            bool show = Store.GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID).TotalSeconds <= 0d
                || Store.GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID).TotalSeconds <= 0d;
            SetNotificationAlarm("BottomBar/Shop", show);
            SetNotificationAlarm("BottomBar/Item", ContentsChecker.CheckNewEquipment());
            SetNotificationAlarm("BottomBar/Master", ContentsChecker.CheckNewMaster());
            SetNotificationAlarm("BottomBar/pvp", ContentsChecker.CheckNewBattleContents());

            bool newCore = ContentsChecker.CheckNewCore();
            SetNotificationAlarm("BottomBar/LeftTab/Core", newCore);
            bool newRune = ContentsChecker.CheckNewRune();
            SetNotificationAlarm("BottomBar/LeftTab/Rune", newRune);
            bool newProperty = ContentsChecker.CheckNewAccountProperty();
            SetNotificationAlarm("BottomBar/LeftTab/Property", newProperty);

            show = newCore | newRune | newProperty;
            uiElements.buttonAlarm.SetActive(show);

            checkOADOpenTime();
            CheckServerResetTime();
        }

        /// <summary>
        /// Shows the NDay and first-charge buttons only while their events apply, and sets their
        /// badges. The first-charge label uses State3 when the event is completed, State2 when a
        /// reward is waiting, State1 otherwise, and an empty key when there is no event.
        /// </summary>
        private void updateEventNotification()
        {
            transform.SetChildActive("TopBar/EventNDay", EventNDay.EventNDayGlobals.data.checkToUse(), true);
            SetNotificationAlarm("TopBar/EventNDay", EventNDay.EventNDayGlobals.data.hasUnreceivedReward());

            transform.SetChildActive("TopBar/EventFirstCharge", EventFirstCharge.EventFirstChargeGlobals.data.hasEvent, true);
            SetNotificationAlarm("TopBar/EventFirstCharge", EventFirstCharge.EventFirstChargeGlobals.data.hasUnreceivedReward());

            string stateKey = string.Empty;
            if (EventFirstCharge.EventFirstChargeGlobals.data.hasEvent)
            {
                if (EventFirstCharge.EventFirstChargeGlobals.data.isCompleted())
                {
                    stateKey = "UI.EventFirstCharge.Button.State3";
                }
                else if (EventFirstCharge.EventFirstChargeGlobals.data.hasUnreceivedReward())
                {
                    stateKey = "UI.EventFirstCharge.Button.State2";
                }
                else
                {
                    stateKey = "UI.EventFirstCharge.Button.State1";
                }
            }
            ZENMETORTextUtil.localize(transform, "TopBar/EventFirstCharge/Label", stateKey);

            bool hasEventAlarm = Event.EventGlobals.allEventData.hasUnreceivedRewardOrCanToPlay();
            SetNotificationAlarm("TopBar/Event", hasEventAlarm);

            // Any pending call is cancelled first, so only one timer exists. When no event badge
            // is showing, the method reruns itself after getCooltimeForNext seconds; for example,
            // 300 means a recheck in five minutes. A value of zero or less schedules nothing.
            CancelInvoke("updateEventNotification");
            if (!hasEventAlarm)
            {
                int cooltime = Event.EventGlobals.allEventData.getCooltimeForNext();
                if (cooltime > 0)
                {
                    Invoke("updateEventNotification", cooltime);
                }
            }
        }

        /// <summary>
        /// The attendance badge shows until the player has attended today, or while a charge reward
        /// is still unclaimed.
        /// </summary>
        private void updateAttendanceNotification()
        {
            bool show = !Attendance.AttendanceGlobals.attendedToday() || Attendance.AttendanceGlobals.hasUnreceivedRewardCharge();
            SetNotificationAlarm("TopBar/Attendance", show);
        }

        private void updateAdventureNotification()
        {
            SetNotificationAlarm("BottomBar/pve", Singleton<DataManager>.Instance.hasUnreceivedRewardInBookOrChapter());
        }

        /// <summary>
        /// Server notification flags drive the friend, mine and mail badges, and every notification
        /// also triggers the local badge recheck.
        /// </summary>
        protected override void OnNotification(Event.Notification data)
        {
            base.OnNotification(data);
            SetNotificationAlarm("BottomBar/Friend", EnumExtensions.Has(data.flags, Event.Notification.Flag.FriendRequest));
            SetNotificationAlarm("BottomBar/Mine", EnumExtensions.Has(data.flags, Event.Notification.Flag.Mine));
            SetNotificationAlarm("TopBar/Mail", EnumExtensions.Has(data.flags, Event.Notification.Flag.Mail));
            CheckClientNotification();
        }

        private void OnAttendanceInfoChanged(Attendance_AttendanceInfoChanged e)
        {
            updateAttendanceNotification();
        }

        private void OnEventListChanged(Event_EventListChanged e)
        {
            updateEventNotification();
        }

        /// <summary>
        /// Runs only for accounts at the OAD level. The opening and closing hours come from entries
        /// 4002 and 4003 and are applied to today's date in account local time. The badge shows
        /// inside that window, and the next check is set at the next boundary. Example with open 12
        /// and close 14: at 10:00 the badge is off and the next check is 12:00; at 13:00 it is on
        /// until 14:00; at 15:00 it is off and the next check is 12:00 tomorrow.
        /// </summary>
        private void checkOADOpenTime()
        {
            if (!canUseOAD())
            {
                return;
            }

            // Cancelled before rescheduling, so repeated calls keep a single pending check.
            CancelInvoke("checkOADOpenTime");
            int openHour = (int)GlobalValueTable.Get(4002).valueNum;
            int closeHour = (int)GlobalValueTable.Get(4003).valueNum;
            DateTime now = Singleton<NetworkManager>.Instance.AccountLocalTime;
            DateTime openTime = now.Date.AddHours(openHour);
            DateTime closeTime = now.Date.AddHours(closeHour);
            DateTime nextCheckTime;
            bool isOpen = false;
            if (now < openTime)
            {
                nextCheckTime = openTime;
            }
            else if (now >= closeTime)
            {
                nextCheckTime = openTime.AddDays(1d);
            }
            else
            {
                nextCheckTime = closeTime;
                isOpen = true;
            }

            SetNotificationAlarm("BottomBar/oad", isOpen);
            Invoke("checkOADOpenTime", (float)(nextCheckTime - now).TotalSeconds);
        }

        private void updateSelectedMasterInfo()
        {
            if (selectedMaster != null)
            {
                SetMasterInfo(selectedMaster.SID);
            }
        }

        /// <summary>
        /// Fills the right info panel for a hero by SID; an unknown SID leaves the panel as it was.
        /// Combat power is computed without item or character lists.
        /// </summary>
        private void SetMasterInfo(int sid)
        {
            DC_CHAR masterInfo = Singleton<DataManager>.Instance.FindMaster(sid);
            if (masterInfo == null)
            {
                return;
            }

            transform.SetChildLabelText("info/right/frame/CombatPower/Value", masterInfo.CalcCombatPower((List<DC_ITEM>)null, (List<DC_CHAR>)null).ToString(), true);
            SetSkillInfo(masterInfo);
            SetAbilityInfo(masterInfo);
        }

        private void SetSkillInfo(DC_CHAR masterInfo)
        {
            if (masterInfo == null)
            {
                return;
            }

            SkillButton[] skillButtons = transform.Find("info/right/skill").GetComponentsInChildren<SkillButton>();
            Master master = masterInfo.GetMaster();
            if (master == null)
            {
                return;
            }

            // Each skill button's type name is the key into the Master row, and that value cast to
            // int is the SkillTable id. Buttons whose id has no table row keep their old contents.
            for (int i = 0; i < skillButtons.Length; i++)
            {
                SkillTable skill = SkillTable.Get((int)master[skillButtons[i].type.ToString()]);
                if (skill != null)
                {
                    skillButtons[i].SetSkill(skill.skillIconName, skill.skillName, skill.skillDescription, masterInfo.star_grade);
                }
            }
        }

        /// <summary>
        /// A missing grid leaves the ability display unchanged; no GameManager.Master is passed to
        /// the grid.
        /// </summary>
        private void SetAbilityInfo(DC_CHAR master)
        {
            AbilityGrid grid = transform.FindComponent<AbilityGrid>("info/right/frame/grid", true);
            if (grid == null)
            {
                return;
            }
            grid.UpdateAbilities(master, (GameManager.Master)null);
        }

        private void updateMissionNotification()
        {
            SetNotificationAlarm("BottomBar/Mission", MissionGlobals.hasRewardsInCompletedMission);
        }

        private void OnMissionNotification(Mission_Notification e)
        {
            updateMissionNotification();
        }

        /// <summary>
        /// The mail scene is loaded additively, and its open event is sent from the load callback,
        /// after loading completes.
        /// </summary>
        public void OnMailButton()
        {
            additiveSceneLoader.LoadScene("Mail", () =>
            {
                EventManager.Send(default(MailEvent_Open), false);
            });
        }

        public void OnChatButton()
        {
            uiElements.chat.OpenOrClose();
        }

        public void OnCoreClick()
        {
            ChangeScene("CoreSystem", null);
        }

        public void OnPropertyButton()
        {
            ChangeScene("Property", null);
        }

        public void OnRuneButton()
        {
            ChangeScene("Rune", null);
        }

        public void OnAttendanceButton()
        {
            additiveSceneLoader.LoadScene("Attendance", () =>
            {
                EventManager.Send(default(Attendance_Open), false);
            });
        }

        public void OnEventButton()
        {
            additiveSceneLoader.LoadScene("Event", () =>
            {
                EventManager.Send(default(Event_Open), false);
            });
        }

        public void OnEventNDayButton()
        {
            additiveSceneLoader.LoadScene("EventNDay", () =>
            {
                EventManager.Send(default(EventNDay_Open), false);
            });
        }

        /// <summary>
        /// Follows the same three states as the label in updateEventNotification. A completed event
        /// sends the player to the Store's Cash tab, a waiting reward is claimed directly, and
        /// otherwise the event scene opens. With no event the tap does nothing.
        /// </summary>
        public void OnEventFirstChargeButton()
        {
            if (EventFirstCharge.EventFirstChargeGlobals.data.hasEvent)
            {
                if (EventFirstCharge.EventFirstChargeGlobals.data.isCompleted())
                {
                    EventManager.Send(new Coma.Game.Event.ChangeScene("Store", new SceneParam { { "TabName", "Cash" } }), false);
                }
                else if (EventFirstCharge.EventFirstChargeGlobals.data.hasUnreceivedReward())
                {
                    EventFirstCharge.EventFirstChargeUILogic.RequestEventServerFirstChargeReward(EventFirstCharge.EventFirstChargeGlobals.data.getEvent().event_id, null);
                }
                else
                {
                    additiveSceneLoader.LoadScene("EventFirstCharge", () =>
                    {
                        EventManager.Send(default(EventFisrtCharge_Open), false);
                    });
                }
            }
        }

        public void OnMastersButton()
        {
            ChangeScene("MasterInfo", null);
        }

        public void OnItemsButton()
        {
            ChangeScene("Equipment", null);
        }

        public void OnMissionButton()
        {
            ChangeScene("Mission", null);
        }

        public void OnFriendButton()
        {
            ChangeScene("Friend", null);
        }

        public void OnStoreButton()
        {
            ChangeScene("Store", null);
        }

        public void OnContentRankingButton()
        {
            ChangeScene("ContentRanking", null);
        }

        public void OnGuildButton()
        {
            ChangeScene("Guild", null);
        }

        public void OnMineButton()
        {
            ChangeScene("MineJewelEnchant", null);
        }

        /// <summary>
        /// Adventure, OAD and PvP each need at least one deployed master; otherwise the tap is
        /// ignored.
        /// </summary>
        public void OnAdventureButton()
        {
            if (Singleton<DataManager>.Instance.GetDeployedMasterCount() > 0)
            {
                ChangeScene("SelectChapter", null);
            }
        }

        /// <summary>
        /// OAD additionally needs the account level checked by canUseOAD.
        /// </summary>
        public void OnOADButton()
        {
            if (Singleton<DataManager>.Instance.GetDeployedMasterCount() == 0)
            {
                return;
            }
            if (!canUseOAD())
            {
                return;
            }
            ChangeScene("OAD", null);
        }

        public void OnPvpButton()
        {
            if (Singleton<DataManager>.Instance.GetDeployedMasterCount() != 0)
            {
                ChangeScene("SelectGameMode", null);
            }
        }

        /// <summary>
        /// Horizontal drag distance adds to rotateAmount only while a hero is selected; Update then
        /// turns the hero and decays the value.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (selectedMaster != null)
            {
                rotateAmount += delta.x;
            }
        }

        public void OnAccountInfoClick()
        {
            accountInfoPopup.Show(null);
        }

        /// <summary>
        /// Opens MasterInfo on the selected hero; with no hero selected nothing happens.
        /// </summary>
        public void OnMasterInfoButton()
        {
            if (selectedMaster == null)
            {
                return;
            }
            ChangeScene("MasterInfo", new SceneParam { { "MasterSID", selectedMaster.SID } });
        }

        public void OnEquipmentButton()
        {
            ChangeScene("Equipment", new SceneParam { { "MasterSID", selectedMaster.SID }, { "TabName", EquipmentGlobals.TabName.Equipment } });
        }

        /// <summary>
        /// Once the additive scene has loaded, the Relationship popup is looked up under the lobby
        /// transform and shown for the selected hero's SID.
        /// </summary>
        public void OnRelationButton()
        {
            additiveSceneLoader.LoadScene("Relationship", () =>
            {
                RelationshipPopup popup = transform.FindComponent<RelationshipPopup>("Relationship", true);
                if (popup != null)
                {
                    popup.Show(selectedMaster.SID, null, null);
                }
            });
        }

        public void OnGameCenterButton()
        {
            Singleton<GameCenter>.Instance.ShowAchievements();
        }

        /// <summary>
        /// Refreshes everything that depends on account data: the selected hero's panels, the
        /// village theme if the background id changed, and the top bar fields.
        /// </summary>
        private void OnUpdateAccountInfo(Event.UpdateAccountInfo data)
        {
            updateSelectedMasterInfo();
            updateVillageTheme();

            DC_ACCOUNT_INFO accountInfo = Singleton<DataManager>.Instance.accountInfo;
            UILabel nickname = transform.FindComponent<UILabel>("TopBar/AccountInfo/GaugeFrame/nickname", true);
            UILabel level = transform.FindComponent<UILabel>("TopBar/AccountInfo/level", true);
            UISlider expGauge = transform.FindComponent<UISlider>("TopBar/AccountInfo/GaugeFrame", true);

            if (nickname)
            {
                nickname.text = accountInfo.n_name;
            }
            if (level)
            {
                level.text = accountInfo.lv.ToString();
            }

            // The exp gauge is exp divided by the level's needExp, so 150 of 600 gives 0.25. A
            // level without a LevelPlayer row, or with needExp 0, shows an empty gauge instead of
            // dividing by zero.
            LevelPlayer levelData = LevelPlayer.Get(accountInfo.lv);
            int needExp = 0;
            if (levelData != null)
            {
                needExp = levelData.needExp;
            }
            if (expGauge)
            {
                float ratio = needExp == 0 ? 0f : (float)accountInfo.exp / (float)needExp;
                expGauge.value = ratio;
            }

            // N0 formats combat power with group separators and no decimals. The VIP badge sprite
            // is VipText followed by the level, so vip_lv 3 uses VipText3, and tapping it opens
            // the Store's VIP tab.
            transform.SetChildLabelText("TopBar/AccountInfo/CombatPower", accountInfo.CalcCombatPower().ToString("N0"), true);
            transform.SetChildSpriteName("TopBar/AccountInfo/VIP", string.Format("VipText{0}", accountInfo.vip_lv), true);
            transform.SetChildButtonOnClickHandler("TopBar/AccountInfo/VIP", () =>
            {
                ChangeScene("Store", new SceneParam { { "TabName", "VIP" } });
            });

            uiElements.fixedChargeAlarm.Show();
            uiElements.lifeTimeAlaram.Show();
        }

        /// <summary>
        /// Refreshes the label of each spawned hero without respawning any of them.
        /// </summary>
        private void OnRefreshMasterList(Event.RefreshMasterList data)
        {
            for (int i = 0; i < masters.Length; i++)
            {
                if (masters[i] != null)
                {
                    masters[i].UpdateLabel();
                }
            }
        }

        /// <summary>
        /// In lobby mode, back closes the left tab and the chat, and blocks the default back action
        /// only if one of them was open. With a hero selected, back always deselects and the
        /// default action is blocked.
        /// </summary>
        private void OnUIHistoryManagerBeforeGoBack(Event.UIHistoryManagerBeforeGoBack e)
        {
            if (bShowLobby)
            {
                bool handled = false;
                if (leftTabVisible)
                {
                    showLeftTab(false, true);
                    handled = true;
                }
                if (uiElements.chat.opened)
                {
                    uiElements.chat.CloseChat();
                    handled = true;
                }
                if (handled)
                {
                    Singleton<DataManager>.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                }
            }
            else
            {
                _unselect();
                Singleton<DataManager>.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
            }
        }

        /// <summary>
        /// Inspector settings for the sliding left tab: root is moved between hideX and showX in
        /// local x over time seconds, and button toggles it.
        /// </summary>
        [Serializable]
        public struct LeftTabProps
        {
            [Tooltip("루트")]
            public GameObject root;
            [Tooltip("숨길때 x 값")]
            public float hideX;
            [Tooltip("표시될 때 x 값")]
            public float showX;
            [Tooltip("이동 시간")]
            public float time;
            [Tooltip("버튼")]
            public UIButton button;
        }

        /// <summary>
        /// Inspector references for the lobby; notificationPrefab is the template for every
        /// ButtonAlarm badge that SetNotificationAlarm creates.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("알림 표시")]
            public GameObject notificationPrefab;
            public FixedChargeAlarm lifeTimeAlaram;
            public FixedChargeAlarm fixedChargeAlarm;
            public FixedChargeReward fixedChargeReward;
            public GameObject buttonAlarm;
            [Tooltip("왼쪽 탭 속성들")]
            public LeftTabProps leftTabProps;
            [Tooltip("채팅 참조")]
            public Chat chat;
            [Tooltip("more game button")]
            public UIButton button_more_game;
        }
    }
}
