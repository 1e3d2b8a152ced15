/*
 * Shows the repeatable VIP package event as a scrolling list, together with its end date and a
 * countdown to the next reset. Start wires the scroll view's item callback, subscribes to event
 * list changes, then clears and fills the view. While the object is enabled, updateTime ticks once
 * a second and calls update when server time reaches resetTime. update reads the shared repeatable
 * handler, parses its detail JSON into dataProvider and sizes the list to match.
 */
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Coma.OutGame.Event
{
	/// <summary>
	/// 반복 가능 VIP 패키지
	/// </summary>
	public class ContentVIPPackageRepeatable : ZENMETORContainerBase
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Null means there is no active event, so no countdown is shown.
		/// </summary>
		private DateTime? resetTime;
		/// <summary>
		/// Sorted by align. onInitializeItem indexes into it, so its count must match the count
		/// given to the scroll view.
		/// </summary>
		private List<VipRepeatPackageEventProperty> dataProvider;
		

		#region Unity events

		private void Start()
		{
			ZENMETORTextUtil.localize (uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent");

			// The callback is set before reset and update call SetDataCount, so items are built
			// through onInitializeItem.
			uiElements.scrollView.onInitializeItem = onInitializeItem;

			EventManager.Add<Event_EventListChanged>(OnEventListChanged);

			reset();
			update();
		}

		private void OnEnable()
		{
			// Called once at once so the label is filled right away, not after the first
			// one-second delay.
			updateTime ();
			// The method is named by a string, so renaming updateTime breaks the timer without a
			// compile error. CancelInvoke in OnDisable uses the same string.
			InvokeRepeating("updateTime", 1f, 1f);
		}

		private void OnDisable()
		{
			CancelInvoke("updateTime");
		}

		#endregion Unity events

		#region Private

		private void reset()
		{
			resetTime = null;

			ZENMETORTextUtil.localize (uiElements.label_endDateValue);
			ZENMETORTextUtil.localize (uiElements.label_remainingTime);

			dataProvider = null;
			// Emptying the scroll view together with dataProvider keeps the item callback from
			// indexing a missing list.
			uiElements.scrollView.SetDataCount (0);
		}

		private void updateTime()
		{
			if (resetTime != null) {
				ZENMETORTextUtil.localize (uiElements.label_remainingTime, "UI.EventVIPPackageRepeatable.RemainingTime",
				                      resetTime.Value.calculateRemainTime ());

				// Once server time reaches the reset moment, update fetches a new reset time and
				// rebuilds the list.
				if (Singleton<NetworkManager>.Instance.ServerUtcNow >= resetTime.Value) {
					update ();
				}
			}
			else {
				ZENMETORTextUtil.localize (uiElements.label_remainingTime);
			}
		}

		private void update()
		{
			// With no active event the view is cleared, which also stops the countdown because
			// resetTime becomes null.
			if (!EventGlobals.allEventData.repeatableVIPPackageEvent.hasEvent) {
				reset();
				return;
			}

			resetTime = EventGlobals.allEventData.repeatableVIPPackageEvent.getNextResetTime();

			DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING eventSetting = EventGlobals.allEventData.repeatableVIPPackageEvent.getEvent();
			// The end date is stored in UTC and is converted to the account's local time only for
			// display.
			DateTime endDateTime = Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime (eventSetting.enddate);
			ZENMETORTextUtil.setDateTimeFormat (uiElements.label_endDateValue, endDateTime);

			// A malformed detail string throws here, before the list is resized.
			dataProvider = JArray.Parse (eventSetting.detail).ToObject<List<VipRepeatPackageEventProperty>>();

			// Sorts ascending, so align values 2, 1, 3 are shown in the order 1, 2, 3.
			dataProvider.Sort ((x, y) => x.align.CompareTo (y.align));

			uiElements.scrollView.SetDataCount (dataProvider.Count);
		}

		#endregion Private

		#region Responders

		private void onInitializeItem(GameObject go, int index)
		{
			// The scroll view passes -1 for a slot that has no data, so the item is blanked.
			if (index == -1) {
				go.GetComponent<ContentVIPPackageRepeatableListItem>().reset();
			}
			else {
				go.GetComponent<ContentVIPPackageRepeatableListItem>().setData(dataProvider[index]);
			}
		}

		private void OnEventListChanged(Event_EventListChanged e)
		{
			update ();
		}

		#endregion Responders

		#region Types

		[Serializable]
		public struct UIElements
		{
			[Tooltip("스크롤 목록")]
			public SBBUIScrollView scrollView;
			[Tooltip("이벤트 종료일 : 제목")]
			public UILabel label_endDateTitle;
			[Tooltip("이벤트 종료일 : 값")]
			public UILabel label_endDateValue;
			[Tooltip("패키지 재구매 남은 시간")]
			public UILabel label_remainingTime;
		}

		#endregion Types
	}
}
