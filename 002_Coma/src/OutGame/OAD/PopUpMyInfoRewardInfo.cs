/*
 * Shows the OAD reward table for a chosen day of the week. Seven day buttons pick the day, and a
 * scroll view lists the reward brackets. Each row is given the selected day so it shows that day's
 * rewards. The reward list is reloaded and re-sorted on OAD_RewardInfoChanged. Each time the panel
 * is enabled, the selection jumps to the account's current local day.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using Coma.Data;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.UILogicEvent;
using Coma.Network;
using Coma.Utility;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoRewardInfo : ZENMETORContainerBase
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("요일 버튼 (7개)")]
            public UIButton[] Array_DayButton;
            [Tooltip("ScrollView")]
            public SBBUIScrollView ScrollView;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// -1 matches no button, so the first selectDay call always applies and refreshes the
        /// screen.
        /// </summary>
        private int selectedDay = -1;

        /// <summary>
        /// The reward list is shared by the sort, the row count and onInitializeItem. It is sorted
        /// in place on the list returned by DataManager.
        /// </summary>
        private List<DC_OAD_REWARD> dataProvider;

        void Start()
        {
            // Buttons are indexed 0–6 to match DayOfWeek values, Sunday = 0. The loop expects at
            // least seven buttons.
            for (int i = 0; i < 7; i++) 
            {
                // A per-iteration copy, so each click handler captures its own day and not the
                // loop variable's final value.
                int day = i;
                uiElements.Array_DayButton[i].localizeButton(string.Format("UI.Common.DayOfWeek.Short.{0}", day));
                EventDelegate.Set(uiElements.Array_DayButton[i].onClick, () => 
                {
                    selectDay(day);
                } );
            }

            uiElements.ScrollView.onInitializeItem = onInitializeItem;

            updateData();

            EventManager.Add<OAD_RewardInfoChanged>(( e ) => 
            {
                updateData();
            } );
        }

        /// <summary>
        /// Unity runs OnEnable before Start, so the first time this runs dataProvider is still null
        /// and the list shows 0 rows until updateData runs.
        /// </summary>
        void OnEnable()
        {
            updateDay();
        }

        private void updateDay()
        {
            int day = (int)Singleton<NetworkManager>.Instance.AccountLocalTime.DayOfWeek;
            selectDay(day);
        }

        private void updateData() 
        {
            dataProvider = Singleton<DataManager>.Instance.oad.rewardInfo.getRewardList();

            if (dataProvider != null && dataProvider.Count > 0)
            {
                // Sorts by rankFrom ascending, but an entry with rankFrom 0 goes after all the
                // others. For example, rankFrom values [0, 11, 1] become [1, 11, 0].
                dataProvider.Sort((x, y) =>
                {
                    int result = x.rankFrom.CompareTo(y.rankFrom);

                    if (result == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        if (x.rankFrom == 0)
                        {
                            return 1;
                        }
                        else if (y.rankFrom == 0)
                        {
                            return -1;
                        }

                        return result;
                    }
                });
            }

            updateScreen();
        }

        private void selectDay(int day) 
        {
            // Picking the day that is already selected does nothing, so re-enabling on the same
            // day causes no refresh.
            if (day == selectedDay)
                return;

            selectedDay = day;
            updateScreen();
        }

        private void updateScreen() 
        {
            // SetDataCount rebuilds the rows, so they pick up the new selectedDay.
            updateDataProvider();
            updateButtonHighlight();
        }

        private void updateDataProvider()
        {
            uiElements.ScrollView.SetDataCount(dataProvider == null ? 0 : dataProvider.Count);
        }

        private void updateButtonHighlight()
        {
            for (int i=0; i<7; i++) 
            {                
                // Each button's "selection" child is shown only on the selected day's button.
                uiElements.Array_DayButton[i].transform.SetChildActive("selection", i == selectedDay);
            }
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // selectedDay is passed along so the row reads that day's reward column. An index of
            // -1 passes null, which resets the row.
            go.GetComponent<PopUpMyInfoRewardInfoListItem>().SetData(( index == -1 ) ? null : dataProvider[index], selectedDay);
        }
    }
}
