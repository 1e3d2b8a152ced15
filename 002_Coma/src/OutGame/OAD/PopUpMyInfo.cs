/*
 * Shows the player's own OAD information: name, level, score, defense ratio and ranking, plus tabs
 * for the defense log, offense log, ranking and reward info. An OAD_OpenMyInfo event shows the
 * popup, selects the defense-log tab and refreshes the labels. Selecting a tab toggles its content
 * and triggers the server requests that tab needs. Per-instance flags keep each request to once
 * per opening. The log and ranking requests chain into each other, so opening either fetches both.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Friend;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// <see cref="OADConst.PopUpMyInfoPrefabName"/>
    /// </summary>
    public class PopUpMyInfo : PopupBase
    {
        [Serializable]
        public struct TabData
        {
            [Tooltip("탭 타입")]
            public TabType tabType;

            [Tooltip("탭 버튼")]
            public UIButton tabButton;

            [Tooltip("탭 내용")]
            public GameObject tabContent;
        }

        /// <summary>
        /// None means no tab is selected. afterClose sets it so that selecting LogDefense on the
        /// next open is not ignored as a repeat.
        /// </summary>
        public enum TabType
        {
            None,
            LogDefense,
            LogOffense,
            Ranking,
            RewardInfo,
        }

        [Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;

            [Tooltip("ScrollView")]
            public SBBUIScrollView ScrollView;

            [Tooltip("버튼 : 닫기")]
            public UIButton UIButton_Close;

            /// <summary>
            /// Each entry pairs a tab type with its button and its content object; the tab's
            /// localization key is built from the type name.
            /// </summary>
            [Tooltip("탭 데이터")]
            public TabData[] Array_TabData;


            [Tooltip("내 정보")]
            public UIMyInfo myInfo;
        }

        [Serializable]
        public struct UIMyInfo
        {
            [Tooltip("텍스트 : 이름")]
            public UILabel UILabel_UserName;

            [Tooltip("텍스트 : 레벨")]
            public UILabel UILabel_Level;

            [Tooltip("텍스트 : 점수")]
            public UILabel UILabel_Score;

            [Tooltip("텍스트 : 방어율 제목")]
            public UILabel UILabel_DefensePercentTitle;

            [Tooltip("텍스트 : 방어률 값")]
            public UILabel UILabel_DefensePercentValue;

            [Tooltip("텍스트 : 순위 제목")]
            public UILabel UILabel_RankingTitle;

            [Tooltip("텍스트 : 순위 값")]
            public UILabel UILabel_RankingValue;
        }

        // ------------------------------------------------------------
        #region Inspector

        #region Struct

        #endregion

        #region Variable

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Variable

        private TabType selectedTabType;
        /// <summary>
        /// These flags stay true until the matching request's completion callback clears them, so
        /// each server request runs at most once until afterClose resets it.
        /// </summary>
        private bool firstLog = true;
        private bool firstRanking = true;
        private bool firstRewardInfo = true;

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Implement Unity

        #region Initialize

        public override void Initialize(bool isAdditiveUI = false)
        {
            // Show comes before tab selection, so selecting a tab can activate content and start
            // requests on a visible popup.
            EventManager.Add<OAD_OpenMyInfo>(e =>
            {
                this.Show();
                this.setSelectedTabType(TabType.LogDefense);
                this.updateText();
            });

            // Activating once makes Unity run Awake now, and deactivating again keeps the popup
            // hidden; Start is deferred until the popup is active for a frame.
            base.gameObject.SetActive(true);
            base.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            ZENMETORTextUtil.localize(this.uiElements.UILabel_Title, "UI.Common.MyInfo");

            ZENMETORTextUtil.localize(this.uiElements.myInfo.UILabel_DefensePercentTitle, "Glossary.DefenseRatio");
            ZENMETORTextUtil.localize(this.uiElements.myInfo.UILabel_RankingTitle, "Glossary.Ranking");

            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Close, "UI.Common.Ok");
            EventDelegate.Set(this.uiElements.UIButton_Close.onClick, () =>
            {
                this.Close();
            });

            // For example, a tab of type Ranking gets the key "UI.OAD.MyInfo.TabType.Ranking".
            for(int i = 0, iCount = this.uiElements.Array_TabData.Length; i < iCount; i++)
            {
                // tabData is declared inside the loop, so each click handler captures its own copy
                // and selects its own tab.
                TabData tabData = this.uiElements.Array_TabData[i];
                ZENMETORTextUtil.localizeButton(tabData.tabButton, string.Format("UI.OAD.MyInfo.TabType.{0}", tabData.tabType.ToString()));
                EventDelegate.Set(tabData.tabButton.onClick, () =>
                {
                    this.setSelectedTabType(tabData.tabType);
                });
            }

            // Name and level are set only here in Start, so they are not refreshed when the popup
            // reopens.
            this.uiElements.myInfo.UILabel_UserName.text = Singleton<DataManager>.Instance.accountInfo.n_name;
            ZENMETORTextUtil.localize(this.uiElements.myInfo.UILabel_Level,
                "Glossary.Common.Level",
                Singleton<DataManager>.Instance.accountInfo.lv);

            // Returns early if the open event already selected LogDefense.
            this.setSelectedTabType(TabType.LogDefense);

            // Registered once in Start; every ranking data change updates the score, ratio and
            // ranking labels, even while the popup is hidden.
            EventManager.Add<OAD_RankingDataChanged>(e =>
            {
                this.updateText();
            });

            this.updateText();
        }

        /// <summary>
        /// Resets the selection and the log and ranking flags so the next open fetches them again.
        /// firstRewardInfo is not reset, so reward info is fetched once per instance.
        /// </summary>
        protected override void afterClose()
        {
            this.setSelectedTabType(TabType.None);
            this.firstLog = true;
            this.firstRanking = true;
        }

        #endregion

        // ------------------------------------------------------------
        #region Update Screen

        private void updateText()
        {
            ZENMETORTextUtil.localize(this.uiElements.myInfo.UILabel_Score,
                "UI.OAD.Common.Score",
                ZENMETORTextUtil.currencyFormat(Singleton<DataManager>.Instance.oad.myInfo.getScore()));
            // "P2" formats a ratio as a percentage with two decimals, so 0.1234 shows as about
            // "12.34 %", depending on culture.
            this.uiElements.myInfo.UILabel_DefensePercentValue.text =
                Singleton<DataManager>.Instance.oad.myInfo.getDefenseRatio().ToString("P2");

            long myRanking = Singleton<DataManager>.Instance.oad.history.myRanking;
            // A ranking of -1 means the player has no ranking, which is shown as localized text
            // instead of a number.
            if (myRanking == -1)
            {
                ZENMETORTextUtil.localize(this.uiElements.myInfo.UILabel_RankingValue, "UI.ArenaRank.NoRanking");
            }
            else
            {
                ZENMETORTextUtil.setText(this.uiElements.myInfo.UILabel_RankingValue, myRanking.ToString());
            }
        }

        /// <summary>
        /// Selecting the current tab does nothing. Otherwise the visuals update first and the
        /// server request follows.
        /// </summary>
        private void setSelectedTabType(TabType tabType)
        {
            if (tabType == this.selectedTabType)
            {
                return;
            }
            this.selectedTabType = tabType;
            this.updateBySelectedTabType();
            this.requestToServerBySelectedTabType();
        }

        private void requestToServerBySelectedTabType()
        {
            // Both log tabs share one request; None and unknown types request nothing.
            switch (this.selectedTabType)
            {
                case TabType.LogDefense:
                case TabType.LogOffense:
                    this.requestLog();
                    break;
                case TabType.Ranking:
                    this.requestRanking();
                    break;
                case TabType.RewardInfo:
                    this.requestRewardInfo();
                    break;
            }
        }

        private void updateBySelectedTabType()
        {
            for (int i = 0, iCount = this.uiElements.Array_TabData.Length; i < iCount; i++)
            {
                if (this.uiElements.Array_TabData[i].tabType == this.selectedTabType)
                {
                    // Only the selected tab's toggle is set here; other tabs just have their
                    // content hidden.
                    this.uiElements.Array_TabData[i].tabButton.GetComponent<UIToggle>().value = true;
                    this.uiElements.Array_TabData[i].tabContent.SetActive(true);
                }
                else
                {
                    this.uiElements.Array_TabData[i].tabContent.SetActive(false);
                }
            }
        }

        private void requestLog()
        {
            if (this.firstLog)
            {
                // After the log arrives, the ranking is requested too. The ranking callback calls
                // requestLog again, which is then a no-op because firstLog is already false.
                Singleton<NetworkManager>.Instance.oad.Request_AccountOadLog(() =>
                {
                    this.firstLog = false;
                    this.requestRanking();
                });
            }
        }

        private void requestRanking()
        {
            if (this.firstRanking)
            {
                // The mirror of requestLog: after the ranking arrives, the log is requested, so
                // opening the ranking tab also loads both.
                Singleton<NetworkManager>.Instance.oad.Request_OadRankingListRequest(() =>
                {
                    this.firstRanking = false;
                    this.requestLog();
                });
            }
        }

        private void requestRewardInfo()
        {
            if (this.firstRewardInfo)
            {
                // Reward info is requested independently of the log and ranking chain.
                Singleton<NetworkManager>.Instance.oad.Request_OadRewardMD5(() =>
                {
                    this.firstRewardInfo = false;
                });
            }
        }

        #endregion

        #endregion
        // ------------------------------------------------------------
    }
}
