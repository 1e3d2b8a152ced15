/*
 * Popup that lists OAD rewards received, each with its rank and date. It opens when an
 * OAD_OpenRewardReceive event arrives with the list. Pressing OK calls the reward manager's
 * showItemAcquire and then closes the popup.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using Coma.Data;
using Coma.Data.OAD;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Network;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpRewardReceive : PopupBase
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;
            [Tooltip("텍스트 : 안내")]
            public UILabel UILabel_Info;
            [Tooltip("ScrollView")]
            public SBBUIScrollView scrollView;
            [Tooltip("버튼 : 확인")]
            public UIButton UIButton_OK;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// Set by the open event and read by onInitializeItem. It is replaced on each open.
        /// </summary>
        private List<RewardManager.RewardData> dataProvider;
                
        public override void Initialize(bool isAdditiveUI = false)
        {
            // The handler is registered in Initialize, not in Start, so it can fill and show the
            // popup while the popup is still inactive.
            EventManager.Add<OAD_OpenRewardReceive>((e) =>
            {
                dataProvider = e.list;
                // The row count is set before Show, so the list is already sized when the popup
                // appears.
                uiElements.scrollView.SetDataCount(dataProvider == null ? 0 : dataProvider.Count);

                Show();
            });

            // Gives the object a first activation, so its Awake-time setup runs, then leaves it
            // hidden until Show.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            uiElements.UILabel_Title.localize("UI.OAD.RewardReceive.Title");
            uiElements.UILabel_Info.localize("UI.OAD.RewardReceive.Info");

            uiElements.scrollView.onInitializeItem = onInitializeItem;

            uiElements.UIButton_OK.localizeButton("UI.Mine.GetItems");
            EventDelegate.Set(uiElements.UIButton_OK.onClick, () =>
            {
                // showItemAcquire is called before Close.
                Singleton<DataManager>.Instance.oad.rewardManager.showItemAcquire();
                Close();
            });
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 passes null, which clears the row.
            go.GetComponent<PopUpRewardReceiveListItem>().SetData(( index == -1 ) ? null : dataProvider[index]);     
        }
    }
}
