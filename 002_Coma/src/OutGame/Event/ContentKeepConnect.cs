/*
 * Shows the keep-connect event panel: an end date and a scrolling list of connection-time rewards.
 * Start wires the scroll view's item callback, subscribes to event-list changes and builds the
 * list. update parses the event's JSON detail into KeepConnectEventProperty entries, sorts them by
 * minute and sets the row count; rows are then filled through onInitializeItem. While the panel is
 * enabled, the scroll view is refreshed every second so that visible rows recompute their
 * remaining time.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CommonDataClass;
using Coma.OutGame.UILogicEvent;
using Coma.Network;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using Coma.UI.Component;

namespace Coma.OutGame.Event
{
	public class ContentKeepConnect : ZENMETORContainerBase
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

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

		List<KeepConnectEventProperty> dataProvider;

		void Start()
		{
			ZENMETORTextUtil.localize(this.uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent");

			// This must be assigned before update calls SetDataCount, so that the rows it creates
			// get filled.
			this.uiElements.scrollView.onInitializeItem = this.onInitializeItem;

			EventManager.Add<Event_EventListChanged>(OnEventListChanged);

			reset();
			update();
		}

		void OnEnable()
		{
			updateTime();
			// Runs once immediately, then every second after a one-second delay. The method is
			// named by string, so renaming updateTime silently stops the timer.
			InvokeRepeating("updateTime", 1.0f, 1.0f);
		}

		void OnDisable()
		{
			CancelInvoke("updateTime");
		}

		void reset()
		{
			ZENMETORTextUtil.localize(this.uiElements.label_endDateValue);

			this.dataProvider = null;
			// The count is zeroed together with dataProvider, so onInitializeItem is not asked for
			// indices into a null list.
			this.uiElements.scrollView.SetDataCount(0);
		}

		void updateTime()
		{
			// 목록 가시성 정보를 갱신한다.
			this.uiElements.scrollView.Refresh();
		}

		void update()
		{
			if (EventGlobals.allEventData.keepConnectEvent.hasEvent == false)
			{
				reset();
				return;
			}

			DC_SERVER_EVENT_KEEPCONNECT_SETTING eventData = EventGlobals.allEventData.keepConnectEvent.getEvent();
			// The end date is stored in UTC and is converted to the account's local time for
			// display.
			DateTime localEndDate = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(eventData.enddate);
			ZENMETORTextUtil.setDateTimeFormat(this.uiElements.label_endDateValue, localEndDate);

			// detail must be a JSON array string; JArray.Parse throws if it is anything else.
			this.dataProvider = JArray.Parse(eventData.detail).ToObject<List<KeepConnectEventProperty>>();
			// minute 순으로 정렬한다.
			this.dataProvider.Sort((KeepConnectEventProperty x, KeepConnectEventProperty y) => x.minute.CompareTo(y.minute));

			// The rows follow ascending minute, for example 30, 60, 120.
			this.uiElements.scrollView.SetDataCount(this.dataProvider.Count);
		}

		void onInitializeItem(GameObject go, int index)
		{
			// Index -1 means the scroll slot has no data behind it, so the row is cleared.
			if (index == -1)
			{
				go.GetComponent<ContentKeepConnectListItem>().reset();
			}
			else
			{
				go.GetComponent<ContentKeepConnectListItem>().setData(this.dataProvider[index]);
			}
		}

		void OnEventListChanged(Event_EventListChanged e)
		{
			update();
		}
	}
}
