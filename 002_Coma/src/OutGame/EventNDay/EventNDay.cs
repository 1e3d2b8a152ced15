/*
 * Runs the server-open day-event popup: a scrolling list of days, up to three condition-type tabs
 * for the selected day, and a scrolling list of that tab's reward rows. dataUpdate groups the
 * shared settings by day and then by condition type. It fills the day list, selects the first day
 * and sets the title and deadline labels. Selecting a day rebuilds the tabs and selects tab 0, and
 * selecting a tab points rewardList at that group for the reward scroll view. Day clicks, new
 * settings and reward claims arrive as events; new settings rebuild everything, while reward
 * claims only redraw flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.UI;
using Coma.Utility;

namespace Coma.OutGame.EventNDay
{
    public class EventNDay : PopupBase
    {

        #region - Constants

        /// <summary>
        /// Number of tab buttons the popup lays out. Button_Tab must hold at least this many,
        /// because Start indexes it up to TAB_COUNT - 1. Condition types past the third for a day
        /// get no tab.
        /// </summary>
        private const int TAB_COUNT = 3;

        #endregion


        #region - Types

        [Serializable]
        public struct UIElements
        {

            [Tooltip("제목")]
            public UILabel Label_Title;

            [Tooltip("닫기 버튼")]
            public UIButton Button_Close;

            [Tooltip("날짜 스크롤 목록")]
            public UI.Component.SBBUIScrollView ScrollView_Day;

            [Tooltip("이벤트 종료 시각 : 제목")]
            public UILabel Label_EventEndTimeTitle;

            [Tooltip("이벤트 종료 시각 : 값")]
            public UILabel Label_EventEndTimeValue;

            [Tooltip("보상 수령 종료 시각 : 제목")]
            public UILabel Label_RewardEndTimeTitle;

            [Tooltip("보상 수령 종료 시각 : 값")]
            public UILabel Label_RewardEndTimeValue;

            [Tooltip("탭 (3개)")]
            public UIButton[] Button_Tab;

            [Tooltip("보상 스크롤 목록")]
            public UI.Component.SBBUIScrollView ScrollView_Reward;

        }

        #endregion


        #region - UI

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion


        #region - Private Fields

        /// <summary>
        /// Distinct days found in the settings, sorted ascending. The day scroll view indexes this
        /// list by item index.
        /// </summary>
        private List<int> dayList;
        /// <summary>
        /// Condition types of the selected day, in the nested dictionary's key order; tab i shows
        /// tabArray[i]. It is null while no day is selected.
        /// </summary>
        private int[] tabArray;
        /// <summary>
        /// -1 means no day is selected; selectDay and selectTab both check against it.
        /// </summary>
        private int selectedDay = -1;
        /// <summary>
        /// An index into tabArray, not a condition type. A value of -1 lets the next selectTab call
        /// go through even for index 0.
        /// </summary>
        private int selectedTab = -1;

        /// <summary>
        /// Settings grouped by day and then by condition type, rebuilt from scratch by each
        /// dataUpdate.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>>> wholeDataDic;
        /// <summary>
        /// Settings of the selected day and tab, indexed by the reward scroll view. It is null when
        /// no tab is selected.
        /// </summary>
        private List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> rewardList;

        #endregion


        #region - Initialize

        /// <summary>
        /// Handlers are registered here rather than in Start, so open and update events reach the
        /// popup while it is still hidden.
        /// </summary>
        public override void Initialize(bool isAdditiveUI = false)
        {
            EventManager.Add<UILogicEvent.Event_EventListChanged>(OnEventListChanged);
            EventManager.Add<UILogicEvent.EventNDay_Open>(OnOpen);
            EventManager.Add<UILogicEvent.EventNDay_DateUpdate>(OnDateUpdate);
            EventManager.Add<UILogicEvent.EventNDay_Refresh>(OnRefresh);
            EventManager.Add<UILogicEvent.EventNDay_SelectDay>(OnSelectDay);

            // Activating and then deactivating lets Unity run the object's Awake and OnEnable
            // once, while leaving the popup hidden.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_EventEndTimeTitle, "UI.EventNDay.EventExpire");
            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_RewardEndTimeTitle, "UI.EventNDay.RewardExpire");

            uiElements.ScrollView_Day.onInitializeItem = onInitializeItemDay;
            uiElements.ScrollView_Reward.onInitializeItem = onInitializeItemReward;

            for (int i = 0; i < TAB_COUNT; ++i)
            {
                UIButton item = uiElements.Button_Tab[i];
                // The index is copied on each pass because a for-loop variable is shared, so
                // without the copy every lambda would see the final value.
                int index = i;
                EventDelegate.Set(item.onClick, () => { selectTab(index); } );
            }

            EventDelegate.Add(uiElements.Button_Close.onClick, () => { Close(); });

            dataUpdate();
        }

        #endregion


        #region - Private Methods

        /// <summary>
        /// Rebuilds all data after showing the popup, so it reflects settings that arrived while it
        /// was closed.
        /// </summary>
        private void _Show()
        {
            Show(null);

            dataUpdate();
        }

        /// <summary>
        /// Passing 0 to setLastDay only clears the title and the two end-time labels.
        /// </summary>
        private void reset()
        {
            resetDaySelection();
            setLastDay(0);
        }

        private void setTabProps(int index, string key, bool hasReward)
        {
            if (index < 0 || index > uiElements.Button_Tab.Length-1)
            {
                return;
            }

            UIButton tab = uiElements.Button_Tab[index];

            tab.gameObject.SetActive(true);

            tab.transform.SetChildActive("alarm", hasReward);

            Coma.Utility.ZENMETORTextUtil.localizeButton(tab, key);
        }

        private void resetTabProps(int index)
        {
            if (index < 0 || index > uiElements.Button_Tab.Length-1)
            {
                return;
            }

            UIButton tab = uiElements.Button_Tab[index];

            tab.transform.SetChildActive("alarm", false);

            Coma.Utility.ZENMETORTextUtil.localizeButton(tab);

            tab.gameObject.SetActive(false);
        }

        private void setLastDay(int day)
        {
            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Title);
            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_EventEndTimeValue);
            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_RewardEndTimeValue);

            // The labels are cleared above, so a day of 0 or less, or a missing end date, leaves
            // them empty.
            if (day > 0)
            {
                Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Title, "UI.EventNDay.Title", day);

                DateTime? endDay = EventNDayGlobals.data.getEventEndDate();
                if (endDay != null)
                {
                    Coma.Utility.ZENMETORTextUtil.setDateTimeFormat(uiElements.Label_EventEndTimeValue, endDay.Value);

                    // For example, with days 1 to 7 the event ends 7 days after the reset time
                    // before server open. If the table value is 3, the reward deadline falls 10
                    // days after that reset time.
                    int rewardableDays = (int)Data.GlobalValueTable.Get(1000).valueNum;
                    endDay = endDay.Value.AddDays(rewardableDays);

                    Coma.Utility.ZENMETORTextUtil.setDateTimeFormat(uiElements.Label_RewardEndTimeValue, endDay.Value);
                }
            }
        }

        private void resetDaySelection()
        {
            selectedDay = -1;

            resetTabSelection();

            tabArray = null;

            for (int i = 0; i < TAB_COUNT; ++i)
            {
                resetTabProps(i);
            }
        }

        private void selectDay(int day)
        {
            // A day missing from the grouped data clears the selection instead of keeping the old
            // one.
            if (!wholeDataDic.ContainsKey(day))
            {
                resetDaySelection();
                return;
            }

            // Selecting the current day again keeps its current tab.
            if (day == selectedDay)
            {
                return;
            }

            selectedDay = day;

            // Redraws the day cells so the selection mark moves to the new day.
            uiElements.ScrollView_Day.Refresh(true);

            // This must run before tabArray is replaced. It sets selectedTab to -1, so
            // selectTab(0) below is not skipped as already selected.
            resetTabSelection();

            Dictionary<int, List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>> dic = wholeDataDic[selectedDay];
            tabArray = dic.Keys.ToArray();

            int tabCount = tabArray.Length;

            updateTabProps();

            if (tabCount > 0)
            {
                selectTab(0);
            }
        }

        private void updateTabProps()
        {
            int tabCount = (tabArray == null) ? 0 : tabArray.Length;
            for (int i = 0; i < TAB_COUNT; ++i)
            {
                if (i < tabCount)
                {
                    bool tabHasReward = EventNDayGlobals.data.checkHasRewardInDayAndType(selectedDay, tabArray[i]);
                    // The key ends in the enum name of the condition type, for example
                    // Name.STAGE_CLEAR. An undefined value formats as its number.
                    setTabProps(i, string.Format("UI.EventNDay.ServerOpenEventConditionType.Name.{0}", (ServerOpenEventConditionType)tabArray[i]), tabHasReward);
                }
                else
                {
                    resetTabProps(i);
                }
            }

        }

        private void resetTabSelection()
        {
            selectedTab = -1;

            // Checks the first tab's toggle as the default look, even though no tab is selected in
            // the data.
            _selectTab(0);

            rewardList = null;

            uiElements.ScrollView_Reward.SetDataCount(0);
        }

        private void selectTab(int index)
        {
            if (selectedDay == -1)
            {
                resetTabSelection();
                return;
            }

            // The bound is tabArray rather than TAB_COUNT, so a tab with no condition type behind
            // it clears the selection.
            if (index < 0 || index > tabArray.Length - 1)
            {
                resetTabSelection();
                return;
            }

            if (index == selectedTab)
            {
                return;
            }

            selectedTab = index;

            _selectTab(selectedTab);

            int key = tabArray[selectedTab];

            rewardList = wholeDataDic[selectedDay][key];

            uiElements.ScrollView_Reward.SetDataCount(rewardList.Count);
        }

        private void _selectTab(int index)
        {
            if (index < 0 || index > uiElements.Button_Tab.Length - 1)
            {
                return;
            }

            UIToggle toggle = uiElements.Button_Tab[index].GetComponentInChildren<UIToggle>();
            if (toggle != null)
            {
                toggle.value = true;
            }
        }

        private void dataUpdate()
        {
            // reset sets selectedDay to -1 first, so the selectDay call below is never skipped as
            // the same day.
            reset();

            var settingList = EventNDayGlobals.data.server_open_nday_settings;
            wholeDataDic = new Dictionary<int, Dictionary<int, List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>>>();
            // Example: settings (day 1, type 2), (day 1, type 2), (day 1, type 5) and (day 3, type
            // 2) produce {1: {2: two items, 5: one item}, 3: {2: one item}} and a dayList of [1,
            // 3].
            for (int i = 0, iend = settingList.Count; i < iend; ++i)
            {
                DC_SERVER_OPEN_NDAY_EVENT_SETTING data = settingList[i];

                if (!wholeDataDic.ContainsKey(data.day))
                {
                    wholeDataDic[data.day] = new Dictionary<int, List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>>();
                }

                var perDayDic = wholeDataDic[data.day];
                if (!perDayDic.ContainsKey(data.conditionType))
                {
                    perDayDic[data.conditionType] = new List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>();
                }

                perDayDic[data.conditionType].Add(data);
            }

            dayList = new List<int>(wholeDataDic.Keys.ToArray());

            dayList.Sort((x, y) =>
            {
                return x.CompareTo(y);
            });

            uiElements.ScrollView_Day.SetDataCount(dayList.Count);

            // With no settings the day list stays empty, and the labels stay cleared by reset.
            if (dayList.Count > 0)
            {
                selectDay(dayList[0]);
                // The last entry is the highest day, because the list is sorted ascending.
                setLastDay(dayList[dayList.Count - 1]);
            }
        }

        /// <summary>
        /// Redraws from the current grouping without rebuilding it. The alarm, completion and
        /// button states are read again from the shared data at draw time.
        /// </summary>
        private void updateScreen()
        {
            updateTabProps();

            uiElements.ScrollView_Day.Refresh(true);
            uiElements.ScrollView_Reward.Refresh(true);
        }

        private void onInitializeItemDay(UnityEngine.GameObject go, int index)
        {
            // Index -1 is handled by blanking the cell.
            if (index == -1)
            {
                go.GetComponent<DayListItem>().reset();
                return;
            }

            int day = dayList[index];
            bool selected = (day == selectedDay);

            bool hasReward = EventNDayGlobals.data.checkHasRewardInDay(day);

            bool completedAndReceivedAll = EventNDayGlobals.data.checkCompletedAllInDay(day);

            go.GetComponent<DayListItem>().setData(day, selected, hasReward, completedAndReceivedAll);
        }

        private void onInitializeItemReward(UnityEngine.GameObject go, int index)
        {
            // Index -1 passes null, which makes the row reset itself.
            go.GetComponent<RewardListItem>().setData( (index == -1) ? null : rewardList[index]);
        }

        #endregion


        #region - Event Handling

        private void OnOpen(UILogicEvent.EventNDay_Open e)
        {
            _Show();
        }

        /// <summary>
        /// EventNDayData.setData sends this after new settings arrive, so the grouping is rebuilt.
        /// </summary>
        private void OnDateUpdate(UILogicEvent.EventNDay_DateUpdate e)
        {
            dataUpdate();
        }

        /// <summary>
        /// Sent after a reward claim succeeds. Only the flags change, so a redraw is enough.
        /// </summary>
        private void OnRefresh(UILogicEvent.EventNDay_Refresh e)
        {
            updateScreen();
        }

        private void OnSelectDay(UILogicEvent.EventNDay_SelectDay e)
        {
            selectDay(e.day);
        }

        private void OnEventListChanged(UILogicEvent.Event_EventListChanged e)
        {
            updateScreen();
        }

        #endregion


    }

}
