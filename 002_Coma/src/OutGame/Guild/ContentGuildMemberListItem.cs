/*
 * Fills one row of the guild member scroll view from a guild member record; ContentGuild passes
 * the member for each row, or null to clear the row. Profile image, name, level and last-connect
 * time come from the account looked up by uid. Contribution and guild level come from the member
 * record itself.
 */
namespace Coma.OutGame.Guild
{
	using UnityEngine;
	using CommonDataClass;
	using Coma.Game.GUI;
	using Coma.Network;
	using Coma.OutGame.Friend;
	using Coma.Utility;

	public class ContentGuildMemberListItem : UnityEngine.MonoBehaviour
	{
		#region Nested Classes

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("마스터 얼굴")]
			public UISprite UITexture_Master;

			[Tooltip("레벨")]
			public UILabel UILabel_Level;

			[Tooltip("닉네임")]
			public UILabel UILabel_Name;

			[Tooltip("접속 시간")]
			public UILabel UILabel_Time;

			[Tooltip("기여도")]
			public UILabel UILabel_Score;

			[Tooltip("길드 레벨")]
			public UILabel UILabel_GuildLevel;

			[Tooltip("행동력 보내기 버튼")]
			public UIButton UIButton_Gift;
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
		/// 길드원 데이터
		/// </summary>
		private DC_GUILD_MEMBER guildMember;

		#endregion Variables

		#region Unity Events

		private void Awake()
		{
			// 행동력 보내기 버튼은 잠시 보이지 않도록 합니다.
			uiElements.UIButton_Gift.gameObject.SetActive(false);

			// The gift button is hidden in Awake, and both reset and SetData keep it disabled.
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Gift);
			EventDelegate.Set(uiElements.UIButton_Gift.onClick, () =>
			{
			});
		}

		#endregion Unity Events

		#region Functions

		/// <summary>
		/// 데이터 초기화
		/// </summary>
		private void reset()
		{
			// Clears the stored member as well as every label, so a recycled row shows nothing of
			// its previous member.
			guildMember = null;
			uiElements.UITexture_Master.spriteName = string.Empty;
			ZENMETORTextUtil.localize(uiElements.UILabel_Level);
			uiElements.UILabel_Name.text = string.Empty;
			ZENMETORTextUtil.localize(uiElements.UILabel_Time);
			ZENMETORTextUtil.localize(uiElements.UILabel_Score);
			ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel);
			uiElements.UIButton_Gift.isEnabled = false;
		}

		/// <summary>
		/// 스크롤 뷰 아이템의 초기화 델리게이트
		/// 데이터 설정
		/// </summary>
		public void SetData(DC_GUILD_MEMBER guildMember)
		{
			// Null clears the row; ContentGuild sends it for index -1.
			if (guildMember == null)
			{
				reset();
				return;
			}

			this.guildMember = guildMember;

			// The account may be missing; the name then still carries the uid link, but with empty
			// display text.
			DC_SIMPLE_ACCOUNT account = FriendGlobals.getSimpleAccount(guildMember.auid);
			if (account == null)
			{
				uiElements.UITexture_Master.spriteName = string.Empty;
                uiElements.UILabel_Name.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, string.Empty);
            }
			else
			{
				uiElements.UITexture_Master.spriteName = System.IO.Path.GetFileName(SBBUIUtil.getLeaderMasterImage(account));
                // The display name is wrapped together with the member's uid through
                // MakeVisitAccountText.
                uiElements.UILabel_Name.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, account.name);
            }

            // The level and last-connect time calls receive the looked-up account even when it is
            // null.
            ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(account)); // 레벨 : XXX
			SBBUIUtil.setLastConnectTimeFromSimpleAccount(uiElements.UILabel_Time, account); // XX전 접속
			
			// Contribution is taken from the member record. The guild level below uses the same
			// below-4 rule as the player's card in ContentGuild.
			ZENMETORTextUtil.localize(uiElements.UILabel_Score, "UI.Guild.MemberList.Score", guildMember.contribute); // 기여도 : XXX

			// 길드 레벨
			if (guildMember.level < 4)
				ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel, string.Format("{0}.{1}", "UI.Guild.MemberLevel", guildMember.level));
			else
				ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel);

			// 행동력 보내기 버튼 비활성화
			uiElements.UIButton_Gift.isEnabled = false;
		}

		#endregion Functions
	}
}
