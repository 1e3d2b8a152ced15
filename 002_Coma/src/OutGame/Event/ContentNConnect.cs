/*
 * Shows a daily-reward event as a scrollable list of days that still have rewards, a reward panel
 * for the selected day, an end date and a 3D preview model. Start wires the scroll view, the
 * event-bus handlers and the reward button, then calls reset and update. Update rereads the shared
 * event data, rebuilds the day list and selects its first day. Rows raise Event_NConnectSelectDay
 * when clicked, which routes back into selectDay, and the reward button sends a claim request for
 * selectedDay. Whether a day can be claimed is decided in checkCanToReceiveReward, which the rows,
 * the panel and the button all use.
 */
namespace Coma.OutGame.Event
{
    using Coma.UI.Component;
    using Coma.Utility;
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ContentNConnect : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Number of reward slots filled by setReward; uiElements.rewardSlots needs at least this
        /// many entries, since both reward loops index slots 0 to 4.
        /// </summary>
        private const int REWARD_SLOT = 5;
        /// <summary>
        /// Days not yet received, sorted by day ascending; null after reset.
        /// </summary>
        private List<NConnectEventProperty> dataProvider;
        /// <summary>
        /// Day shown in the reward panel, or -1 when no day is selected.
        /// </summary>
        private int selectedDay = -1;
        /// <summary>
        /// Master ID currently shown in the 3D area; it starts at -1, so the first update always
        /// rebuilds the area, even when no preview ID is found.
        /// </summary>
        private int rewardMasterID = -1;

        /// <summary>
        /// A day can be claimed only when the player data belongs to the current event, the day is
        /// not already in getdaylist and the day is at most daycount. For example, with daycount 3
        /// and getdaylist {1}, day 1 gives false because it was already taken, day 2 gives true,
        /// and day 4 gives false because it is not yet reached.
        /// </summary>
        private bool checkCanToReceiveReward(int day)
        {
            DC_SERVER_EVENT_NCONNECT_SETTING eventSetting = EventGlobals.allEventData.nConnectEvent.getEvent();
            NConnectEventAccquireInfo myData = EventGlobals.allEventData.nConnectEvent.getMyData();
            // Player data from another event never makes a day claimable.
            if (eventSetting.event_id == myData.event_id)
            {
                if (myData.getdaylist.Exists(delegate (int x) {
                    return x == day;
                }))
                {
                    return false;
                }
                if (day <= myData.daycount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any change to the event list rebuilds the whole view through update.
        /// </summary>
        private void OnEventListChanged(Coma.OutGame.UILogicEvent.Event_EventListChanged e)
        {
            this.update();
        }

        /// <summary>
        /// Paired with OnModalPopUpOpened, so the 3D area is hidden for as long as a modal popup is
        /// open.
        /// </summary>
        private void OnModalPopUpClosed(ModalPopUpClosed e)
        {
            this.uiElements.Transform_3DArea.SetActive(true);
        }

        private void OnModalPopUpOpened(ModalPopUpOpened e)
        {
            this.uiElements.Transform_3DArea.SetActive(false);
        }

        private void OnNConnectSelectDay(Coma.OutGame.UILogicEvent.Event_NConnectSelectDay e)
        {
            this.selectDay(e.day);
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 is treated as a row with no data and cleared; otherwise the row gets
            // its day, whether it is the selected day, and whether it can be claimed.
            if (index == -1)
            {
                go.GetComponent<ContentNConnectListItem>().reset();
            }
            else
            {
                NConnectEventProperty property = this.dataProvider[index];
                go.GetComponent<ContentNConnectListItem>().setData(property, property.day == this.selectedDay, this.checkCanToReceiveReward(property.day));
            }
        }

        /// <summary>
        /// Clears the text labels, empties the list and drops the selection along with the reward
        /// panel.
        /// </summary>
        private void reset()
        {
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_rewardStatus, null, new object[0]);
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateValue, null, new object[0]);
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_RewardTitle, null, new object[0]);
            this.dataProvider = null;
            this.uiElements.scrollView.SetDataCount(0);
            this.resetSelectDay();
        }

        private void resetReward()
        {
            // With no day selected, the completed view replaces the reward area, every slot is
            // cleared and hidden, and the button is disabled.
            this.uiElements.GameObject_Completed.SetActive(true);
            this.uiElements.GameObject_RewardArea.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                this.uiElements.rewardSlots[i].Reset();
                this.uiElements.rewardSlots[i].gameObject.SetActive(false);
            }
            this.uiElements.Button_Reward.isEnabled = false;
        }

        private void resetSelectDay()
        {
            this.selectedDay = -1;
            // The list is refreshed after selectedDay is cleared so that no row keeps its
            // selection mark.
            this.uiElements.scrollView.Refresh(true);
            this.resetReward();
        }

        private void selectDay(int day)
        {
            // Selecting the already selected day does nothing, which keeps repeated clicks from
            // rebuilding the reward panel.
            if (day != this.selectedDay)
            {
                this.selectedDay = day;
                // The title is set even when the day is not found in dataProvider.
                Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_RewardTitle, "UI.Event.NConnect.DayReward", new object[] { this.selectedDay });
                // Find returns null when the day is not in the list, for example a day removed
                // because it was already received; the panel is then reset.
                NConnectEventProperty property = this.dataProvider.Find(delegate (NConnectEventProperty x) {
                    return x.day == this.selectedDay;
                });
                // Refreshing after selectedDay is set moves the selection mark to the new row.
                this.uiElements.scrollView.Refresh(true);
                if (property == null)
                {
                    this.resetReward();
                }
                else
                {
                    this.setReward(property);
                }
            }
        }

        private void setReward(NConnectEventProperty data)
        {
            this.uiElements.GameObject_Completed.SetActive(false);
            this.uiElements.GameObject_RewardArea.SetActive(true);
            // A null result from parseRewardString is treated as no rewards. With three rewards,
            // slots 0 to 2 are filled and shown and slots 3 and 4 are cleared and hidden; rewards
            // past the fifth are not shown.
            List<Coma.Data.Server.RewardData> rewards = Coma.Utility.SBBUIUtil.parseRewardString(data.reward);
            int rewardCount = (rewards != null) ? rewards.Count : 0;
            for (int i = 0; i < REWARD_SLOT; i++)
            {
                if (i < rewardCount)
                {
                    this.uiElements.rewardSlots[i].SetReward(rewards[i]);
                    this.uiElements.rewardSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    this.uiElements.rewardSlots[i].Reset();
                    this.uiElements.rewardSlots[i].gameObject.SetActive(false);
                }
            }
            // The panel can show any listed day, but the button is enabled only for a day that can
            // be claimed.
            this.uiElements.Button_Reward.isEnabled = this.checkCanToReceiveReward(data.day);
        }

        private void Start()
        {
            // The item callback is assigned before reset and update, which set the data count and
            // refresh the list.
            this.uiElements.scrollView.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.onInitializeItem);
            EventManager.Add<Coma.OutGame.UILogicEvent.Event_EventListChanged>(new EventManager.Handler<Coma.OutGame.UILogicEvent.Event_EventListChanged>(this.OnEventListChanged));
            EventManager.Add<Coma.OutGame.UILogicEvent.Event_NConnectSelectDay>(new EventManager.Handler<Coma.OutGame.UILogicEvent.Event_NConnectSelectDay>(this.OnNConnectSelectDay));
            EventManager.Add<ModalPopUpOpened>(new EventManager.Handler<ModalPopUpOpened>(this.OnModalPopUpOpened));
            EventManager.Add<ModalPopUpClosed>(new EventManager.Handler<ModalPopUpClosed>(this.OnModalPopUpClosed));
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent", new object[0]);
            EventDelegate.Set(this.uiElements.Button_Reward.onClick, delegate {
                // Eligibility is checked again at click time against the current selectedDay.
                if (this.checkCanToReceiveReward(this.selectedDay))
                {
                    // The claim is sent with the current event ID and the selected day; no
                    // callback is passed here.
                    Coma.OutGame.Event.EventUILogic.RequestEventServerNConnectGetItem(EventGlobals.allEventData.nConnectEvent.getEvent().event_id, this.selectedDay, null);
                }
            });
            this.reset();
            this.update();
        }

        /// <summary>
        /// Rebuilds everything from the shared event data, or resets the view when there is no
        /// event.
        /// </summary>
        private void update()
        {
            if (!EventGlobals.allEventData.nConnectEvent.hasEvent)
            {
                this.reset();
            }
            else
            {
                DC_SERVER_EVENT_NCONNECT_SETTING eventSetting = EventGlobals.allEventData.nConnectEvent.getEvent();
                NConnectEventAccquireInfo myData = EventGlobals.allEventData.nConnectEvent.getMyData();
                // The end date is the time returned by getPreviousServerResetTime for startdate
                // plus eventSetting.day days; with a day value of 7 it falls seven days after that
                // time.
                DateTime startTime = Coma.Utility.SBBUIUtil.getPreviousServerResetTime(eventSetting.startdate, true);
                DateTime endTime = startTime.AddDays((double) eventSetting.day);
                Coma.Utility.ZENMETORTextUtil.setDateTimeFormat(this.uiElements.label_endDateValue, endTime);
                // Detail is a JSON array of day entries; totalCount and receivedCount are taken
                // before received days are filtered out below.
                List<NConnectEventProperty> properties = JArray.Parse(eventSetting.detail).ToObject<List<NConnectEventProperty>>();
                int receivedCount = myData.getdaylist.Count;
                int totalCount = properties.Count;
                // Finds the preview model by scanning days in detail order and rewards in string
                // order for the first MASTER resource whose item table entry has type 7; that
                // entry's itemParam01 becomes the master ID. The inner break leaves the reward
                // loop, and the check below then leaves the day loop. If nothing matches, the ID
                // stays 0.
                int itemParam01 = 0;
                int propertyCount = properties.Count;
                int index = 0;
                while (index < propertyCount)
                {
                    List<Coma.Data.Server.RewardData> rewards = Coma.Utility.SBBUIUtil.parseRewardString(properties[index].reward);
                    if (rewards != null)
                    {
                        int rewardIndex = 0;
                        int rewardCount = rewards.Count;
                        while (rewardIndex < rewardCount)
                        {
                            if (rewards[rewardIndex].resourceType == GameResourceType.MASTER)
                            {
                                Coma.Data.ItemTable table = Coma.Data.ItemTable.Get(rewards[rewardIndex].resourceNum);
                                if ((table != null) && (table.type == 7))
                                {
                                    itemParam01 = table.itemParam01;
                                    break;
                                }
                            }
                            rewardIndex++;
                        }
                    }
                    if (itemParam01 != 0)
                    {
                        break;
                    }
                    index++;
                }
                // The 3D model is rebuilt only when the preview ID changes, so repeated updates
                // keep the same instance.
                if (itemParam01 != this.rewardMasterID)
                {
                    this.rewardMasterID = itemParam01;
                    this.uiElements.Transform_3DArea.RemoveAllChild();
                    Coma.Data.Master data = Coma.Data.Master.Get(this.rewardMasterID);
                    if (data != null)
                    {
                        // The costume is parented under the 3D area and its local transform is
                        // reset, so it sits at the area's origin with unit scale.
                        GameObject costume = ResourceManager.InstantiatePrefab(Coma.Data.DataExtensions.GetCostumePrefab(data, true));
                        if (costume != null)
                        {
                            costume.transform.parent = this.uiElements.Transform_3DArea;
                            costume.transform.localScale = Vector3.one;
                            costume.transform.localPosition = Vector3.zero;
                            costume.transform.localRotation = Quaternion.identity;
                            LobbyMaster lobbyMaster = costume.GetComponent<LobbyMaster>();
                            lobbyMaster.SetMaster(1, data.ID, 0, null);
                            lobbyMaster.Select();
                        }
                    }
                }
                // Received days are dropped only when the player data belongs to this event.
                if (eventSetting.event_id == myData.event_id)
                {
                    properties.RemoveAll(x => myData.getdaylist.Exists(y => y == x.day));
                }
                properties.Sort((x, y) => x.day.CompareTo(y.day));
                this.dataProvider = properties;
                this.uiElements.scrollView.SetDataCount(this.dataProvider.Count);
                Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_rewardStatus, "UI.Event.NConnect.RewardStatus", new object[] { receivedCount, totalCount });
                if (this.dataProvider.Count > 0)
                {
                    // SelectedDay is cleared first because selectDay ignores the day already
                    // selected, and the panel must be rebuilt from the new data.
                    this.selectedDay = -1;
                    this.selectDay(this.dataProvider[0].day);
                }
                else
                {
                    // When every day has been received the list is empty, and the completed view
                    // is shown.
                    this.resetSelectDay();
                }
            }
        }

        /// <summary>
        /// Serialized so the references can be assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("스크롤 목록")]
            public SBBUIScrollView scrollView;
            [Tooltip("보상 획득 현황")]
            public UILabel label_rewardStatus;
            [Tooltip("이벤트 종료일 : 제목")]
            public UILabel label_endDateTitle;
            [Tooltip("이벤트 종료일 : 값")]
            public UILabel label_endDateValue;
            [Tooltip("보상 영역")]
            public GameObject GameObject_RewardArea;
            [Tooltip("보상 제목")]
            public UILabel label_RewardTitle;
            [Tooltip("보상 슬롯 (5개)")]
            public Coma.Game.GUI.RewardSlot[] rewardSlots;
            [Tooltip("보상 받기 버튼")]
            public UIButton Button_Reward;
            [Tooltip("3D 영역")]
            public Transform Transform_3DArea;
            [Tooltip("모든 보상을 받으면 표시되는 화면")]
            public GameObject GameObject_Completed;
        }
    }
}
