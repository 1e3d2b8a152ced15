/*
 * Shows one keep-connect reward row: the required connection time, up to five reward slots, and
 * either a completed mark, a remaining-time text or a claim button. The state starts as Progress
 * and becomes Completed when the player's record for the current event shows this minute's reward
 * as received. In Progress, the remaining seconds (minute times 60, minus accumulated seconds)
 * decide between the countdown text and the claim button. The claim handler sends the event id and
 * the stored minute; after reset the minute is 0, which blocks the request.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CommonDataClass;
using Coma.Game.GUI;
using Coma.Data.Server;
using Coma.Utility;

namespace Coma.OutGame.Event
{
	public class ContentKeepConnectListItem : MonoBehaviour
	{
		/// <summary>
		/// Each state maps to one of the row's marks in setData.
		/// </summary>
		enum State
		{
			Completed = 0,
			Progress,
			Waiting,
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		[Serializable]
		public struct UIElements
		{
			[Tooltip("필요 접속 시간")]
			public UILabel Label_RequiredConnectTime;
			[Tooltip("보상 슬롯 (5개)")]
			public RewardSlot[] rewardSlotArray;
			[Tooltip("완료 표시")]
			public GameObject GameObject_Completed;
			[Tooltip("진행중 표시")]
			public GameObject GameObject_Progress;
			[Tooltip("진행중 텍스트")]
			public UILabel Label_Progress;
			[Tooltip("대기중 표시")]
			public GameObject GameObject_Waiting;
			[Tooltip("대기중 텍스트")]
			public UILabel Label_Waiting;
			[Tooltip("보상 받기 버튼")]
			public UIButton Button_Reward;
		}

		/// <summary>
		/// Holds the minute of the shown reward; 0 means no data and blocks the claim click.
		/// </summary>
		int minute = 0;

		protected void Awake()
		{
			ZENMETORTextUtil.localize(this.uiElements.Label_Waiting, "UI.EventKeepConnect.State.Waiting");

			EventDelegate.Set(this.uiElements.Button_Reward.onClick, () =>
			{
				if (this.minute == 0)
				{
					return;
				}

				EventUILogic.EventServerKeepConnectGetItem(EventGlobals.allEventData.keepConnectEvent.getEvent().event_id, this.minute, null);
			});
		}

		public void reset()
		{
			this.minute = 0;

			ZENMETORTextUtil.localize(this.uiElements.Label_RequiredConnectTime);
			ZENMETORTextUtil.localize(this.uiElements.Label_Progress);
			// Expects rewardSlotArray to hold at least five slots; a shorter array throws here and
			// in setData.
			for (int i = 0; i < 5; ++i)
			{
				this.uiElements.rewardSlotArray[i].Reset();
				this.uiElements.rewardSlotArray[i].gameObject.SetActive(false);
			}
			this.uiElements.GameObject_Completed.SetActive(false);
			this.uiElements.GameObject_Waiting.SetActive(false);
			this.uiElements.Button_Reward.gameObject.SetActive(false);
			this.uiElements.GameObject_Progress.SetActive(false);
		}

		public void setData(KeepConnectEventProperty data)
		{
			if (data == null)
			{
				reset();
				return;
			}

			this.minute = data.minute;

			// For example, 90 gives 1 and 30 (HourMinute), 120 gives 2 and 0 (Hour), and 45 gives
			// 0 and 45 (Minute).
			int hour = (data.minute / 60);
			int min = (data.minute % 60);

			if (hour > 0)
			{
				if (min > 0)
				{
					ZENMETORTextUtil.localize(this.uiElements.Label_RequiredConnectTime, "UI.Common.Time.HourMinute", hour, min);
				}
				else
				{
					ZENMETORTextUtil.localize(this.uiElements.Label_RequiredConnectTime, "UI.Common.Time.Hour", hour);
				}
			}
			else
			{
				ZENMETORTextUtil.localize(this.uiElements.Label_RequiredConnectTime, "UI.Common.Time.Minute", min);
			}

			// Only the first five rewards are shown; unused slots are reset and hidden.
			List<RewardData> rewardDataList = SBBUIUtil.parseRewardString(data.reward);
			int rewardCount = rewardDataList.Count;
			for (int i = 0; i < 5; ++i)
			{
				if (i < rewardCount)
				{
					this.uiElements.rewardSlotArray[i].gameObject.SetActive(true);
					this.uiElements.rewardSlotArray[i].SetReward(rewardDataList[i]);
				}
				else
				{
					this.uiElements.rewardSlotArray[i].Reset();
					this.uiElements.rewardSlotArray[i].gameObject.SetActive(false);
				}
			}

			State state = State.Progress;
			DC_SERVER_EVENT_KEEPCONNECT_SETTING eventData = EventGlobals.allEventData.keepConnectEvent.getEvent();
			KeepConnectEventAcquireInfo myData = EventGlobals.allEventData.keepConnectEvent.getMyData();
			// Both conditions must hold, so a received record left over from a different event id
			// does not mark this row completed.
			if (	eventData.event_id == myData.event_id
				&&	EventGlobals.allEventData.keepConnectEvent.isRewardReceived(data.minute) == true
				)
			{
				// 이미 수령한 보상
				state = State.Completed;
			}

			this.uiElements.GameObject_Completed.SetActive(state == State.Completed);
			this.uiElements.GameObject_Waiting.SetActive(state == State.Waiting);

			if (state == State.Progress)
			{
				// In seconds: with minute 60 and accumulationSec 3000, this is 3600 - 3000 = 600,
				// which is still counting down.
				int remainingCooltime = ((data.minute * 60) - EventGlobals.allEventData.keepConnectEvent.accumulationSec);

				if (remainingCooltime > 0)
				{
					this.uiElements.Button_Reward.gameObject.SetActive(false);
					this.uiElements.GameObject_Progress.SetActive(true);

					// Whole hours, then the remainder rounded up to minutes. 3700 gives 1 and
					// ceil(100/60) = 2 (ProgressHM); 3600 gives 1 and 0 (ProgressH); 600 gives 0
					// and 10 (ProgressM); 30 gives 0 and 1.
					int cooltimeSecsPerHour = (remainingCooltime / 3600);
					int cooltimeMinsPerHour = (int)UnityEngine.Mathf.Ceil((remainingCooltime % 3600) / 60f);
					if (cooltimeSecsPerHour > 0)
					{
						if (cooltimeMinsPerHour > 0)
						{
							ZENMETORTextUtil.localize(this.uiElements.Label_Progress, "UI.EventKeepConnect.State.ProgressHM", cooltimeSecsPerHour, cooltimeMinsPerHour);
						}
						else
						{
							ZENMETORTextUtil.localize(this.uiElements.Label_Progress, "UI.EventKeepConnect.State.ProgressH", cooltimeSecsPerHour);
						}
					}
					else
					{
						ZENMETORTextUtil.localize(this.uiElements.Label_Progress, "UI.EventKeepConnect.State.ProgressM", cooltimeMinsPerHour);
					}
				}
				else
				{
					// A remaining time of zero or less means the required time has been reached,
					// so the claim button replaces the countdown.
					this.uiElements.Button_Reward.gameObject.SetActive(true);
					this.uiElements.GameObject_Progress.SetActive(false);
				}
			}
			else
			{
				// A completed row shows neither the claim button nor the countdown.
				this.uiElements.Button_Reward.gameObject.SetActive(false);
				this.uiElements.GameObject_Progress.SetActive(false);
			}
		}
	}
}
