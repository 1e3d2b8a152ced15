/*
 * Shows the lottery event panel. Start localizes the fixed labels, wires the start button and
 * subscribes to event-list changes. update first resets every value to "-" with the button
 * disabled. When the lottery data is valid, it then fills in the accumulated total, the minimum
 * and maximum rewards, the local end date and the button label with remaining and daily play
 * counts. updateTime runs every second while the panel is enabled; it refreshes the cooldown text
 * and enables the button only when a play is allowed.
 */
using UnityEngine;

using CommonDataClass;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Event
{
	public class ContentLottery : ZENMETORContainerBase
	{
		[Tooltip("누적 획득 제목")]
		public UILabel __UI_Label_Accumulation;
		[Tooltip("누적 획득 값")]
		public UILabel __UI_Label_AccumulationValue;
		[Tooltip("최소 획득 제목")]
		public UILabel __UI_Label_RewardMin;
		[Tooltip("최소 획득 값")]
		public UILabel __UI_Label_RewardMinValue;
		[Tooltip("최대 획득 제목")]
		public UILabel __UI_Label_RewardMax;
		[Tooltip("최대 획득 값")]
		public UILabel __UI_Label_RewardMaxValue;
		[Tooltip("이벤트 종료일 제목")]
		public UILabel __UI_Label_EndDateOfEvent;
		[Tooltip("이벤트 종료일 값")]
		public UILabel __UI_Label_EndDateOfEventValue;
		[Tooltip("남은 시간 제목")]
		public UILabel __UI_Label_RemainingTime;
		[Tooltip("남은 시간 값")]
		public UILabel __UI_Label_RemainingTimeValue;
		[Tooltip("100% 당첨")]
		public UILabel __UI_Label_InfoText1;
		[Tooltip("복권 긁기")]
		public UILabel __UI_Label_InfoText2;
		[Tooltip("안내 문구")]
		public UILabel __UI_Label_InfoText3;
		[Tooltip("시작 버튼")]
		public UIButton __UI_Button_Start;

		void Start()
		{
			ZENMETORTextUtil.localize(this.__UI_Label_Accumulation, "UI.Event.Gunshot.Accumulation");
			ZENMETORTextUtil.localize(this.__UI_Label_RewardMin, "UI.Event.Lottery.MinReward");
			ZENMETORTextUtil.localize(this.__UI_Label_RewardMax, "UI.Event.Gunshot.MaxReward");
			ZENMETORTextUtil.localize(this.__UI_Label_EndDateOfEvent, "UI.Event.Gunshot.EndDateOfEvent");
			ZENMETORTextUtil.localize(this.__UI_Label_RemainingTime, "UI.Event.Gunshot.RemainingTime");
			ZENMETORTextUtil.localize(this.__UI_Label_InfoText1, "UI.Event.Lottery.InfoText1");
			ZENMETORTextUtil.localize(this.__UI_Label_InfoText2, "UI.Event.Lottery.InfoText2");
			ZENMETORTextUtil.localize(this.__UI_Label_InfoText3, "UI.Event.Lottery.InfoText3");

			// 시작 버튼
			EventDelegate.Add(this.__UI_Button_Start.onClick, () => 
			{
				// 요구되는 계정 레벨 체크
				if (DataManager.Instance.checkAccountLevel(EventGlobals.allEventData.lotteryEvent.getEvent().minlevel, true) == false)
				{
					return;
				}

				// The scratch request is sent with a null callback.
				EventUILogic.RequestEventLotteryScratch(null);
			});

			EventManager.Add<Event_EventListChanged>(OnEventListChanged);

			update();
		}

		void OnEnable()
		{
			updateTime();
			// The method is named by string, so renaming updateTime stops this timer without any
			// error.
			InvokeRepeating("updateTime", 1.0f, 1.0f);
		}

		void OnDisable()
		{
			CancelInvoke("updateTime");
		}

		void updateTime()
		{
			// With invalid data, the timer keeps the button disabled even if update has not yet
			// run.
			if (this.isValidData() == false)
			{
				this.__UI_Label_RemainingTimeValue.text = "-";
				this.__UI_Button_Start.isEnabled = false;
				return;
			}

			// 남은 시간 값
			this.__UI_Label_RemainingTimeValue.text = ZENMETORTextUtil.timeFormat(EventGlobals.allEventData.lotteryEvent.calculateRemainingCooltime());
			// 시작 버튼
			this.__UI_Button_Start.isEnabled = EventGlobals.allEventData.lotteryEvent.canToPlay();
		}

		void reset()
		{
			this.__UI_Label_AccumulationValue.text = "-";
			this.__UI_Label_RewardMinValue.text = "-";
			this.__UI_Label_RewardMaxValue.text = "-";
			ZENMETORTextUtil.setText(this.__UI_Label_EndDateOfEventValue, "-");
			this.__UI_Label_RemainingTimeValue.text = "-";
			// The label is given 0 and 0 as placeholder counts until valid data fills it.
			ZENMETORTextUtil.localizeButton(this.__UI_Button_Start, "UI.Event.Lottery.Start", 0, 0);
			this.__UI_Button_Start.isEnabled = false;
		}

		void update()
		{
			// Resetting first ensures that values from an earlier event do not stay on screen when
			// the new data is invalid.
			reset();

			if (this.isValidData() == false)
			{
				return;
			}


			// 누적 획득 값
			this.__UI_Label_AccumulationValue.text = ZENMETORTextUtil.currencyFormat(EventGlobals.allEventData.lotteryEvent.getTotalPeri());

			DC_EVENT_LOTTERY_SETTING eventData = EventGlobals.allEventData.lotteryEvent.getEvent();
			// 최소 획득 값
			this.__UI_Label_RewardMinValue.text = ZENMETORTextUtil.currencyFormat(eventData.minreward);
			// 최대 획득 값
			this.__UI_Label_RewardMaxValue.text = ZENMETORTextUtil.currencyFormat(eventData.maxreward);

			// 이벤트 종료일 값
			ZENMETORTextUtil.setDateTimeFormat(this.__UI_Label_EndDateOfEventValue, NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(eventData.endDate));
			// 버튼 문서
			ZENMETORTextUtil.localizeButton(this.__UI_Button_Start, "UI.Event.Lottery.Start", EventGlobals.allEventData.lotteryEvent.getRemainingPlayCount(), eventData.todayplay);

			// reset disabled the button, so this call restores its enabled state at once instead
			// of up to a second later.
			updateTime();
		}

		bool isValidData()
		{
			return EventGlobals.allEventData.lotteryEvent.isValid();
		}

		void OnEventListChanged(Event_EventListChanged e)
		{
			update();
		}
	}
}
