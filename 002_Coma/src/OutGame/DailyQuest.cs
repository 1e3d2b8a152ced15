/*
 * Drives the daily quest screen: it shows the remaining daily attempts and blood stone balance,
 * fills each quest card from the comma-separated stage ids on the account, and counts down to the
 * next free refresh. Start reads the fee and wires the buttons, then opens either the store popup
 * or the quest list. UpdateDailyInfo restarts the countdown, and each tick flips isRefreshCool,
 * which swaps the free and paid refresh buttons. A successful refresh stores the new server time,
 * rebuilds the cards and restarts the countdown, while account update events refresh the counters.
 */
namespace Coma.OutGame
{
    using Coma.Data;
    using Coma.Game;
    using Coma.Game.GUI;
    using Coma.Network;
    using Coma.OutGame.Event;
    using Coma.Utility;
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class DailyQuest : OutGameScene
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        public GameObject rewardPrefab;
        public GameObject questList;
        private StorePopup storePopup;

        /// <summary>
        /// Seconds left until a free refresh, set from server time and then reduced locally by one
        /// second per timer tick.
        /// </summary>
        private TimeSpan remainTime;
        /// <summary>
        /// 갱신 가능한 상태인지 확인
        /// </summary>
        private bool _isRefreshCool;
        /// <summary>
        /// The setter touches the UI only when the value changes, so RemainTimer can assign it
        /// every second cheaply; true shows the paid button and hides the free one.
        /// </summary>
        private bool isRefreshCool
        {
            get { return _isRefreshCool; }
            set
            {
                if (value != _isRefreshCool)
                {
                    _isRefreshCool = value;

                    uiElements.GameObject_RefreshFree.SetActive(!_isRefreshCool);
                    uiElements.GameObject_RefreshFee.SetActive(_isRefreshCool);
                }
            }
        }

        /// <summary>
        /// Cost of a paid refresh; it stays 0 when no price row is found, and then a click during
        /// cooldown does nothing.
        /// </summary>
        private int refreshFee;

        #region Unity Functions
        /// <summary>
        /// Subscribes in Awake so account updates sent during scene setup already reach
        /// UpdateDailyInfo.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
        }

        protected override void Start()
        {
            base.Start();

            // 가장 먼저 SelectGameMode 로 잡아두는 과정 필요
            EventManager.Send(new SetCurrentScene(this, "SelectGameMode"));

            // The backing field starts false, so this assignment is a real change and forces the
            // paid button on until the first timer tick decides otherwise.
            isRefreshCool = true;
            UpdateDailyInfo();
            CheckAndStartTutorialFlag(TutorialStep.Tutorial25, null);

            int npcPriceId = (int)GlobalValueTable.Get(18).valueNum;
            PriceTable priceTable = PriceTable.Get(npcPriceId);
            if (priceTable != null)
            {
                refreshFee = priceTable.price01Num;
            }

            ZENMETORTextUtil.localize(uiElements.UILabel_RefreshFree, "UI.DailyQuest.Button.RefreshFree");
            ZENMETORTextUtil.localize(uiElements.UILabel_RefreshFee, "UI.DailyQuest.Button.RefreshFee");
            uiElements.UILabel_RefreshFeePrice.text = ZENMETORTextUtil.currencyFormat(refreshFee);

            // Both buttons share one handler; OnRefreshClick chooses free or paid from
            // isRefreshCool, not from which button was pressed.
            EventDelegate.Set(uiElements.UIButton_RefreshFree.onClick, () => OnRefreshClick() );
            EventDelegate.Set(uiElements.UIButton_RefreshFee.onClick, () => OnRefreshClick() );

            
            // A "BloodStoneStore" tab parameter opens the store instead of building the quest
            // list; any other tab name does neither.
            if (param != null && param.Contains("TabName"))
            {
                string tabName = param.Get<string>("TabName");
                if (tabName.Equals("BloodStoneStore"))
                {
                    OnStoreClick();
                }
            }
            else
            {
                SetQuestList();
            }
        }
        #endregion Unity Functions

        #region Private Functions
        private void UpdateDailyInfo()
        {
            int dailyLimit = (int)GlobalValueTable.Get(16).valueNum;
            // Shows attempts left against the daily limit as two digits each, e.g. limit 5 with 2
            // used gives "03 / 05".
            questList.transform.SetChildLabelText("Text_count", string.Format("{0} / {1}", (dailyLimit - DataManager.Instance.accountInfo.day_qst_cnt).ToString("00"), dailyLimit.ToString("00")));
            transform.SetChildLabelText("Information/BloodStone/Text_count", DataManager.Instance.accountInfo.b_stone.ToString("N0"));
            SetReminTime();
        }

        private void SetReminTime()
        {
            float dday = GlobalValueTable.Get(17).valueNum;
            // The free refresh time is the last refresh time plus the configured number of
            // seconds, measured against server UTC rather than the device clock.
            DateTime endTime = DataManager.Instance.accountInfo.day_qst_time1.AddSeconds((double)dday);
            TimeSpan remindTime = endTime - NetworkManager.Instance.ServerUtcNow;
            remainTime = remindTime;
            // 문법 중요!
            CancelInvoke("RemainTimer");
            // Cancelling first keeps a single repeating timer; otherwise each refresh or account
            // update would add another one and the countdown would drop several seconds per tick.
            InvokeRepeating("RemainTimer", 0.0f, 1);
        }

        /// <summary>
        /// Runs once per second, starting immediately, so the first tick already removes one second
        /// from the computed span.
        /// </summary>
        private void RemainTimer()
        {
            remainTime -= new TimeSpan(0, 0, 1);
            if ((int)remainTime.TotalSeconds <= 0)
            {
                uiElements.UILabel_DelayForFreeRefresh.text = string.Empty;
                CancelInvoke("RemainTimer");
                isRefreshCool = false;
            }
            else
            {
                // Only the Minutes and Seconds components are shown, so a span of 1:05:03 reads
                // "05:03".
                uiElements.UILabel_DelayForFreeRefresh.text = string.Format("{0}:{1}", remainTime.Minutes.ToString("00"), remainTime.Seconds.ToString("00"));
                isRefreshCool = true;
            }
        }
        #endregion Private Functions

        #region UI Events
        /// <summary>
        /// Closes any open store popup so the list and the store are never shown together.
        /// </summary>
        private void SetQuestList()
        {
            questList.SetActive(true);

            if (storePopup != null)
            {
                storePopup.Close();
            }

            ZENMETORTextUtil.localize(transform, "Information/StoreBTN/Label", "UI.DailyQuest.BloodStoneStore");
            UIGrid grid = transform.FindComponent<UIGrid>("Select_Quests/grid");

            if (grid == null)
            {
                return;
            }

            List<Transform> childList = grid.GetChildList();

            // The i-th stage id goes to the i-th grid child, so the order of ids decides which
            // card shows which quest.
            string[] dailyArr = DataManager.Instance.accountInfo.day_qst_sids.Split(new char[] { ',' });
            for (int i = 0; i < childList.Count; i++)
            {
                SetQuestItem(int.Parse(dailyArr[i]), childList[i]);
            }
        }

        /// <summary>
        /// Fills one quest card from its stage row, or blanks it when the id has no row.
        /// </summary>
        private void SetQuestItem(int sid, Transform node)
        {
            ExtraGameModeStage data = ExtraGameModeStage.Get(sid);
            GradeStars uiStar = node.FindComponent<GradeStars>("GradeStars");

            if (data == null)
            {
                // Null text clears the title and description so stale content from an earlier
                // refresh does not remain.
                ZENMETORTextUtil.localize(node, "Text_Title", (string)null);          // 제목
                ZENMETORTextUtil.localize(node, "MapFrame/Description", (string)null); // 설명

                Transform rewardNode = node.Find("Reward");
                for (int i = 0; i < rewardNode.childCount; ++i)
                {
                    Transform rewardParent = rewardNode.GetChild(i);
                    if (rewardParent != null)
                    {
                        rewardParent.RemoveAllChild();
                    }
                }

                uiStar.Value = 0;
                return;
            }

            ZENMETORTextUtil.localize(node, "Text_Title", data.modeStageTitle); // 제목
            ZENMETORTextUtil.localize(node, "MapFrame/Description", data.modeStageDescription); // 설명
            node.SetChildNGUITexture("MapFrame/Texture", data.selectStageImage);

            // Rewards are keyed by the stage ID and fill the first three children of the Reward
            // node in order.
            RewardTable rewardTable = RewardTable.Get(data.ID);
            Transform parentNode = node.Find("Reward");
            if (rewardTable != null && parentNode != null)
            {
                SetReward(parentNode.GetChild(0), rewardTable.reward01Type, rewardTable.reward01Num);
                SetReward(parentNode.GetChild(1), rewardTable.reward02Type, rewardTable.reward02Num);
                SetReward(parentNode.GetChild(2), rewardTable.reward03Type, rewardTable.reward03Num);
            }

            var uiButton = node.GetComponentInChildren<UIButton>();
            if (uiButton != null)
            {
                uiButton.transform.SetButtonOnClickHandler(OnProceedButton);
                // The button is named with the stage ID so OnProceedButton can read the id back
                // from UIButton.current.
                node.GetComponentInChildren<UIButton>().name = data.ID.ToString();
            }

            uiStar.Value = data.param01;
        }

        /// <summary>
        /// Puts one reward icon in a slot, leaving the slot empty when the type is 0 or a required
        /// component is absent.
        /// </summary>
        private void SetReward(Transform parent, int type, int num)
        {
            // Clearing first stops icons from stacking when the list is rebuilt after a refresh.
            parent.RemoveAllChild();

            if (type == 0)
            {
                return;
            }

            if (rewardPrefab == null)
            {
                return;
            }
            var rewardObj = NGUITools.AddChild(parent.gameObject, rewardPrefab);
            if (rewardObj == null)
            {
                return;
            }

            rewardObj.transform.localPosition = Vector3.zero;
            rewardObj.transform.localScale = Vector3.one;

            RewardSlot rewardSlot = rewardObj.GetComponent<RewardSlot>();
            if (rewardSlot == null)
            {
                return;
            }

            rewardSlot.SetReward((GameResourceType)type, num, 1);
            rewardSlot.SetScale(0.7f);
        }
        #endregion UI Events

        #region Event Listener
        /// <summary>
        /// During cooldown a refresh costs currency and asks for confirmation, sending 1 as the
        /// last request argument; otherwise it is free and sends 0.
        /// </summary>
        private void OnRefreshClick()
        {
            if (isRefreshCool)
            {
                if (refreshFee > 0)
                {
                    SceneBase.ShowMessage(Localization.Format("UI.DailyQuest.RefreshCash", refreshFee), MessageBox.Type.YESNO, (response) =>
                    {
                        if (response)
                        {
                            NetworkManager.Instance.Request(CMMCMsgType.RefreshDailyQuest, OnSuccessRefreshDailyQuest, null, 1);
                        }
                    });
                }
            }
            else
            {
                NetworkManager.Instance.Request(CMMCMsgType.RefreshDailyQuest, OnSuccessRefreshDailyQuest, null, 0);

            }
        }

        /// <summary>
        /// Stores the new refresh time from the response, rebuilds the cards and restarts the
        /// countdown from that time.
        /// </summary>
        private void OnSuccessRefreshDailyQuest(JObject result)
        {
            DataManager.Instance.accountInfo.day_qst_time1 = DataExtensions.ConvertToUTC(result["day_qst_time1"]);
            SetQuestList();
            SetReminTime();
        }

        /// <summary>
        /// Creates the popup once under the current scene and reuses it on later clicks.
        /// </summary>
        public void OnStoreClick()
        {
            if (storePopup == null)
            {
                var go = NGUITools.AddChild(SceneBase.currentScene.gameObject, uiElements.storePopupPrefab);
                storePopup = go.GetComponent<StorePopup>();
            }

            storePopup.Show(ShopType.BloodStone);
        }
        #endregion Event Listener

        #region Event Handler
        private void OnUpdateAccountInfo(UpdateAccountInfo data)
        {
            UpdateDailyInfo();
        }

        private void OnProceedButton()
        {
            // Relies on SetQuestItem having renamed the clicked button to its stage ID.
            int dailyGameSid = int.Parse(UIButton.current.name);
            GameManager.Instance.StartGame(GameModeType.DAILY_QUEST, GameModeSubType.NONE, true, null, null, new object[] { dailyGameSid });
        }
        #endregion Event Handler

        /// <summary>
        /// Serialized so the inspector can assign the refresh buttons, labels and popup prefab.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("갱신 버튼(무료) 영역")]
            public GameObject GameObject_RefreshFree;
            [Tooltip("갱신 버튼(유료) 영역")]
            public GameObject GameObject_RefreshFee;

            [Tooltip("갱신 버튼(무료)")]
            public UIButton UIButton_RefreshFree;
            [Tooltip("텍스트 : 갱신 버튼(무료)")]
            public UILabel UILabel_RefreshFree;
            [Tooltip("갱신 버튼(유료)")]
            public UIButton UIButton_RefreshFee;
            [Tooltip("텍스트 : 갱신 버튼(유료)")]
            public UILabel UILabel_RefreshFee;
            [Tooltip("텍스트 : 갱신 버튼(유료) 가격")]
            public UILabel UILabel_RefreshFeePrice;
            [Tooltip("텍스트 : 무료 갱신 딜레이")]
            public UILabel UILabel_DelayForFreeRefresh;

            [Tooltip("상점 팝업 프리팹")]
            public GameObject storePopupPrefab;
        }
    }
}
