/*
 * Controls the screen for a mode with four difficulty tiers and six master slots. Start wires the
 * difficulty buttons, master slots, VIP locks and buttons, selects difficulty 0, and then asks the
 * server for progress. The server callback refreshes the done marks and redraws the screen. All
 * state is read from AbyssNestGlobals, where the selected difficulty index picks the GameInfo that
 * drives the master slots, the reward slots, and the choice between the start button and the
 * completed button. Picking a master goes through the popup into that GameInfo. Starting marks
 * each chosen master for the difficulty and passes all six slot IDs to GameManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using Coma.Network;
using Coma.Data.Server;

namespace Coma.OutGame.AbyssNest
{
    using Action = System.Action;
    public class AbyssNest : OutGameScene
    {
        const int REWARD_COUNT = 4;

        [Tooltip("난이도 텍스트")]
        public UILabel __UI_Label_Difficulty;
        [Tooltip("마스터 텍스트")]
        public UILabel __UI_Label_Master;
        [Tooltip("보상 텍스트")]
        public UILabel __UI_Label_Reward;
        [Tooltip("보상 슬롯 (4개)")]
        public Game.GUI.RewardSlot[] __UI_RewardSlot;
        [Tooltip("보상 슬롯 Grid")]
        public UIGrid __UI_Grid_Reward;
        [Tooltip("시작 버튼")]
        public UIButton __UI_Button_Start;
        [Tooltip("완료 되었을 때 표시할 버튼")]
        public UIButton __UI_Button_GameOver;
        [Tooltip("마스터 선택 프리팹")]
        public GameObject selectMasterPrefab;
        [Tooltip("난이도 선택 버튼 4개.\n1. 쉬움\n2. 보통\n3. 어려움\n4. 지옥")]
        public DifficultyButton[] __UI_DifficultyButtonArray;
        [Tooltip("마스터 슬롯 6개")]
        public MasterSlot[] __UI_MasterSlotArray;
        [Tooltip("VIP 잠김 표시 3개")]
        public VipLocked[] __UI_VipLockedArray;
        [Tooltip("성공 표시")]
        public GameObject __UI_GameObject_Success;
        [Tooltip("성공 표시 안내 문구")]
        public UILabel __UI_Label_SuccessInfo;
        [Tooltip("실패 표시")]
        public GameObject __UI_GameObject_Fail;
        [Tooltip("실패 표시 안내 문구")]
        public UILabel __UI_Label_FailInfo;

        /// <summary>
        /// Created from selectMasterPrefab in Start and closed at once. It is then reopened for
        /// every master slot click.
        /// </summary>
        SelectMasterPopup selectMasterPopup;

        protected override void Start()
        {
            base.Start();

            // 현재 씬을 전송
            EventManager.Send(new SetCurrentScene(this, "SelectGameMode", null), false);

            ZENMETORTextUtil.localize(__UI_Label_SuccessInfo, "UI.AbyssNest.SuccessInfo");
            ZENMETORTextUtil.localize(__UI_Label_FailInfo, "UI.AbyssNest.FailInfo");
            
            // Extra master slots granted by the account's VIP level. The value stays 0 when no VIP
            // row exists for that level.
            int vipPresetCount = 0;
            VipTable vip = VipTable.Get(Singleton<DataManager>.Instance.accountInfo.vip_lv);
            if(vip != null) {
                vipPresetCount = vip.standByMasterUPAbyssNest;
            }

            // Difficulty index i maps to the i-th stage of this mode and is shown as difficulty i
            // + 1. A missing stage row shows recommended level 0.
            for(int i = 0; i < 4; ++i) {
                StageTable stageTable = StageTable.Get(AbyssNestGlobals.getStageIDByDifficultyIndex(i));

                int difficulty = i + 1;
                int recommendLevel = (stageTable == null ? 0 : stageTable.recommendLevel);
                __UI_DifficultyButtonArray[i].init(difficulty, recommendLevel);

                // Copies i for the closure so that each button passes its own index. The for-loop
                // variable is shared across iterations, so without the copy every button would
                // pass the final value, 4.
                int index = i;
                EventDelegate.Add(__UI_DifficultyButtonArray[i].GetComponent<UIButton>().onClick, () => {
                    setDifficultyIndex(index);
                });
            }

            // Lays out rewards and slots from the current GameInfo before the server reply
            // arrives. OnSuccessGetAbyssNestInfo redraws once that reply lands.
            setDifficultyIndex(0);

            for(int i = 0; i < 6; ++i) {
                int index = i;
                EventDelegate.Add(__UI_MasterSlotArray[i].GetComponent<UIButton>().onClick, () => {
                    masterSlot_onClick(index);
                });

                // Three base slots plus one per VIP preset. With vipPresetCount 1, slots 0 to 3
                // are enabled and slots 4 and 5 are disabled.
                __UI_MasterSlotArray[i].setEnabled(i < 3 + vipPresetCount);
            }

            // The popup is parented under this scene object so the slot click handler can reuse
            // the same instance.
            selectMasterPopup = NGUITools.AddChild(gameObject, selectMasterPrefab).GetComponent<SelectMasterPopup>();
            selectMasterPopup.Close();

            // Lock overlay i covers VIP slot i and stays visible while i >= vipPresetCount. With 2
            // presets, only lock 2 remains shown.
            for(int i = 0; i < 3; ++i) {
                __UI_VipLockedArray[i].setVipSlotIndex(i);
                __UI_VipLockedArray[i].gameObject.SetActive(i >= vipPresetCount);
            }

            ZENMETORTextUtil.localize(__UI_Label_Reward, "Glossary.Common.Reward");

            // NGUI's EventDelegate.Set replaces any handlers already on the button, unlike the Add
            // calls used for the slots.
            EventDelegate.Set(__UI_Button_Start.onClick, OnStartButton);
            ZENMETORTextUtil.localizeButton(__UI_Button_GameOver, null);
            // Only shows up when the selected run is over, so clicking it just tells the player
            // the run is already completed.
            EventDelegate.Set(__UI_Button_GameOver.onClick, () => {
                SceneBase.ShowMessage(Localization.Get("UI.AbyssNest.Warning.Completed"), MessageBox.Type.OK, null);
            });

            // The server request is made after the whole UI is wired, so its callback can safely
            // redraw every widget.
            AbyssNestUILogic.Request_GetAbyssNestInfo(OnSuccessGetAbyssNestInfo);
        }
 
        /// <summary>
        /// The index setter ignores values outside 0 to 3, leaving the old selection in place. The
        /// buttons are then highlighted from the index passed in, and the rewards and master/button
        /// state are refreshed.
        /// </summary>
        private void setDifficultyIndex(int index) {
            AbyssNestGlobals.selectedDifficultyIndex = index;

            for(int i = 0; i < 4; ++i) {
                __UI_DifficultyButtonArray[i].selected = (i == index);
            }

            updateRewards();
           
            updateScreenBySelectedDifficulty();
        }

        /// <summary>
        /// Master slots are refreshed first in every case. After that, the selected difficulty's
        /// game state chooses one of four layouts: continue, success, fail, or a fresh start.
        /// </summary>
        private void updateScreenBySelectedDifficulty() {
            updateMasterSlots();

            if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.OnGoing) {
                int success_round = 0;
                int max_round = 0;

                int stageID = AbyssNestGlobals.getStageIDByDifficultyIndex(AbyssNestGlobals.selectedDifficultyIndex);
                StageTable stageTable = StageTable.Get(stageID);
                if(stageTable != null) {
                    // Collects this stage's reward rounds sorted ascending, so the round just
                    // before the current one counts as cleared. Example: for rounds 1 to 5 with
                    // cur_rnd 3, listIndex is 2, success_round is 2 and max_round is 5. If cur_rnd
                    // is the first round or is not found, success_round stays 0.
                    List<RoundReward> rewardList = RoundReward.FindAll(x => (x.roundRewardID == stageTable.rewardID));
                    if(rewardList.Count > 0) {
                        rewardList.Sort((x, y) => (x.round.CompareTo(y.round)));
                        Coma.Data.Server.AbyssNestDifficultyInfo difficultyInfo = AbyssNestGlobals.selectedGameInfo.difficultyInfo;
                        int listIndex = rewardList.FindIndex(x => x.round == difficultyInfo.cur_rnd);
                        if(listIndex > 0) {
                            success_round = rewardList[listIndex - 1].round;
                        }
                        max_round = rewardList[rewardList.Count - 1].round;
                    }
                }

                __UI_GameObject_Success.SetActive(false);
                __UI_GameObject_Fail.SetActive(false);
                __UI_Button_Start.gameObject.SetActive(true);
                __UI_Button_GameOver.gameObject.SetActive(false);

                ZENMETORTextUtil.localizeButton(__UI_Button_Start, "UI.AbyssNest.Button.Continue", success_round, max_round);
            } else if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.Success) {
                __UI_GameObject_Success.SetActive(true);
                __UI_GameObject_Fail.SetActive(false);
                __UI_Button_Start.gameObject.SetActive(false);
                __UI_Button_GameOver.gameObject.SetActive(true);

                ZENMETORTextUtil.localizeButton(__UI_Button_GameOver, "UI.AbyssNest.Button.Success");
            } else if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.Fail) {
                __UI_GameObject_Success.SetActive(false);
                __UI_GameObject_Fail.SetActive(true);
                __UI_Button_Start.gameObject.SetActive(false);
                __UI_Button_GameOver.gameObject.SetActive(true);

                ZENMETORTextUtil.localizeButton(__UI_Button_GameOver, "UI.AbyssNest.Button.Fail");
            } else {
                __UI_GameObject_Success.SetActive(false);
                __UI_GameObject_Fail.SetActive(false);
                __UI_Button_Start.gameObject.SetActive(true);
                __UI_Button_GameOver.gameObject.SetActive(false);

                ZENMETORTextUtil.localizeButton(__UI_Button_Start, "UI.AbyssNest.Button.Start", 1, 1);
            }
        }

        /// <summary>
        /// Copies the selected GameInfo's six slots into the slot widgets. One MasterInfo is reused
        /// as a scratch object, and getMasterInfo overwrites it on each pass.
        /// </summary>
        private void updateMasterSlots() {
            MasterInfo masterInfo = new MasterInfo();
            for(int i = 0; i < 6; ++i) {
                AbyssNestGlobals.selectedGameInfo.getMasterInfo(i, masterInfo);
                __UI_MasterSlotArray[i].setMasterData(masterInfo.id, masterInfo.isLive);
            }
        }

        /// <summary>
        /// setMaster drops the change when the state is not None or the ID is not an owned master.
        /// The redraw shows whatever was actually stored.
        /// </summary>
        private void setMasterSlot(int index, int sid) {
            AbyssNestGlobals.selectedGameInfo.setMaster(index, sid);
            updateMasterSlots();
        }

        /// <summary>
        /// Shows up to four entries of the selected stage's total round reward and hides the rest.
        /// Example: with 3 rewards, slots 0 to 2 are shown, slot 3 is reset and hidden, and the
        /// grid lays 3 per line. With none, it falls back to 4 per line.
        /// </summary>
        private void updateRewards() {
            int selectedRewardCount = 0;

            int stageID = AbyssNestGlobals.getStageIDByDifficultyIndex(AbyssNestGlobals.selectedDifficultyIndex);
            StageTable stageTable = StageTable.Get(stageID);
            List<Coma.Utility.UIRewardData> rewardList = null;
            if(stageTable != null) {
                rewardList = Coma.Utility.SBBUIUtil.getTotalRoundReward(stageTable.rewardID);
            }
            // A missing stage or a null reward list both count as zero rewards, so every slot is
            // hidden.
            int length = rewardList == null ? 0 : rewardList.Count;

            for(int i = 0; i < 4; ++i) {
                if(i < length) {
                    __UI_RewardSlot[i].SetReward(rewardList[i]);
                    __UI_RewardSlot[i].gameObject.SetActive(true);
                   
                    selectedRewardCount += 1;
                } else {
                    __UI_RewardSlot[i].Reset();
                    __UI_RewardSlot[i].gameObject.SetActive(false);
                }
            }

            // Hidden slots are left out of the layout, keeping the shown rewards centred on one
            // row.
            __UI_Grid_Reward.hideInactive = true;
            __UI_Grid_Reward.maxPerLine = (selectedRewardCount > 0 ? selectedRewardCount : 4);
            __UI_Grid_Reward.Reposition();
        }

        /// <summary>
        /// Sets the per-difficulty abyss state of each non-empty slot's master to true. It then
        /// resets GameManager, sets the stage, and seeds default data from the live masters only.
        /// Finally it starts the game with all six slot IDs, where 0 means an empty slot.
        /// </summary>
        private void startGameNew() {
            int[] masterIDArray = AbyssNestGlobals.selectedGameInfo.getMasterIDArray();
            for(int i = 0; i < masterIDArray.Length; ++i) {
                int sid = masterIDArray[i];
                // A slot ID of 0 is an empty slot.
                if(sid == 0) continue;
                DataManager.Instance.setAbyssNestStateOfMaster(sid, AbyssNestGlobals.selectedDifficultyIndex, true);
            }

            int stageID = AbyssNestGlobals.getStageIDByDifficultyIndex(AbyssNestGlobals.selectedDifficultyIndex);
            GameManager.Instance.Clear();
            GameManager.Instance.stage_id = stageID;
            // Passing false leaves out dead masters, and empty slots are never included.
            GameManager.Instance.SetDefaultData(AbyssNestGlobals.selectedGameInfo.getMasterIDList(false));
            GameManager.Instance.StartGame(
                CommonDataClass.GameModeType.ABYSS_NEST
                , CommonDataClass.GameModeSubType.NORMAL,
                false, null, null,
                stageID, masterIDArray[0], masterIDArray[1], masterIDArray[2], masterIDArray[3], masterIDArray[4], masterIDArray[5]
            );
		}

        /// <summary>
        /// Masters can only be changed when no run is recorded. The OnGoing, Success and Fail
        /// states each show a message instead. The popup receives the six current IDs and this
        /// slot's current master, and the chosen sid is written into this slot.
        /// </summary>
        private void masterSlot_onClick(int index) {
            if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.OnGoing) {
                SceneBase.ShowMessage(Localization.Get("UI.AbyssNest.CannotToChangeMaster.OnGoing"), MessageBox.Type.OK, null);
                return;
            }

            if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.Success || AbyssNestGlobals.selectedGameInfo.gameState == GameState.Fail) {
                SceneBase.ShowMessage(Localization.Get("UI.AbyssNest.CannotToChangeMaster.Completed"), MessageBox.Type.OK, null);
                return;
            }

            int[] masterIDArray = AbyssNestGlobals.selectedGameInfo.getMasterIDArray();
            selectMasterPopup.Open(
                SelectMasterPopup.MasterSelectType.Default,
                masterIDArray,
                (data) => {
                    setMasterSlot(index, data.dcChar.sid);
                },
                masterIDArray[index]);
        }

        /// <summary>
        /// Runs after setAbyssNestInfo has filled all four GameInfo objects. A button is marked
        /// done on success or fail, but marked completed only on success. The selected difficulty
        /// is then redrawn and the Tutorial26 flag is checked.
        /// </summary>
        private void OnSuccessGetAbyssNestInfo() {
            for(int i = 0; i < 4; ++i) {
                GameState state = AbyssNestGlobals.getGameInfo(i).gameState;
                bool success = (state == GameState.Success);
                bool fail = (state == GameState.Fail);
                __UI_DifficultyButtonArray[i].setData(success || fail, success);
            }

            updateScreenBySelectedDifficulty();

            CheckAndStartTutorialFlag(TutorialStep.Tutorial26, null);
        }

        /// <summary>
        /// Refuses to start when the selected difficulty is already Success or Fail. Otherwise it
        /// starts a new game with the current slots.
        /// </summary>
        private void OnStartButton() {
            if(AbyssNestGlobals.selectedGameInfo.gameState == GameState.Success || AbyssNestGlobals.selectedGameInfo.gameState == GameState.Fail) {
                return;
            }

            startGameNew();
        }
    }
}
