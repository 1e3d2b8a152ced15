/*
 * Popup showing the ten arena reward tiers and the weekday on which the arena resets. Start fills
 * each list item by its index and builds the info text from the localized weekday name.
 * getDayOfWeekForArenaRankReset supplies that weekday.
 */
using System;
using UnityEngine;
using Coma.Data;
using Coma.Network;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class RewardInfo : PopupBase
	{
		[Tooltip("제목")] public UILabel __UI_Label_Title;
		[Tooltip("보상 항목 (순서대로 10개)")] public RewardInfoListItem[] __UI_RewardInfoListItem;
		[Tooltip("설명")] public UILabel __UI_Label_Info;
		[Tooltip("확인 버튼")] public UIButton __UI_Button_OK;


		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.ArenaRank_RewardInfoOpen>(e =>
			{
				Show();
			});

			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			ZENMETORTextUtil.localize(__UI_Label_Title, "UI.ArenaRank.RewardInfo.Title");
			ZENMETORTextUtil.localizeFunc(__UI_Label_Info, () =>
			{
				string day = Localization.Get(string.Format("UI.Common.DayOfWeek.{0}", getDayOfWeekForArenaRankReset()));
				return Localization.Format("UI.ArenaRank.RewardInfo.Info", day);
			});

			for (int i = 0; i < 10; ++i)
			{
				__UI_RewardInfoListItem[i].setIndex(i);
			}

			EventDelegate.Add(__UI_Button_OK.onClick, () => { Close(); });
		}

		/// <summary>
		/// Returns the reset weekday, 0 to 6, in the account's local time. It finds the configured
		/// weekday on a shifted time and reads the result after converting back, so the two can
		/// differ by a day when the shift crosses midnight.
		/// </summary>
		int getDayOfWeekForArenaRankReset()
		{
			int hour = SBBUIUtil.getDayResetHour();

			// The day itself is only a fixed reference point; only the hour and the later weekday
			// search matter.
			DateTime dateTime = new DateTime(2000, 1, 1, hour, 0, 0);
			// Subtracts the account's UTC offset in hours; e.g. hour 5 with offset 9 becomes 20:00
			// on the previous day.
			DateTime armyDateTime = dateTime.AddHours(-Singleton<DataManager>.Instance.accountInfo.utc_offset);
			// The target weekday comes from global value 41.
			DayOfWeek dayOfWeek = (DayOfWeek)GlobalValueTable.Get(41).valueNum;

			// Steps forward one day at a time, so at most six steps are needed.
			while (armyDateTime.DayOfWeek != dayOfWeek)
			{
				armyDateTime = armyDateTime.AddDays(1);
			}

			dateTime = Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(armyDateTime);

			return (int)dateTime.DayOfWeek;
		}
	}
}
