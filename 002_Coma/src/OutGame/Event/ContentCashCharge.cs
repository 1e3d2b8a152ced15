/*
 * Shows the cash charge event as a scrolling list of reward tiers, with the event's end date above
 * it. Start hooks up the scroll view's item callback and the event-list listener, clears the view,
 * then calls update. update parses the tier list from the event's JSON, sorts it by threshold and
 * sets the row count. The scroll view then calls onInitializeItem for each row, which passes the
 * matching tier to a ContentCashChargeListItem, so dataProvider is the state shared between update
 * and that callback.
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
    public class ContentCashCharge : ZENMETORContainerBase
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
        /// Tiers in display order, indexed directly by onInitializeItem; null while no event is
        /// active.
        /// </summary>
        private List<PeriChargeConsumeEventProperty> dataProvider = null;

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
        /// Used on first start and again whenever the event disappears, so the list and end date
        /// never show a tier set that no longer exists.
        /// </summary>
        private void reset()
        {
            ZENMETORTextUtil.localize(uiElements.label_endDateValue);

            dataProvider = null;
            // With zero rows the scroll view has no index to ask for, so the null dataProvider is
            // never read.
            uiElements.scrollView.SetDataCount(0);
        }

        private void update()
        {
            // No active event empties the screen instead of keeping the previous tiers.
            if (!EventGlobals.allEventData.cashChargeEvent.hasEvent)
            {
                reset();
                return;
            }

            var configuration = EventGlobals.allEventData.cashChargeEvent.getEvent();
            // The end date is converted from UTC into the account's local time before formatting.
            System.DateTime end = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(configuration.endDate);
            ZENMETORTextUtil.setDateTimeFormat(uiElements.label_endDateValue, end);

            // detailCharge holds a JSON array; each element becomes one tier row.
            dataProvider = JArray.Parse(configuration.detailCharge).ToObject<List<PeriChargeConsumeEventProperty>>();
            dataProvider.Sort
            (
                delegate (PeriChargeConsumeEventProperty x, PeriChargeConsumeEventProperty y)
                {
                    // Ascending by charge threshold, e.g. thresholds 5000, 1000, 3000 are listed
                    // as 1000, 3000, 5000.
                    return x.conditionPeri.CompareTo(y.conditionPeri);
                }
            );

            uiElements.scrollView.SetDataCount(dataProvider.Count);
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 asks for the row to be cleared instead of bound to a tier.
            if (-1 == index)
            {
                go.GetComponent<ContentCashChargeListItem>().reset();
            }
            else
            {
                go.GetComponent<ContentCashChargeListItem>().setData(dataProvider[index]);
            }
        }

        #region Event Listeners

        private void OnEventListChanged(Event_EventListChanged e)
        {
            // Re-reads the event whenever the event list changes, so the tiers and end date follow
            // the latest event data.
            update();
        }

        #endregion
    }
}
