/*
 * Shows the hot sale event as a scrolling list of offers, with the event's end date above it.
 * Start wires the scroll view's item callback and the event-list listener, clears the view and
 * runs update. update parses the offers from the event's JSON detail, orders them by align and
 * sets the row count. Each row is then bound in onInitializeItem to a ContentHotSaleListItem from
 * the shared dataProvider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.Network;
using Coma.UI.Component;
using Coma.Utility;

namespace Coma.OutGame.Event
{
    public class ContentHotSale : ZENMETORContainerBase
    {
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

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// Offers in display order, indexed directly by onInitializeItem; null while no event is
        /// active.
        /// </summary>
        private List<HotSaleEventProperty> dataProvider = null;

        void Start()
        {
            // Localize static texts.
            ZENMETORTextUtil.localize(uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent");

            // Initialize list.
            uiElements.scrollView.onInitializeItem = onInitializeItem;

            // Register event listeners.
            EventManager.Add<Event_EventListChanged>(OnEventListChanged);

            // Clear once.
            reset();

            // Initial data update.
            update();
        }

        /// <summary>
        /// Runs on first start and whenever the event is gone, leaving an empty list and a blank
        /// end date.
        /// </summary>
        private void reset()
        {
            ZENMETORTextUtil.localize(uiElements.label_endDateValue);

            dataProvider = null;
            uiElements.scrollView.SetDataCount(0);
        }

        private void update()
        {
            // No active event clears the screen instead of keeping old offers.
            if (!EventGlobals.allEventData.hotSaleEvent.hasEvent)
            {
                reset();
                return;
            }

            var configuration = EventGlobals.allEventData.hotSaleEvent.getEvent();
            System.DateTime end = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(configuration.endDate);
            ZENMETORTextUtil.setDateTimeFormat(uiElements.label_endDateValue, end);

            // detail holds a JSON array; each element becomes one offer row.
            dataProvider = JArray.Parse(configuration.detail).ToObject<List<HotSaleEventProperty>>();
            dataProvider.Sort
            (
                delegate (HotSaleEventProperty x, HotSaleEventProperty y)
                {
                    // Ascending by align, e.g. align values 3, 1, 2 are listed as 1, 2, 3.
                    return x.align.CompareTo(y.align);
                }
            );

            uiElements.scrollView.SetDataCount(dataProvider.Count);
        }

        private void onInitializeItem(UnityEngine.GameObject go, int index)
        {
            // An index of -1 clears the row instead of binding an offer.
            if (-1 == index)
            {
                go.GetComponent<ContentHotSaleListItem>().reset();
            }
            else
            {
                go.GetComponent<ContentHotSaleListItem>().setData(dataProvider[index]);
            }
        }

        #region Event Listeners

        private void OnEventListChanged(Event_EventListChanged e)
        {
            // Rebuilds the offers and end date on every event-list change.
            update();
        }

        #endregion
    }
}
