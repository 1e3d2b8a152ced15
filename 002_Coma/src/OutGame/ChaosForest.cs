/*
 * Runs the Chaos Forest stage-select screen. Start reads two prices and shows an empty info panel.
 * CheckProgress then fetches forest progress from the server and rebuilds the page and stage
 * grids. When the server's max_forest_id differs from the locally saved max_stage, it first
 * downloads per-stage records in batches of ten, and only then checks the tutorial. Stage IDs are
 * laid out six per page in the stages array: picking a page fills the stage grid, and picking a
 * stage fills the info panel and requests its top-three ranking. Progress lives in
 * DataManager.Instance.chaosForest, and per-stage records live in SaveData.chaosForest.
 */
namespace Coma.OutGame
{
    using Action = System.Action;
    using CommonDataClass;
    using Coma;
    using Coma.Data;
    using Coma.Game.GUI;
    using Coma.Network;
    using Coma.OutGame.Event;
    using Coma.Utility;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ChaosForest : OutGameScene
    {
        private const int STAGES_PER_PAGE = 6;
        private const int MAX_FREE_BUFF = 5;
        [TooltipAttribute("UI 요소들")]
        public UIElements uiElements;
        public GameObject pagePrefab;
        public GameObject stagePrefab;
        public MessageBox buyBuffPopup;
        private List<ExtraGameModeStage> extraStages;
        private UIGrid pageGrid;
        private UIGrid stageGrid;
        /// <summary>
        /// Grid of stage IDs indexed as [page, slot], with six slots per page. A value of 0 marks
        /// an empty slot, and SetStages skips those slots.
        /// </summary>
        private int[,] stages;
        private int currentStageID;
        private int currentPage;
        private PriceTable refreshPrice;
        private PriceTable payBuffPrice;

        private void CheckTutorial()
        {
            base.CheckAndStartTutorialFlag(TutorialStep.Tutorial27, null);
        }

        /// <summary>
        /// Yields one frame at a time until either callback sets received, so later steps always
        /// run after the response has been handled, or after the request has failed. On success,
        /// InitStageItem runs inside the callback, before the max-stage comparison below.
        /// </summary>
        private IEnumerator CheckProgress()
        {
            bool received = false;
            Action<JObject> OnChaosForestInfo = delegate (JObject result) {
                if (((JToken) result["chaos_forest_info"]) != null)
                {
                    DataManager.Instance.chaosForest = ((JObject) result["chaos_forest_info"]).ToObject<DC_CHAOS_FOREST_INFO>();
                    this.InitStageItem();
                }
                received = true;
            };
            Action OnFail = delegate {
                received = true;
            };
            NetworkManager.Instance.Request(CMMCMsgType.GetChaosForestInfo, OnChaosForestInfo, OnFail, new object[0]);
            while (!received)
            {
                yield return 0;
                if (received)
                {
                    break;
                }
            }
            // A mismatch means the locally saved stage records are behind the server.
            // RequestStageInfoAll refetches them and stores the new max_stage, so a later visit
            // with equal values goes straight to the tutorial check.
            if (DataManager.Instance.chaosForest.max_forest_id != SaveData.chaosForest.max_stage)
            {
                yield return base.StartCoroutine(this.RequestStageInfoAll());
            }
            else
            {
                this.CheckTutorial();
            }
        }

        /// <summary>
        /// Requests clear records for the stage-ID range start..end and merges each returned entry
        /// into SaveData.chaosForest. The coroutine ends once a response or a failure arrives,
        /// which lets RequestStageInfoAll run its batches one after another.
        /// </summary>
        private IEnumerator GetStageInfo(int start, int end)
        {
            bool received = false;
            Action<JObject> OnSuccess = delegate (JObject result) {
                received = true;
                JArray jarr = (JArray) result["stage_info"];
                for (int i = 0; i < jarr.Count; i++)
                {
                    SaveData.chaosForest.SetStageInfo(jarr[i].ToObject<DC_STAGE_INFO>());
                }
            };
            Action OnFail = delegate
            {
                received = true;
            };
            NetworkManager.Instance.Request(CMMCMsgType.GetStageInfo, OnSuccess, OnFail, new object[] { start, end });
            while (!received)
            {
                yield return 0;
                if (received)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Returns the stage after max_forest_id in table order. When max_forest_id is 0, it
        /// returns the first stage. If max_forest_id is the last stage, or is not found in
        /// extraStages, it is returned unchanged. For example, with IDs [101,102,103] and max 102
        /// this gives 103, and with max 103 it gives 103.
        /// </summary>
        private int GetNextStage()
        {
            int next = DataManager.Instance.chaosForest.max_forest_id;
            if (DataManager.Instance.chaosForest.max_forest_id == 0)
            {
                next = this.extraStages[0].ID;
            }
            else
            {
                int index = this.extraStages.FindIndex(e => e.ID == next);
                if ((index >= 0) && ((index + 1) < this.extraStages.Count))
                {
                    next = this.extraStages[index + 1].ID;
                }
            }
            return next;
        }

        /// <summary>
        /// Clears and rebuilds the page toggles, fills stages page by page in table order, and
        /// opens the page holding the next playable stage. It reads extraStages, which GetNextStage
        /// and IsAvailableStage also use, so it must run before those two.
        /// </summary>
        private void InitStageItem()
        {
            this.pageGrid.transform.RemoveAllChild();
            this.extraStages = ExtraGameModeStage.FindAll(e => e.modeType == 5);
            // Example: with 14 stages, 14/6+1 gives 3 pages. Pages 0 and 1 are full, and page 2
            // holds two IDs followed by four 0 slots.
            int pageCount = (this.extraStages.Count / 6) + 1;
            int itemCount = 0;
            this.stages = new int[pageCount, 6];
            int currentPage = 0;
            int stageID = DataManager.Instance.chaosForest.max_forest_id;
            if (stageID == 0)
            {
                stageID = this.extraStages[0].ID;
            }
            else
            {
                for (int j = 0; j < this.extraStages.Count; j++)
                {
                    if (stageID == this.extraStages[j].ID)
                    {
                        // Mathf.Min keeps the index in range when max_forest_id is already the
                        // last stage, so the last stage is selected again.
                        stageID = this.extraStages[Mathf.Min(j + 1, this.extraStages.Count - 1)].ID;
                        break;
                    }
                }
            }
            for (int i = 0; i < pageCount; i++)
            {
                GameObject obj2 = NGUITools.AddChild(this.pageGrid.gameObject, this.pagePrefab);
                obj2.transform.localScale = Vector3.one;
                // The page's index is stored as its name so that OnPageToggle can read it back
                // with int.Parse.
                obj2.name = i.ToString();
                UIToggle toggle = obj2.GetComponent<UIToggle>();
                EventDelegate.Set(toggle.onChange, new EventDelegate.Callback(this.OnPageToggle));
                for (int j = 0; j < 6; j++)
                {
                    if (itemCount >= this.extraStages.Count)
                    {
                        this.stages[i, j] = 0;
                    }
                    else
                    {
                        this.stages[i, j] = this.extraStages[itemCount++].ID;
                        // Finds the page for the target stage. If no ID matches, currentPage stays
                        // 0.
                        if (stageID == this.stages[i, j])
                        {
                            currentPage = i;
                        }
                    }
                }
            }
            this.pageGrid.Reposition();
            this.SetPage(currentPage);
        }

        /// <summary>
        /// A stage is enterable when its ID is at most max_forest_id + 1, or at most the first
        /// stage's ID before any progress exists. This compares IDs numerically rather than by list
        /// position. For example, with max 102, stage 103 is open and 104 is locked.
        /// </summary>
        private bool IsAvailableStage(int sid)
        {
            int currentStage;
            if (DataManager.Instance.chaosForest.max_forest_id == 0)
            {
                currentStage = this.extraStages[0].ID;
            }
            else
            {
                currentStage = DataManager.Instance.chaosForest.max_forest_id + 1;
            }
            return (sid <= currentStage);
        }

        /// <summary>
        /// Fills the three ranking rows from the keys 1st_, 2nd_ and 3rd_fuid/time. A rank whose
        /// uid is 0 leaves an empty name and a blank time.
        /// </summary>
        private void OnChaosForestRanking(JObject jo)
        {
            for (int i = 0; i < 3; i++)
            {
                long uid = 0L;
                int time = 0;
                string playerName = string.Empty;
                switch (i)
                {
                    case 0:
                        uid = (long) jo["1st_fuid"];
                        time = (int) jo["1st_time"];
                        break;

                    case 1:
                        uid = (long) jo["2nd_fuid"];
                        time = (int) jo["2nd_time"];
                        break;

                    case 2:
                        uid = (long) jo["3rd_fuid"];
                        time = (int) jo["3rd_time"];
                        break;
                }
                if (uid != 0L)
                {
                    // The player's own entry uses their account name. Any other uid is looked up
                    // through FriendGlobals, and when no account is found the name stays empty.
                    if (DataManager.Instance.accountInfo.uid == uid)
                    {
                        playerName = DataManager.Instance.accountInfo.n_name;
                    }
                    else
                    {
                        DC_SIMPLE_ACCOUNT account = Coma.OutGame.Friend.FriendGlobals.getSimpleAccount(uid);
                        if (account != null)
                        {
                            playerName = UIURLLabel.MakeVisitAccountText(account.owner_uid, account.name);
                        }
                    }
                }
                Transform ranking = base.transform.Find("AreaInfo/Ranking/List");
                if (ranking != null)
                {
                    ranking.setText(i.ToString(), playerName);
                    string key = $"{i}/time";
                    if (string.IsNullOrEmpty(playerName))
                    {
                        ranking.localize(key, string.Empty, new object[0]);
                    }
                    else
                    {
                        // Formats the time in seconds as mm:ss. For example, 125 becomes "02" and
                        // "05".
                        int num2 = time / 60;
                        object[] textArray2 = new object[] { num2.ToString("00"), (time % 60).ToString("00") };
                        ranking.localize(key, "UI.Common.Time.MinSec", textArray2);
                    }
                }
            }
        }

        public void OnEnterClick()
        {
            // play_cnt counts entries already used. Once it reaches maxTicket, the game is not
            // started.
            if (DataManager.Instance.chaosForest.play_cnt >= maxTicket)
            {
                ShowMessage(Localization.Get("UI.ChaosForest.NotEnough"), MessageBox.Type.OK, null);
            }
            else
            {
                GameManager.Instance.StartGame(GameModeType.CHAOS_FOREST, GameModeSubType.NONE, true, null, null, this.currentStageID, DataManager.Instance.accountInfo.team_slot1, DataManager.Instance.accountInfo.team_slot2, DataManager.Instance.accountInfo.team_slot3);
            }
        }

        public void OnNextClick()
        {
            // No bounds check is made here. SetPage hides the Next arrow on the last page.
            this.currentPage++;
            this.SetPage(this.currentPage);
        }

        private void OnPageToggle()
        {
            if ((UIToggle.current != null) && UIToggle.current.value)
            {
                // The page index comes from the object name set in InitStageItem.
                int page = int.Parse(UIToggle.current.name);
                this.SetPage(page);
            }
        }

        /// <summary>
        /// After the player confirms, the buff is bought for the current stage. The response
        /// replaces the whole progress object, and the panel is redrawn so the PayBuff button shows
        /// as purchased.
        /// </summary>
        public void OnPayBuffClick()
        {
            this.buyBuffPopup.Show(this.payBuffPrice.price01Num.ToString(), MessageBox.Type.YESNO, delegate (bool result) {
                if (result)
                {
                    NetworkManager.Instance.Request(CMMCMsgType.BuyChaosForestBuff, delegate (JObject obj) {
                        DataManager.Instance.chaosForest = obj["chaos_forest_info"].ToObject<DC_CHAOS_FOREST_INFO>();
                        this.SetStageInformation(this.currentStageID);
                    }, null, new object[] { this.currentStageID });
                }
            });
        }

        public void OnPrevClick()
        {
            // No bounds check is made here. SetPage hides the Prev arrow on page 0.
            this.currentPage--;
            this.SetPage(this.currentPage);
        }

        /// <summary>
        /// After the player confirms, the forest progress is reset. The returned progress replaces
        /// the local copy, saved stage records are cleared and persisted, and the current page is
        /// redrawn with the new lock states.
        /// </summary>
        public void OnRefreshClick()
        {
            ShowMessage(Localization.Format("UI.ChaosForest.Refresh", new object[] { this.refreshPrice.price01Num }), MessageBox.Type.YESNO, delegate (bool result) {
                if (result)
                {
                    NetworkManager.Instance.Request(CMMCMsgType.ResetChaosForest, delegate (JObject obj) {
                        if (((JToken) obj["chaos_forest_info"]) != null)
                        {
                            DataManager.Instance.chaosForest = obj["chaos_forest_info"].ToObject<DC_CHAOS_FOREST_INFO>();
                            SaveData.chaosForest.InitStageTable();
                            SaveData.SaveChaosForest();
                            this.SetPage(this.currentPage);
                        }
                    }, null, new object[0]);
                }
            });
        }

        /// <summary>
        /// Collects stage rows with modeType 5 and IDs up to max_forest_id, then requests their
        /// records ten at a time. For example, 23 rows give (22/10)+1 = 3 batches covering indices
        /// 0-9, 10-19 and 20-22. Each batch sends the first and last stage IDs of its slice.
        /// </summary>
        private IEnumerator RequestStageInfoAll()
        {
            int maxStage = DataManager.Instance.chaosForest.max_forest_id;
            List<StageTable> stageList = new List<StageTable>();
            stageList.AddRange(StageTable.FindAll(e => (e.ID <= maxStage) && (e.modeType == 5)));
            if (stageList.Count > 0)
            {
                int phaseCount = ((stageList.Count - 1) / 10) + 1;
                for (int i = 0; i < phaseCount; i++)
                {
                    int indexStart = i * 10;
                    int indexEnd = Mathf.Min(indexStart + 9, stageList.Count - 1);
                    yield return base.StartCoroutine(this.GetStageInfo(stageList[indexStart].ID, stageList[indexEnd].ID));
                }
            }
            // max_stage is recorded only after every batch has finished, even when a batch failed.
            SaveData.chaosForest.max_stage = DataManager.Instance.chaosForest.max_forest_id;
            SaveData.SaveChaosForest();
            this.CheckTutorial();
        }

        /// <summary>
        /// free_buff and pay_buff are JSON strings keyed by stage ID. A missing key means no free
        /// buffs and no paid buff for that stage.
        /// </summary>
        private void SetBuffInfo(int sid)
        {
            JObject free_bf = JObject.Parse(DataManager.Instance.chaosForest.free_buff);
            JObject pay_bf = JObject.Parse(DataManager.Instance.chaosForest.pay_buff);
            int freeBuffCnt = 0;
            bool paid = false;
            if (((JToken) free_bf[sid.ToString()]) != null)
            {
                freeBuffCnt = (int) free_bf[sid.ToString()];
            }
            if (((JToken) pay_bf[sid.ToString()]) != null)
            {
                paid = ((int) pay_bf[sid.ToString()]) == 1;
            }
            Transform buff = base.transform.Find("AreaInfo/Buff");
            if (buff != null)
            {
                buff.gameObject.SetActive(true);
                // Shows the free buff count out of 5, for example "3/5".
                buff.setText("FreeBuff/Label", $"{freeBuffCnt}/{5}");
                // Once the paid buff is bought (value 1), the button is disabled and the purchased
                // marker is shown.
                buff.SetChildButtonEnabled("PayBuff", !paid);
                buff.setText("PayBuff/Label", this.payBuffPrice.price01Num.ToString());
                buff.SetChildActive("PayBuff/purchased", paid, true);
                ExtraGameModeStage extraStage = ExtraGameModeStage.Get(sid);
                // The free-buff tooltip uses the stage's param01 as an ItemSkillTable ID.
                ItemSkillTable table = ItemSkillTable.Get(extraStage.param01);
                ToolTip tip = buff.FindComponent<ToolTip>("FreeBuff", true);
                tip.SetTooltip(table.itemSkillName, table.itemSkillDescription);
            }
        }

        private void SetPage(int page)
        {
            base.transform.SetChildActive("ChaosForestList/Prev", true, true);
            base.transform.SetChildActive("ChaosForestList/Next", true, true);
            // The Prev and Next arrows are shown first and then each is hidden at its edge. With a
            // single page both are hidden.
            if (page == 0)
            {
                base.transform.SetChildActive("ChaosForestList/Prev", false, true);
            }
            if (page >= (this.pageGrid.transform.childCount - 1))
            {
                base.transform.SetChildActive("ChaosForestList/Next", false, true);
            }
            this.currentPage = page;
            // Marks this page's toggle as selected and then rebuilds the stage grid for the page.
            UIToggle toggle = this.pageGrid.GetChild(page).GetComponent<UIToggle>();
            toggle.value = true;
            this.SetStages(page);
        }

        /// <summary>
        /// Sets currentStageID, which is used later by Enter and the paid-buff purchase. When no
        /// StageTable row exists, the panel is blanked and Enter is disabled with a 0/0 label.
        /// </summary>
        private void SetStageInformation(int sid)
        {
            Transform tr = base.transform.Find("AreaInfo");
            StageTable stage = StageTable.Get(sid);
            this.currentStageID = sid;
            if (stage == null)
            {
                tr.localize("Text_AreaNumber", string.Empty, new object[0]);
                tr.SetChildActive("Reward", false, true);
                tr.SetChildActive("Ranking", false, true);
                tr.SetChildActive("Buff", false, true);
                tr.SetChildButtonEnabled("EnterBTN", false);
                tr.localize("EnterBTN/Label", "UI.Treasure.Enter", new object[] { 0, 0 });
            }
            else
            {
                tr.localize("Text_AreaNumber", stage.stageTitle, new object[0]);
                tr.SetChildActive("Reward", true, true);
                RewardTable table = RewardTable.Get(stage.rewardID);
                RewardTable table2 = RewardTable.Get(stage.rewardID2);
                tr.SetChildActive("Reward/rewardcomplete1", false, true);
                tr.SetChildActive("Ranking", true, true);
                tr.localize("Ranking/Text_Area/MyRecord", "UI.Common.None", new object[0]);
                DC_STAGE_INFO info = SaveData.chaosForest.GetStageInfo(sid);
                if (info != null)
                {
                    // The completion marker for the first reward is shown only when the clear
                    // state is at least 3 and that reward has a type.
                    if ((info.clr_state >= 3) && (table.reward01Type != 0))
                    {
                        tr.SetChildActive("Reward/rewardcomplete1", true, true);
                    }
                    // The personal best time clr_sec is split into minutes and seconds. For
                    // example, 125 gives 2 and 5.
                    object[] textArray1 = new object[] { info.clr_sec / 60, info.clr_sec % 60 };
                    tr.localize("Ranking/Text_Area/MyRecord", "UI.Common.Time.MinSec", textArray1);
                }
                // Slot 0 shows the first reward from rewardID, and slots 1 and 2 show the two
                // rewards from rewardID2.
                this.uiElements.Array_RewardSlot[0].SetReward((GameResourceType) table.reward01Type, table.reward01Num, 1);
                this.uiElements.Array_RewardSlot[1].SetReward((GameResourceType) table2.reward01Type, table2.reward01Num, 1);
                this.uiElements.Array_RewardSlot[2].SetReward((GameResourceType) table2.reward02Type, table2.reward02Num, 1);
                this.SetBuffInfo(sid);
                tr.SetChildButtonEnabled("EnterBTN", this.IsAvailableStage(sid));
                // The Enter label shows remaining tickets out of the maximum. For example, with a
                // maximum of 5 and 2 plays used, it shows 3 of 5.
                tr.localize("EnterBTN/Label", "UI.Treasure.Enter", new object[] { maxTicket - DataManager.Instance.chaosForest.play_cnt, maxTicket });
            }
        }

        /// <summary>
        /// Rebuilds the stage items for one page and skips empty (0) slots. Each item is named by
        /// its stage ID so that OnStageToggle can parse it, and it shows a Locked overlay when
        /// IsAvailableStage is false.
        /// </summary>
        private void SetStages(int page)
        {
            this.stageGrid.transform.RemoveAllChild();
            for (int i = 0; i < 6; i++)
            {
                int sid = this.stages[page, i];
                if (sid != 0)
                {
                    GameObject obj2 = NGUITools.AddChild(this.stageGrid.gameObject, this.stagePrefab);
                    obj2.transform.localScale = Vector3.one;
                    obj2.name = sid.ToString();
                    StageTable table = StageTable.Find(e => e.ID == sid);
                    obj2.transform.SetChildNGUITexture("Texture", table.stageImage);
                    obj2.transform.localize("Text_Area", table.stageTitle, new object[0]);
                    obj2.transform.SetChildActive("Locked", !this.IsAvailableStage(sid), true);
                    obj2.transform.SetChildNGUITexture("Texture", table.stageImage);
                    UIToggle toggle = obj2.GetComponent<UIToggle>();
                    EventDelegate.Set(toggle.onChange, new EventDelegate.Callback(this.OnStageToggle));
                    // Marks the next playable stage as selected when it appears on this page.
                    // OnStageToggle, which is registered just above, is the handler that loads its
                    // details.
                    if (sid == this.GetNextStage())
                    {
                        toggle.value = true;
                    }
                }
            }
            this.stageGrid.Reposition();
        }

        private void OnStageToggle()
        {
            if ((UIToggle.current != null) && UIToggle.current.value)
            {
                // Shows the panel from local data right away. The ranking arrives later through
                // OnChaosForestRanking.
                int sid = int.Parse(UIToggle.current.name);
                this.SetStageInformation(sid);
                NetworkManager.Instance.Request(CMMCMsgType.GetStageRankingInfo, new Action<JObject>(this.OnChaosForestRanking), null, new object[] { sid });
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Both grids are found here so that they are ready before Start's coroutine calls
            // InitStageItem.
            this.pageGrid = base.transform.FindComponent<UIGrid>("ChaosForestList/PageGrid", true);
            this.stageGrid = base.transform.FindComponent<UIGrid>("ChaosForestList/StageGrid", true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Persists stage records on every exit from the scene.
            SaveData.SaveChaosForest();
        }

        protected override void Start()
        {
            base.Start();
            EventManager.Send<SetCurrentScene>(new SetCurrentScene(this, "SelectGameMode", null), false);
            // The refresh and paid-buff prices are PriceTable rows whose IDs are stored in
            // GlobalValueTable entries.
            int priceID = (int) GlobalValueTable.Get(0x25).valueNum;
            this.refreshPrice = PriceTable.Find(e => e.ID == priceID);
            priceID = (int) GlobalValueTable.Get(0x18).valueNum;
            this.payBuffPrice = PriceTable.Find(e => e.ID == priceID);
            base.transform.setText("ChaosForestList/Refresh/price", this.refreshPrice.price01Num.ToString());
            // Stage 0 is the ID used for empty slots. This puts the panel in its blank state until
            // progress loads.
            this.SetStageInformation(0);
            base.StartCoroutine(this.CheckProgress());
        }

        /// <summary>
        /// The base ticket count comes from GlobalValueTable, plus the VIP row's
        /// ticketUPChaosForest bonus when a row matches the account's VIP level. It is computed
        /// again on each read.
        /// </summary>
        public static int maxTicket
        {
            get
            {
                int maxMoveMapCnt = (int) GlobalValueTable.Get(0x19).valueNum;
                VipTable table = VipTable.Find(e => e.vipLevel == DataManager.Instance.accountInfo.vip_lv);
                if (table != null)
                {
                    maxMoveMapCnt += table.ticketUPChaosForest;
                }
                return maxMoveMapCnt;
            }
        }

        [Serializable]
        public struct UIElements
        {
            /// <summary>
            /// SetStageInformation fills indices 0 to 2, so this array needs at least three slots.
            /// </summary>
            [TooltipAttribute("보상 슬롯 (3개)")]
            public RewardSlot[] Array_RewardSlot;
        }
    }
}
