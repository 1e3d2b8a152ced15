/*
 * Lists the one-time VIP packages of the current event, sorted by align, with the event end date
 * shown in account local time. Start sets the title and the scroll callback, registers for event
 * list changes, then calls reset and update. Each later change reruns update, which rebuilds the
 * list from the event's detail JSON or clears the view when there is no event.
 */
namespace Coma.OutGame.Event
{
    using Coma.UI.Component;
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ContentVIPPackageDisposable : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Package entries sorted by align; null after reset.
        /// </summary>
        private List<VipDisposablePackageEventProperty> dataProvider;

        private void OnEventListChanged(Coma.OutGame.UILogicEvent.Event_EventListChanged e)
        {
            this.update();
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 resets the row; any other index passes the matching entry.
            if (index == -1)
            {
                go.GetComponent<ContentVIPPackageDisposableListItem>().reset();
            }
            else
            {
                go.GetComponent<ContentVIPPackageDisposableListItem>().setData(this.dataProvider[index]);
            }
        }

        private void reset()
        {
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateValue, null, new object[0]);
            this.dataProvider = null;
            this.uiElements.scrollView.SetDataCount(0);
        }

        private void Start()
        {
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent", new object[0]);
            // The callback is assigned before reset and update set the data count.
            this.uiElements.scrollView.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.onInitializeItem);
            EventManager.Add<Coma.OutGame.UILogicEvent.Event_EventListChanged>(new EventManager.Handler<Coma.OutGame.UILogicEvent.Event_EventListChanged>(this.OnEventListChanged));
            this.reset();
            this.update();
        }

        private void update()
        {
            if (!EventGlobals.allEventData.disposableVIPPackageEvent.hasEvent)
            {
                this.reset();
            }
            else
            {
                DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING eventSetting = EventGlobals.allEventData.disposableVIPPackageEvent.getEvent();
                DateTime endTime = Singleton<Coma.Network.NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(eventSetting.enddate);
                Coma.Utility.ZENMETORTextUtil.setDateTimeFormat(this.uiElements.label_endDateValue, endTime);
                this.dataProvider = JArray.Parse(eventSetting.detail).ToObject<List<VipDisposablePackageEventProperty>>();
                // Sorts ascending by align, so values 3, 1, 2 list as 1, 2, 3. List.Sort is not
                // stable, so entries with equal align may appear in any order.
                this.dataProvider.Sort((x, y) => x.align.CompareTo(y.align));
                this.uiElements.scrollView.SetDataCount(this.dataProvider.Count);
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
            [Tooltip("이벤트 종료일 : 제목")]
            public UILabel label_endDateTitle;
            [Tooltip("이벤트 종료일 : 값")]
            public UILabel label_endDateValue;
        }
    }
}
