/*
 * Drives the mission screen. Missions arrive as a map from ID string to count, are split by table
 * type into daily, weekly and monthly lists, sorted, and shown in a recycled scroll view for the
 * selected tab. Start first shows an empty list and then requests the data. Every later response,
 * including the one that follows a reward claim, rebuilds all three lists and the per-tab alarm
 * dots through the same event handler. A tab change only swaps which list the scroll view reads,
 * so selectedTabType and the three lists are the state shared by dataList, updateData and
 * onInitializeItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Coma.Utility;
using Coma.Data;
using Coma.UI.Component;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Event;

namespace Coma.OutGame.Mission
{
    public class Mission : OutGameScene
    {
        /// <summary>
        /// Member order matters: tab buttons are bound by index 0 to 2 and converted to this enum,
        /// and the same index is compared with selectedTabType.ToInt() to set the toggles.
        /// </summary>
        enum TabType
        {
            Daily,
            Weekly,
            Monthly
        }

        [Tooltip("탭 버튼.\n1.일간 미션\n2.주간 미션\n3.월간 미션")]
        public UIButton[] __UI_TabButtonArray;
        [Tooltip("목록")]
        public SBBUIScrollView __UI_ScrollView;

        /// <summary>
        /// Starts at Daily, the zero value of the enum.
        /// </summary>
        TabType selectedTabType = 0;
        List<MissionData> dataListDaily;
        List<MissionData> dataListWeekly;
        List<MissionData> dataListMonthly;
        /// <summary>
        /// Returns the list for the selected tab; it is null until the first setData call, which
        /// updateData treats the same as an empty list.
        /// </summary>
        List<MissionData> dataList
        {
            get
            {
                switch (selectedTabType)
                {
                    case TabType.Daily: return dataListDaily;
                    case TabType.Weekly: return dataListWeekly;
                    case TabType.Monthly: return dataListMonthly;
                    default: return null;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < 3; ++i)
            {
                // Copies the loop counter so each lambda keeps its own tab index instead of
                // sharing the single loop variable i.
                int index = i;
                EventDelegate.Add(__UI_TabButtonArray[i].onClick, () => selectTab(EnumExtensions.ToEnum<TabType>(index)));
            }

            __UI_ScrollView.onInitializeItem = onInitializeItem;

            // Both events come from MissionUILogic replies; the list event is also raised after a
            // reward claim, so the screen re-sorts with the updated counts.
            EventManager.Add<UILogicEvent.Mission_ResponseGetMissionList>(OnResponseGetMissionList);
            EventManager.Add<UILogicEvent.Mission_RewardResultOpen>(OnRewardResultOpen);
        }

        protected override void Start()
        {
            base.Start();

            EventManager.Send(new SetCurrentScene(this, "Lobby", null));

            // Runs before any data has arrived, so dataList is null and the scroll view is
            // cleared; the real rows appear when the response event reaches setData.
            updateByTabType();

            MissionUILogic.Request_GetMissionList();
        }

        void selectTab(TabType tabType)
        {
            // Clicking the tab that is already selected does nothing, which also keeps its scroll
            // position.
            if (tabType == selectedTabType)
                return;

            selectedTabType = tabType;
            updateByTabType();
        }

        void updateByTabType()
        {
            for (int i = 0; i < 3; ++i)
            {
                // Only the button whose index matches the selected tab is toggled on.
                __UI_TabButtonArray[i].GetComponent<UIToggle>().value = (i == selectedTabType.ToInt());
            }

            updateData();
        }

        /// <summary>
        /// Always replaces all three lists, so a null map leaves every tab empty and hides every
        /// alarm dot instead of keeping older data.
        /// </summary>
        void setData(Dictionary<string, int> mission_info)
        {
            dataListDaily = new List<MissionData>();
            dataListWeekly = new List<MissionData>();
            dataListMonthly = new List<MissionData>();

            if (mission_info != null)
            {
                foreach (var pair in mission_info)
                {
                    int missionID;

                    // Skips keys that are not numeric, IDs missing from MissionTable and table
                    // types other than the three tab types.
                    if (int.TryParse(pair.Key, out missionID) == false)
                        continue;

                    var table = MissionTable.Get(missionID);

                    if (table == null)
                        continue;
                    
                    if (table.type == CommonDataClass.MissionType.DAILY_MISSION.ToInt())
                    {
                        dataListDaily.Add(new MissionData(missionID, pair.Value));
                    }
                    else if (table.type == CommonDataClass.MissionType.WEEKLY_MISSION.ToInt())
                    {
                        dataListWeekly.Add(new MissionData(missionID, pair.Value));
                    }
                    else if (table.type == CommonDataClass.MissionType.MONTHLY_MISSION.ToInt())
                    {
                        dataListMonthly.Add(new MissionData(missionID, pair.Value));
                    }
                }

                sortMission(dataListDaily);
                sortMission(dataListWeekly);
                sortMission(dataListMonthly);
            }

            // A tab shows its alarm dot when any of its missions has a claimable reward, that is,
            // a count equal to Completed.
            __UI_TabButtonArray[0].transform.SetChildActive("alarm", dataListDaily.Exists((e) => e.count == (int)MissionCountType.Completed));
            __UI_TabButtonArray[1].transform.SetChildActive("alarm", dataListWeekly.Exists((e) => e.count == (int)MissionCountType.Completed));
            __UI_TabButtonArray[2].transform.SetChildActive("alarm", dataListMonthly.Exists((e) => e.count == (int)MissionCountType.Completed));

            // Refreshes only the selected tab; the other lists are read when their tab is chosen.
            updateData();
        }

        void sortMission(List<MissionData> list)
        {
            list.Sort(sortMissionByCount);
        }

        /// <summary>
        /// Orders claimable missions (Completed) first, then all others by ID whatever their count,
        /// then Received, then Rewarded. Equal counts go straight to the ID comparison. For
        /// example, ID 5 Rewarded, ID 2 in progress, ID 9 Completed and ID 1 in progress sort as 9,
        /// 1, 2, 5.
        /// </summary>
        int sortMissionByCount(MissionData a, MissionData b)
        {
            if (a.count == b.count)
                return sortMissionByID(a, b);

            if (a.count == (int)MissionCountType.Completed)
                return -1;
            if (b.count == (int)MissionCountType.Completed)
                return 1;

            if (a.count == (int)MissionCountType.Rewarded)
                return 1;
            if (b.count == (int)MissionCountType.Rewarded)
                return -1;

            if (a.count == (int)MissionCountType.Received)
                return 1;
            if (b.count == (int)MissionCountType.Received)
                return -1;

            return sortMissionByID(a, b);
        }

        int sortMissionByID(MissionData a, MissionData b)
        {
            if (a.id < b.id)
                return -1;
            if (a.id > b.id)
                return 1;

            return 0;
        }

        /// <summary>
        /// Sets the row count to zero when the selected list is null or empty, otherwise to its
        /// length, and resets the scroll position on every refresh.
        /// </summary>
        void updateData()
        {
            if (dataList == null || dataList.Count == 0)
            {
                __UI_ScrollView.SetDataCount(0);
            }
            else
            {
                __UI_ScrollView.SetDataCount(dataList.Count);
            }

            __UI_ScrollView.ResetScrollPosition();
        }

        /// <summary>
        /// Called by the scroll view to fill a recycled row. Index -1 clears the row; any other
        /// index reads the selected tab's list and must be below the count set in updateData.
        /// </summary>
        void onInitializeItem(GameObject go, int index)
        {
            if (index == -1)
            {
                go.GetComponent<MissionListItem>().SetData(null);
            }
            else
            {
                go.GetComponent<MissionListItem>().SetData(dataList[index]);
            }
        }

        void OnResponseGetMissionList(UILogicEvent.Mission_ResponseGetMissionList e)
        {
            // A missing mission_info token becomes a null map, which setData turns into three
            // empty lists.
            setData(e.mission_info?.ToObject<Dictionary<string, int>>());
        }

        void OnRewardResultOpen(UILogicEvent.Mission_RewardResultOpen e)
        {
            // Opens the item acquisition display for the claimed mission and its reward items.
            EventManager.Send(UILogicEvent.ItemAcquire_Open.createInstanceMission(e.missionID, e.reward_drop_item));
        }
    }
}
