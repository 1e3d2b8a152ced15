/*
 * Runs the in-game UI layer: it subscribes to gameplay events, keeps master buttons, skill
 * buttons, the timer and the quest panel in step with them, and routes result and quit actions to
 * the next scene. Awake registers every handler and fills skillButtons by button type. Start then
 * builds masterButtons, reads the stage into mode and sets up quests, so handlers that use those
 * fields expect Start to have run first. The shared flags in uiLogicManager.inGame (finished,
 * coreSplash, resultEffectCompleted, allCompleted, unexpectedMission) link the handlers to goBack
 * and finalComplete. The scene clears those flags when it wakes and when it is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.Game.Event;
using Coma.Utility;
using Object = System.Object;

namespace Coma.Game.GUI
{
    public class GameScene : SceneBase
    {
        /// <summary>
        /// Set first thing in Awake, so it points to whichever GameScene woke most recently.
        /// </summary>
        public static GameScene Instance;

        Transform timer;
        UILabel timerLabel;
        /// <summary>
        /// Setting this value also redraws the timer label, if one was found in Awake. The value is
        /// taken as seconds: it is rounded to a whole number with Convert.ToInt32, then split into
        /// minutes (/60) and seconds (%60), each padded to two digits. For example, 125.6 rounds to
        /// 126, which gives "02" and "06".
        /// </summary>
        public float gameTime
        {
            get
            {
                return _gameTime;
            }

            set
            {
                _gameTime = value;

                if (timerLabel != null)
                {
                    int hours = Convert.ToInt32(value);
                    string minutes = ToLetterDigits((hours / 60).ToString("00"));
                    string seconds = ToLetterDigits((hours % 60).ToString("00"));
                    timerLabel.text = string.Format("{0}:{1}", minutes, seconds);
                }
            }
        }

        /// <summary>
        /// Shifts each ASCII digit to the letter at the same offset from 'a', so "02" becomes "ac"
        /// and "06" becomes "ag". The label therefore shows letter codes rather than digits. Input
        /// with non-digit characters is shifted the same way, without any check.
        /// </summary>
        static string ToLetterDigits(string digits)
        {
            char[] temp = digits.ToCharArray();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = (char)(temp[i] - '0' + 'a');
            }
            return new string(temp);
        }

        [NonSerialized] public HUDPanel hudPanel;
        [NonSerialized] public Joystick joystick;

        [NonSerialized] public float elapsedTime;

        private float _gameTime;
        private Transform ingame;
        private MasterButton[] masterButtons;
        private SkillButton[] skillButtons;

        /// <summary>
        /// The stage ID. Awake reads it from the scene parameter "StageID", and Start falls back to
        /// the GameManager mode name. The close and next result buttons and SetTutorial all use it.
        /// </summary>
        int currentSceneID = 0;

        UIAtlas atlas;

        /// <summary>
        /// Null when the field's scene manager mode is not a Stage. getCurrentStageType then
        /// reports Normal, and the quest methods skip their work.
        /// </summary>
        Stage mode;

        /// <summary>
        /// Filled only in quest mode, with the labels under the quest panel's Quest node, in child
        /// order.
        /// </summary>
        List<UILabel> questLabelList;
        /// <summary>
        /// Holds one entry per stage quest and is handed to the result screen. It stays null
        /// outside quest mode or when the stage has no quests.
        /// </summary>
        List<Data.ResultData.MissionInfo> missionInfoList;
        public GameObject questPanel;

        /// <summary>
        /// Registration here pairs with the shared state reset: inGame is cleared before any
        /// handler can fire, so stale finished or coreSplash flags from an earlier game cannot
        /// block goBack or pause.
        /// </summary>
        protected override void Awake()
        {
            Instance = this;

            Singleton<DataManager>.Instance.uiLogicManager.inGame.clear();

            base.Awake();

            // param is read only after base.Awake has run. Without a "StageID" entry,
            // currentSceneID stays 0 until Start.
            if (param != null)
            {
                if (param.Contains("StageID"))
                {
                    currentSceneID = param.Get<int>("StageID");
                }
            }

            EventManager.Add<IntroStart>(OnIntroStart);
            EventManager.Add<IntroEnd>(OnIntroEnd);
            EventManager.Add<GameStart>(OnGameStart);
            EventManager.Add<GamePause>(OnGamePause);
            EventManager.Add<GameOver>(OnGameOver);
            EventManager.Add<OpenGameResult>(OnOpenGameResult);
            EventManager.Add<SetMasterIcon>(OnSetMasterIcon);
            EventManager.Add<SetSkillIcon>(OnSetSkillIcon);
            EventManager.Add<UpdateMasterHealth>(OnUpdateMasterHealth);
            EventManager.Add<StartMasterRespawnCountdown>(OnStartMasterRespawnCountdown);
            EventManager.Add<ActorDead>(OnActorDead);
            EventManager.Add<ActorSpawn>(OnActorSpawn);
            EventManager.Add<CharacterCreated>(OnCharacterCreated);
            EventManager.Add<SetUIVisible>(OnSetUIVisible);
            EventManager.Add<OpenCoreSplash>(OnOpenCoreSplash);
            EventManager.Add<CloseCoreSplash>(OnCloseCoreSplash);
            EventManager.Add<ReserveMasterSpawn>(OnReserveMasterSpawn);
            EventManager.Add<AllMasterRevived>(OnAllMasterRevived);
            EventManager.Add<GameFinished>(OnGameFinished);
            EventManager.Add<SetTargetHealthBar>(OnSetTargetHealthBar);
            EventManager.Add<InGameResult_ButtonClick>(OnInGameResult_ButtonClick);
            EventManager.Add<Coma.OutGame.Event.SetFocusButton>(OnSetFocusButton);
            // Sized by the number of button types and indexed by each SkillButton's own type, not
            // by its child order. Types with no button under SkillPanel stay null.
            skillButtons = new SkillButton[Convert.ToInt32(Controller.Button.typeCount)];

            ingame = transform.FindChild("Ingame");

            this.timer = ingame.FindChild("Timer");
            if (this.timer)
            {
                this.timerLabel = this.timer.GetComponentInChildren<UILabel>();
            }

            var skills = ingame.FindChild("SkillPanel");

            if (skills != null)
            {
                SkillButton skill = null;
                for (int i = 0; i < skills.childCount; i++)
                {
                    // Each child of SkillPanel must carry a SkillButton, since the result is used
                    // without a null check.
                    skill = skills.GetChild(i).GetComponent<SkillButton>();
                    skill.SetGameScene(this);

                    skillButtons[Convert.ToInt32(skill.type)] = skill;
                }

                // The atlas of slot 1's SkillIcon sprite is kept for OnSetSkillIcon. Sprite
                // replacement there is done on this atlas, and the handler does nothing while it
                // is null.
                atlas = skillButtons[1].FindComponent<UISprite>("SkillIcon", true).atlas;
            }

            hudPanel = ingame.FindChild("HUDPanel").GetComponent<HUDPanel>();
            joystick = ingame.FindChild("UIJoystick").GetComponent<Joystick>();

            // Multi-touch is enabled so the joystick and skill buttons can be pressed at the same
            // time.
            nguiCamera.allowMultiTouch = true;

            if (questPanel != null)
            {
                questPanel.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();

            LoadAdminUI();

            Transform cd = ingame.FindChild("RespawnCountdown");
            if (cd != null)
            {
                cd.SetActive(false);
            }

            Transform list = ingame.FindChild("MasterList");
            // One MasterButton per child of MasterList. Each is given its index, the shared centre
            // countdown and a null master.
            masterButtons = new MasterButton[list.childCount];

            for (int i = 0; i < list.childCount; i++)
            {
                masterButtons[i] = list.GetChild(i).GetComponent<MasterButton>();
                masterButtons[i].index = i;
                // A null master marks the slot as free. OnSetMasterIcon looks for the first button
                // whose master is null, so slots fill in child order as masters are announced.
                masterButtons[i].master = null;
                masterButtons[i].centerCountdown = cd;

                masterButtons[i].name = string.Format("MasterButton{0}", i);
            }

            Singleton<Coma.OutGame.RoomManager>.Instance.SendUIWasLoaded();

            mode = Field.instance.sceneManager.mode as Stage;
            // In Arena and Unexpected stages, auto-play is forced. The toggle gets a validator
            // that always returns false and is set on, and AutoPlay(true) is sent whether or not
            // the toggle was found.
            if (mode != null && (mode.type == Stage.Type.Arena || mode.type == Stage.Type.Unexpected))
            {
                UIToggle auto = SBBUIUtil.getUIElement<UIToggle>(ingame, "AutoButton");
                if (auto != null)
                {
                    auto.validator = delegate(bool choide)
                    {
                        return false;
                    };
                    auto.value = true;
                }
                EventManager.Send(new AutoPlay(true));
            }
            else
            {
                UIToggle auto = SBBUIUtil.getUIElement<UIToggle>(ingame, "AutoButton");
                if (auto != null)
                {
                    // Outside the tutorial (step None), the saved auto option is reset to false
                    // before it is shown on the toggle. This means other stage types always start
                    // with auto off once the tutorial is over.
                    if (Singleton<DataManager>.Instance.GetTutorialStep() == Data.TutorialStep.None)
                    {
                        SaveData.option.auto = false;
                    }
                    auto.value = SaveData.option.auto;
                }
            }
            updateCoreButton();
            EventManager.Send(new Coma.OutGame.Event.SetCurrentScene(this, SceneBase.previousScene, null));
            // A culling mask of 0 hides all UI until OnIntroEnd restores the "UI" layer.
            nguiCamera.camera.cullingMask = 0;

            if (Singleton<GameManager>.Instance.mode != null && currentSceneID == 0)
            {
                // Runs only when no StageID was passed. The mode name must then be an integer
                // string, or int.Parse throws.
                currentSceneID = int.Parse(Singleton<GameManager>.Instance.mode.name);
            }

            initQuest();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Singleton<DataManager>.Instance.uiLogicManager.inGame.clear();
        }

        public override SceneType getSceneType()
        {
            return SceneType.InGame;
        }

        public Stage.Type getCurrentStageType()
        {
            if (mode == null)
            {
                return Stage.Type.Normal;
            }

            return mode.type;
        }

        protected override void SetSceneLog()
        {
            OutGame.GoogleAnalytics.SendScreen("InGame");
        }

        protected override void Update()
        {
            base.Update();
        }

        void updateCoreButton()
        {
            // Slot 5 holds the core skill button, which OnSetSkillIcon also addresses. It is
            // hidden in Oad stages.
            if (mode != null && mode.type == Stage.Type.Oad && skillButtons[5] != null)
            {
                skillButtons[5].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Linear search by reference. Passing null returns the first free slot, and a master that
        /// no button holds returns null.
        /// </summary>
        private MasterButton FindMasterButton(Master master)
        {
            for (int i = 0; i < masterButtons.Length; i++)
            {
                if (masterButtons[i].master == master)
                {
                    return masterButtons[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the atlas sprite name from the button's one-based slot and the skill type padded
        /// to two digits. For example, slot index 0 and type 3 give "ActiveSkill_Master1_03". It
        /// returns null when no button holds the master.
        /// </summary>
        public string GetMasterSkillSpritName(Master master, Controller.Button.Type skillType)
        {
            MasterButton _masterButton = FindMasterButton(master);

            if (_masterButton == null)
            {
                return null;
            }

            var s = string.Format("ActiveSkill_Master{0}_{1}", (_masterButton.index + 1), ((int)skillType).ToString("00"));
            return s;
        }

        private void LoadAdminUI()
        {
            // The admin overlay is loaded additively only for accounts with admin level 10 or
            // above.
            if (Singleton<DataManager>.Instance.accountInfo.acnt_admin_lv >= 10)
            {
                additiveSceneLoader.LoadScene("AdminUI", delegate {});
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Sends InGameMenuPopUp(true) while the app goes to the background, and does
                // nothing when it returns.
                EventManager.Send(new InGameMenuPopUp(false));
            }
        }

        /// <summary>
        /// 만약 [ 메뉴 ] 버튼에서 강제 종료 이벤트를 보낸 후 [ 안드로이드 백버튼 ] 까지 클릭하게 되는경우
        /// 중복으로 보너스 창이 뜨는 현상 때문에 인게임 보너스 알림창이 열려있을때는 백버튼 인터렉션을 막음
        /// </summary>
        public new void goBack()
        {
            // After GameFinished, the back button acts like the result screen's Close button. It
            // still goes through finalComplete's guards.
            if (Singleton<DataManager>.Instance.uiLogicManager.inGame.finished)
            {
                finalComplete(Result.ButtonType.Close);
            }
            else
            {
                if (Singleton<DataManager>.Instance.uiLogicManager.inGame.coreSplash)
                {
                    return;
                }
                EventManager.Send(new InGameMenuPopUp(true));
            }
        }

        /// <summary>
        /// Only the first call after the result effect has completed does anything. allCompleted is
        /// set before dispatch, so repeated clicks or a back press are ignored. When an unexpected
        /// mission is pending (count above 0), that mission starts instead of the chosen button's
        /// action.
        /// </summary>
        void finalComplete(Result.ButtonType type)
        {
            if (!Singleton<DataManager>.Instance.uiLogicManager.inGame.resultEffectCompleted)
            {
                return;
            }
            if (Singleton<DataManager>.Instance.uiLogicManager.inGame.allCompleted)
            {
                return;
            }

            Singleton<DataManager>.Instance.uiLogicManager.inGame.allCompleted = true;

            if (Singleton<DataManager>.Instance.uiLogicManager.inGame.unexpectedMission > 0)
            {
                EventManager.Send(new InGameResult_StartUnexceptedMission());
                return;
            }
            switch (type)
            {
                case Result.ButtonType.Main:
                    OnResult_MainButton();
                    break;
                case Result.ButtonType.Close:
                    OnResult_CloseButton();
                    break;
                case Result.ButtonType.Retry:
                    OnResult_RetryButton();
                    break;
                case Result.ButtonType.Next:
                    OnResult_NextButton();
                    break;
                case Result.ButtonType.BookClearEffect:
                    OnResult_BookClearEffect();
                    break;
            }
        }

        bool isQuestMode()
        {
            // Quests are shown only in story mode.
            return Singleton<GameManager>.Instance.modeType == GameModeType.STORY;
        }

        /// <summary>
        /// Hides "Quest Btn" unless the game is in story mode and the stage has at least one quest.
        /// Only in that case does it collect labels, create a placeholder MissionInfo per quest and
        /// subscribe to UpdateStageQuest.
        /// </summary>
        void initQuest()
        {
            if (!isQuestMode())
            {
                ingame.SetChildActive("Quest Btn", false);
                return;
            }
            if (mode == null || mode.QuestList == null || mode.QuestList.Count == 0)
            {
                ingame.SetChildActive("Quest Btn", false);
                return;
            }

            questLabelList = new List<UILabel>();

            Transform questList = questPanel.transform.FindComponent<Transform>("Quest", true);
            if (questList != null)
            {
                for (int i = 0; i < questList.childCount; i++)
                {
                    Transform child = questList.GetChild(i);
                    if (child != null)
                    {
                        UILabel label = child.GetComponent<UILabel>();
                        if (label != null)
                        {
                            questLabelList.Add(label);
                        }
                    }
                }
            }

            missionInfoList = new List<Data.ResultData.MissionInfo>();

            for (int i = 0, iMax = mode.QuestList.Count; i < iMax; i++)
            {
                missionInfoList.Add(new Data.ResultData.MissionInfo(null, false));
            }

            ingame.SetChildActive("Quest Btn", true, true);

            EventManager.Add<UpdateStageQuest>(OnUpdateStageQuest);

            updateQuest();
        }

        /// <summary>
        /// Pairs label i with quest i. It sets the label text and colour (green when cleared) and
        /// copies the title function and cleared state into missionInfoList[i]. Labels beyond the
        /// quest count are simply localized as they are. If there are fewer labels than quests, the
        /// extra quests keep their placeholder MissionInfo.
        /// </summary>
        void updateQuest()
        {
            if (!isQuestMode())
            {
                return;
            }
            if (mode == null || mode.QuestList == null || mode.QuestList.Count == 0)
            {
                return;
            }
            if (questLabelList == null || questLabelList.Count == 0)
            {
                return;
            }

            int n = mode.QuestList.Count;

            for (int i = 0, iMax = questLabelList.Count; i < iMax; i++)
            {
                UILabel item = questLabelList[i];

                if (i < n)
                {
                    StageQuest.QuestData data = mode.QuestList[i];
                    Func<string> titleFunc = getQuestTitleFunc(data.table);
                    missionInfoList[i].titleFunc = titleFunc;
                    missionInfoList[i].complete = data.cleared;

                    ZENMETORTextUtil.localizeFunc(item, titleFunc);
                    item.color = data.cleared ? Color.green : Color.white;
                }
                else
                {
                    ZENMETORTextUtil.localize(item);
                }
            }
        }

        /// <summary>
        /// For quest table ID 1000, the title adds the enemy count. That count is captured when the
        /// function is built, not when it is called, so it stays current only because updateQuest
        /// rebuilds the function on ActorDead and CharacterCreated.
        /// </summary>
        Func<string> getQuestTitleFunc(StageQuestTable table)
        {
            string s = table.description;

            if (table.ID == 1000)
            {
                int n = Field.instance.enemies.Count;
                return () => string.Format("{0} {1}", Localization.Get(s), Localization.Format("UI.Common.Enemy.Num", n));
            }

            return () => Localization.Get(s);
        }

        /// <summary>
        /// Saves the new auto state and broadcasts it, then runs the toggle's UIButton onClick
        /// delegates by hand, if there are any.
        /// </summary>
        public void OnAuto()
        {
            if (UIToggle.current != null)
            {
                SaveData.option.auto = UIToggle.current.value;
                SaveData.SaveOption();

                EventManager.Send(new AutoPlay(UIToggle.current.value));

                var button = UIToggle.current.GetComponent<UIButton>();
                if (button != null && button.onClick.Count > 0)
                {
                    EventDelegate.Execute(button.onClick);
                }
            }
        }

        public void OnQuest()
        {
            if (UIToggle.current != null && questPanel != null)
            {
                questPanel.SetActive(UIToggle.current.value);
            }
        }

        public void OnQuit()
        {
            // In Abyss Nest and Road of Test, quitting asks for a yes or no confirmation first.
            // Any other mode quits at once.
            if (Singleton<GameManager>.Instance.modeType == GameModeType.ABYSS_NEST ||
                Singleton<GameManager>.Instance.modeType == GameModeType.ROAD_OF_TEST)
            {
                SceneBase.ShowMessage(Localization.Get("UI.RoadOfTest.QuitConfirm"), Coma.OutGame.MessageBox.Type.YESNO, delegate(bool result)
                {
                    if (result)
                    {
                        doQuit();
                    }
                });
            }
            else
            {
                doQuit();
            }
        }

        void doQuit()
        {
            //  OnGameFinished 이벤트를 Handler 에 등록했는데
            //  강제 종료후 보상 이펙트 도중 ( GameFinished 이벤트 호출전 )
            //  타임 스케일을 1로 넣는 과정에서 못찾았던 문제를 해결.
            Time.timeScale = 1;

            // Online, a client reports a loss through GameOver, while the host moves the stage to
            // its outro instead. Offline, Training returns to the previous scene and passes the
            // MasterSID back from param. Every other offline stage ends as a user loss.
            if (Singleton<LanManager>.Instance.IsOnlinePlaying())
            {
                if (Singleton<LanManager>.Instance.IsClient())
                {
                    EventManager.Send(new GameOver(UIStageResult.Lose));
                }
                else
                {
                    mode.Do(Stage.State.Outro);
                }
            }
            else
            {
                if (mode.type == Stage.Type.Training)
                {
                    ChangeScene(previousScene, new SceneParam
                    {
                        { "MasterSID", param.Get<int>("MasterSID") }
                    });
                }
                else
                {
                    quitByUser(UIStageResult.Lose);
                }
            }
            // The field is stopped in every branch, after the quit events have been sent.
            Field.instance.Stop();
        }

        /// <summary>
        /// GameFinished goes out first, so the finished flag is already set (through
        /// OnGameFinished) when GameOver hides the in-game UI.
        /// </summary>
        void quitByUser(UIStageResult uiStageResult)
        {
            EventManager.Send(new GameFinished(uiStageResult, true));
            EventManager.Send(new GameOver(uiStageResult));
        }

        private void OnResult_MainButton()
        {
            ChangeScene("Lobby");
        }

        /// <summary>
        /// The destination depends on the stage table's mode type for currentSceneID. Any mode not
        /// listed returns to the previous scene with the same StageID.
        /// </summary>
        private void OnResult_CloseButton()
        {
            StageTable data = StageTable.Get(currentSceneID);
            switch ((GameModeType)data.modeType)
            {
                case GameModeType.STORY:
                case GameModeType.UNEXPECTED_MISSION:
                    ChangeScene("SelectChapter");
                    break;
                case GameModeType.DAILY_QUEST:
                    ChangeScene("DailyQuest");
                    break;
                case GameModeType.RAID:
                    ChangeScene("SelectExtraStage", new SceneParam {
                        { "Mode", (int)GameModeType.RAID }
                    });
                    break;
                case GameModeType.ABYSS_NEST:
                    ChangeScene("AbyssNest", new SceneParam {
                        { "Mode", (int)GameModeType.ABYSS_NEST }
                    });
                    break;
                default:
                    ChangeScene(previousScene, new SceneParam {
                        { "StageID", currentSceneID}
                    });
                    break;
            }
        }

        private void OnResult_RetryButton()
        {
            Singleton<GameManager>.Instance.RestartStage(null, delegate
            {
                // allCompleted is reset only in the restart callback, so result buttons stay
                // locked until the restart has been handled.
                Singleton<DataManager>.Instance.uiLogicManager.inGame.allCompleted = false;
            });
        }

        /// <summary>
        /// The next stage is the row that follows the current ID in StageTable.table order. If the
        /// current stage is the last row or is not found, nextStageID stays 0 and Close is used
        /// instead. Nothing happens when currentSceneID is 0.
        /// </summary>
        private void OnResult_NextButton()
        {
            if (currentSceneID != 0)
            {
                List<StageTable> stageTable = StageTable.table;
                var nextStageID = 0;

                for (int i=0; i<stageTable.Count; i++)
                {
                    if (stageTable[i].ID == currentSceneID && i + 1 < stageTable.Count)
                    {
                        nextStageID = stageTable[i + 1].ID;
                        break;
                    }
                }

                if (nextStageID != 0)
                {
                    ChangeScene("SelectChapter", new SceneParam
                    {
                        { "StageSID", nextStageID }
                    });
                }
                else
                {
                    OnResult_CloseButton();
                } 
            }
        }

        private void OnResult_BookClearEffect()
        {
            SceneParam param = null;

            // The unlocked book list is passed only when it has entries. Otherwise SelectChapter
            // opens with null parameters.
            if (Singleton<DataManager>.Instance.uiLogicManager.inGame.unlockedBookIDList != null &&
                Singleton<DataManager>.Instance.uiLogicManager.inGame.unlockedBookIDList.Count > 0)
            {
                param = new SceneParam();
                param.Add("UnlockedBookIDList", Singleton<DataManager>.Instance.uiLogicManager.inGame.unlockedBookIDList);
            }
            ChangeScene("SelectChapter", param);
        }

        private void OnInGameResult_ButtonClick(InGameResult_ButtonClick e)
        {
            finalComplete(e.type);
        }
        #region Handler

        private void OnIntroStart(IntroStart data)
        {
            if (hudPanel != null)
            {
                hudPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Restores the UI layer that Start hid. When the publisher setting skips story and a
        /// dialogue file is named, DialogFinished is sent in place of the dialog. The pause button
        /// stays hidden during the main tutorial.
        /// </summary>
        private void OnIntroEnd(IntroEnd data)
        {
            nguiCamera.camera.cullingMask = UnityEngine.LayerMask.GetMask("UI");
            if (PublisherSDK.Instance.SkipStory && !string.IsNullOrEmpty(data.dialogueFile))
            {
                EventManager.Send(new DialogFinished());
            }
            else
            {
                EventManager.Send(new Event.Dialog(data.dialogueFile, data.dialogueID));
            }

            transform.SetChildActive("Ingame/Pause Btn", !Singleton<DataManager>.Instance.isInMainTutorial());
        }

        private void OnGameStart(GameStart data)
        {
            if (hudPanel != null)
            {
                hudPanel.gameObject.SetActive(true);
            }

            // A positive play time starts the countdown display. Zero or less hides the timer
            // entirely.
            if (data.playTime > 0f)
            {
                gameTime = data.playTime;
            }
            else if (timer != null)
            {
                timer.gameObject.SetActive(false);
            }

            StartFPS();
        }

        private void OnGamePause(GamePause data)
        {
            // Pause changes are ignored while the core splash is open, so the splash's own time
            // handling is not overridden.
            if (Singleton<DataManager>.Instance.uiLogicManager.inGame.coreSplash)
            {
                return;
            }
            if (data.isPaused)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        private void OnGameOver(GameOver data)
        {
            if (ingame != null)
            {
                ingame.gameObject.SetActive(false);
            }
        }

        private void OnOpenGameResult(OpenGameResult data)
        {
            // Stored here for finalComplete, which uses it to divert to the unexpected mission.
            Singleton<DataManager>.Instance.uiLogicManager.inGame.unexpectedMission = data.result.unexpectedMission;
            // OAD results use their own additive scene. Other modes attach missionInfoList to the
            // result before showing it; this list is null outside quest mode.
            if (data.result.gameModeType == GameModeType.OAD)
            {
                additiveSceneLoader.LoadScene("ResultOAD", delegate
                {
                    var tr = transform.Find("ResultOAD");
                    if (tr == null)
                    {
                        return;
                    }
                    var result = tr.GetComponent<ResultOAD>();
                    if (result == null)
                    {
                        return;
                    }
                    result.Show(data.result);
                });
            }
            else
            {
                additiveSceneLoader.LoadScene("Result", delegate
                {
                    Transform r = transform.Find("Result");
                    if (r == null)
                    {
                        return;
                    }
                    Result result = r.GetComponent<Result>();
                    if (result == null)
                    {
                        return;
                    }
                    data.result.missionInfos = missionInfoList;
                    result.Show(data.result);
                });
            }
        }

        private void OnSetUIVisible(SetUIVisible data)
        {
            // The camera is enabled only when showing. Hiding fades alpha to 0 over data.time and
            // leaves the camera enabled.
            if (data.visible)
            {
                nguiCamera.camera.enabled = true;
            }
            TweenAlpha.Begin(gameObject, data.time, data.visible ? 1 : 0);
        }

        private void OnSetMasterIcon(SetMasterIcon data)
        {
            var item = FindMasterButton(null);

            if (item != null)
            {
                item.master = data.master;
            }
        }

        private void OnSetSkillIcon(SetSkillIcon data)
        {
            if (null == atlas)
            {
                return;
            }

            // Skill index 4 is the core skill and goes to button slot 5. Other indices map to
            // button type index+1, so index 0 replaces sprite "ActiveSkill_MasterN_01". The sprite
            // is swapped inside the shared atlas, so every widget that uses that sprite name
            // changes.
            if (data.skillIndex == 4)
            {
                skillButtons[5].SetCoreIcon(data.icon);
            }
            else
            {
                string spriteName = GetMasterSkillSpritName(data.actor as Master, (Controller.Button.Type)(data.skillIndex + 1));
                SBGUI.UIAtlasReplaceSprite(atlas, spriteName, "UI/Common/SkillIcon/" + data.icon); 
            }
        }

        private void OnUpdateMasterHealth(UpdateMasterHealth data)
        {
            MasterButton item = FindMasterButton(data.master);

            if (item != null)
            {
                item.SetHP(data.ratio);
            }
        }

        private void OnStartMasterRespawnCountdown(StartMasterRespawnCountdown data)
        {
            MasterButton item = FindMasterButton(data.master);

            if (item != null)
            {
                item.StartCountdown(data.respawnTime);
            }
        }

        private void OnActorDead(ActorDead data)
        {
            Master master = data.target.instance as Master;

            if (master != null)
            {
                MasterButton item = FindMasterButton(master);
                if (item != null)
                {
                    item.SetDead(true);

                    // If the dead master's button was selected, selection moves to the first
                    // button with a living master, except in Pvp1, Pvp2 and Arena. If no master is
                    // alive, the selection stays where it was.
                    if (item.toggle.value)
                    {
                        if (mode.type != Stage.Type.Pvp1 && mode.type != Stage.Type.Pvp2 && mode.type != Stage.Type.Arena)
                        {
                            for (int i = 0; i < masterButtons.Length; i++)
                            {
                                if (masterButtons[i] != null && masterButtons[i].master != null && masterButtons[i].master.alive)
                                {
                                    masterButtons[i].toggle.value = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Called for every death, not just masters', so quest titles that count enemies are
            // rebuilt.
            updateQuest();
        }

        private void OnActorSpawn(ActorSpawn data)
        {
            Master master = data.actor.instance as Master;

            if (master != null)
            {
                MasterButton item = FindMasterButton(master);

                if (item != null)
                {
                    // Marks the master alive and at full health; a ratio of 1 is assumed to mean
                    // full.
                    item.SetDead(false);
                    item.SetHP(1);
                }
            }
        }

        private void OnCharacterCreated(CharacterCreated data)
        {
            updateQuest();
        }

        private void OnReserveMasterSpawn(ReserveMasterSpawn data)
        {
            // The reserve master takes over the dead master's button slot. OnActorSpawn then
            // resets its dead state and HP, and its phase skill icons are registered again.
            MasterButton item = FindMasterButton(data.dead);

            if (item != null)
            {
                item.master = data.spawned;
                OnActorSpawn(new ActorSpawn(data.spawned));
                if (item.master.phases != null)
                {
                    item.master.phases.RegisterSkillIcons();
                }
            }
        }

        private void OnAllMasterRevived(AllMasterRevived data)
        {
            // Assumes at least one master button exists, and always selects slot 0.
            masterButtons[0].toggle.value = true;
        }

        private void OnOpenCoreSplash(OpenCoreSplash data)
        {
            // The flag is set before the splash scene loads. This blocks back-button input and
            // pause changes until CloseCoreSplash clears it.
            Singleton<DataManager>.Instance.uiLogicManager.inGame.coreSplash = true;

            additiveSceneLoader.LoadScene("CoreSplash", delegate
            {
                var coreSplash = transform.Find("CoreSplash");
                if (coreSplash != null)
                {
                    CoreSplash _coreSplash = coreSplash.GetComponent<CoreSplash>();
                    if (_coreSplash != null)
                    {
                        _coreSplash.OnOpenCoreSplash(data);
                    }
                }
            });
        }

        private void OnCloseCoreSplash(CloseCoreSplash data)
        {
            Singleton<DataManager>.Instance.uiLogicManager.inGame.coreSplash = false;
        }

        private void OnUpdateStageQuest(UpdateStageQuest data)
        {
            updateQuest();
        }

        private void OnGameFinished(GameFinished data)
        {
            Singleton<DataManager>.Instance.uiLogicManager.inGame.finished = true;
        }

        private void OnSetTargetHealthBar(SetTargetHealthBar data)
        {
            // The handler removes itself first, so re-sending the event below cannot re-enter it.
            // Only the first SetTargetHealthBar is handled here.
            EventManager.Remove<SetTargetHealthBar>(OnSetTargetHealthBar);

            TargetHealthBar bar = transform.GetComponentInChildren<TargetHealthBar>();
            if (bar == null)
            {
                // When no bar exists yet, one is created from the prefab under "Ingame" (or under
                // the scene if that is missing). Each child widget is anchored to the scene, and
                // the same event is re-sent once the bar is in place.
                GameObject prefab = ResourceManager.LoadPrefab("UI/Game/TargetHealthBar");
                var tr = transform.Find("Ingame");
                GameObject node = NGUITools.AddChild(tr != null ? tr.gameObject : gameObject, prefab);
                bar = node.GetComponent<TargetHealthBar>();
                for (int i = 0; i < bar.transform.childCount; i++)
                {
                    bar.transform.GetChild(i).GetComponent<UIWidget>().SetAnchor(transform);
                }
                EventManager.Send(data);
            }
        }

        public override void SetTutorial()
        {
            // Looks up the tutorial whose start parameter equals this stage ID. It is started only
            // when the player's current tutorial step matches that tutorial's ID.
            TutorialTable table = TutorialTable.Find(e => e.startConditionParam == currentSceneID);
            if (table == null)
            {
                return;
            }

            if ((int)Singleton<DataManager>.Instance.GetTutorialStep() == table.ID)
            {
                base.SetTutorial();
            }
        }

        private void OnSetFocusButton(Coma.OutGame.Event.SetFocusButton data)
        {
            for (int i = 0; i < skillButtons.Length; i++)
            {
                // Every other skill button is sent a cancel, so a held press is dropped when focus
                // moves. Empty slots are skipped.
                if (skillButtons[i] != null && skillButtons[i].name != data.name)
                {
                    EventManager.Send(new Coma.Game.Event.NotifyButton(skillButtons[i].type, TouchPhase.Canceled));
                }
            }
        }
        #endregion
    }
}
