/*
 * Shows one buff slot. setData shows a buff icon and stores its expiry. updateTime, called every
 * second by ContentGuildMyBuff, rewrites the remaining minutes, or resets the slot once server
 * time reaches the expiry. The valid flag tells the owner whether the slot still holds a live
 * buff.
 */
namespace Coma.OutGame.Guild
{
	using UnityEngine;
	using CommonDataClass;
	using Coma.Game.GUI;
	using Coma.Network;
	using Coma.Utility;

	public class ContentGuildMyBuffSlot : ZENMETORContainerBase
	{
		#region Nested Classes

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("보상 슬롯")]
			public RewardSlot rewardSlot;

			[Tooltip("시간 텍스트")]
			public UILabel text;
		}
		#endregion Nested Classes

		#region Unity Editor

		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		#endregion Unity Editor

		#region Variables

		/// <summary>
		/// 유효성
		/// </summary>
		public bool valid { get; private set; }

		/// <summary>
		/// 만료일
		/// </summary>
		private System.DateTime expireDate;

		#endregion Variables

		#region Functions
		
		/// <summary>
		/// 초기화
		/// </summary>
		public void reset()
		{
			valid = false;
			uiElements.rewardSlot.Reset();
			ZENMETORTextUtil.localize(uiElements.text);
			// A reset slot also deactivates its own object.
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// 버프 정보 설정
		/// </summary>
		public void setData(BuffInfo buffInfo)
		{
			// Always starts from a cleared slot, so null leaves the slot hidden and invalid.
			reset();
			if (buffInfo == null)
			{
				return;
			}

			valid = true;
			uiElements.rewardSlot.SetReward(GameResourceType.BUFF, (int)buffInfo.buffKey, 1);
			expireDate = buffInfo.expireDate;

			gameObject.SetActive(true);

			updateTime();
		}

		/// <summary>
		/// 남은 시간을 갱신
		/// </summary>
		public void updateTime()
		{
			if (valid == false)
				return;

			// Expiry is compared against the server clock, not the device clock.
			if (Singleton<NetworkManager>.Instance.ServerUtcNow >= expireDate)
			{
				reset();
				return;
			}

			System.TimeSpan span = expireDate - Singleton<NetworkManager>.Instance.ServerUtcNow;
			// Seconds are rounded up to whole minutes with a floor of 1: 61 s gives 2 and 30 s
			// gives 1.
			int remainingMinutes = System.Math.Max(1, (int)System.Math.Ceiling(span.TotalSeconds / 60.0));

			// Above 99 minutes, the label shows the 99-minute text followed by a plus sign.
			if (remainingMinutes > 99)
				ZENMETORTextUtil.localizeFunc(uiElements.text, () => string.Format("{0}+", Localization.Format("UI.Common.Time.Minute", 99)));
			else
				ZENMETORTextUtil.localize(uiElements.text, "UI.Common.Time.Minute", remainingMinutes); // 00분 남음
		}
		
		#endregion Functions
	}
}
