/*
 * Shows the guild main screen: guild name, level, accumulated contribution bar, guild coin, the
 * player's own member card, the other members in a recycled scroll view, and a notice or
 * introduction text switched by two tabs. Awake wires the buttons and tabs and subscribes to
 * guild-data and account-info events. Start and both event handlers all call updateScreen, which
 * reads everything from DataManager. While the object is inactive, updateScreen only sets
 * needUpdate, and OnEnable performs that deferred refresh once Start has run. The scroll view
 * reads its rows from the member list with the player removed, through onInitializeItem.
 */
namespace Coma.OutGame.Guild
{
	using System.Collections.Generic;
	using UnityEngine;
	using CommonDataClass;
	using static Coma.Data.Guild;
	using Coma.Game.GUI;
	using Coma.OutGame.Event;
	using Coma.OutGame.Friend;
	using Coma.OutGame.UILogicEvent;
	using Coma.Utility;
	using Coma.UI.Component;

	public class ContentGuild : ZENMETORContainerBase
	{
		#region Nested Classes

		/// <summary>
		/// 내 정보
		/// </summary>
		[System.Serializable]
		public struct MyElements
		{
			[Tooltip("마스터 얼굴")]
			public UISprite UITexture_Master;

			[Tooltip("레벨")]
			public UILabel UILabel_Level;

			[Tooltip("닉네임")]
			public UILabel UILabel_Name;

			[Tooltip("길드 레벨")]
			public UILabel UILabel_GuildLevel;

			[Tooltip("기여도")]
			public UILabel UILabel_Score;
		}

		/// <summary>
		/// 탭 데이터
		/// </summary>
		private struct TabData
		{
			/// <summary>
			/// Pairs a tab button with the tab it selects; updateByTabType scans these pairs to
			/// find the toggle to switch on.
			/// </summary>
			public UIButton tabButton;
			public TabType tabType;
		}

		/// <summary>
		/// 탭 타입
		/// </summary>
		private enum TabType
		{
			/// <summary>
			/// This is the first member, so the unset selectedTabType field starts as Comment and
			/// the notice tab is the one shown at first.
			/// </summary>
			Comment,
			Introduction,
		}

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("내 정보")]
			public MyElements myElements;

			[Tooltip("텍스트 : 길드 코인")]
			public UILabel UILabel_GuildCoin;

			[Tooltip("텍스트 : 길드원 목록")]
			public UILabel UILabel_MemberList;

			[Tooltip("텍스트 : 길드원 수")]
			public UILabel UILabel_MemberCount;

			[Tooltip("길드원 목록")]
			public SBBUIScrollView SBBUIScrollView_Member;

			[Tooltip("텍스트 : 길드 정보")]
			public UILabel UILabel_GuildInfo;

			[Tooltip("탭 버튼 : 길드 공지")]
			public UIButton UIButton_TabComment;

			[Tooltip("탭 버튼 : 길드 소개")]
			public UIButton UIButton_TabIntroduction;

			[Tooltip("버튼 : 수정")]
			public UIButton UIButton_Edit;

			[Tooltip("스크롤 뷰 : 길드 공지/소개 공통")]
			public UIScrollView UIScrollView_Comment;

			[Tooltip("텍스트 : 길드 공지/소개 공통")]
			public UILabel UILabel_Comment;

			[Tooltip("버튼 : 길드 상점")]
			public UIButton UIButton_Shop;

			[Tooltip("버튼 : 아이템 판매")]
			public UIButton UIButton_ItemSell;

			[Tooltip("버튼 : 길드 탈퇴")]
			public UIButton UIButton_GuildLeave;

			[Tooltip("텍스트 : 길드 레벨")]
			public UILabel UILabel_GuildLevel;

			[Tooltip("텍스트 : 길드 누적 기여도")]
			public UILabel UILabel_GuildAccumulatedContributiveness;

			[Tooltip("길드 누적 기여도 막대")]
			public UISprite UISprite_GuildAccumulatedContributiveness;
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
		/// Set in Start. On first activation OnEnable runs before Start, so this guard keeps that
		/// first OnEnable from refreshing before Start does.
		/// </summary>
		private bool onStartCompleted = false;

		/// <summary>
		/// 갱신 필요함
		/// </summary>
		private bool needUpdate = true;

		/// <summary>
		/// 내 길드원 정보가 제거된 길드원 목록
		/// </summary>
		private List<DC_GUILD_MEMBER> guildMemberListWithoutMe = new List<DC_GUILD_MEMBER>();

		/// <summary>
		/// 선택된 탭 타입
		/// </summary>
		private TabType selectedTabType;

		/// <summary>
		/// 탭 데이터 목록
		/// </summary>
		private List<TabData> tabDataList;

		#endregion Variables

		#region Unity Events

		private void Awake()
		{
			// 탭 구성
			tabDataList = new List<TabData>();
			// Tabs are registered before anything reads tabDataList; their order here is the order
			// in which updateByTabType scans them.
			configTab(TabType.Comment, uiElements.UIButton_TabComment, "UI.Guild.Guild.GuildComment");
			configTab(TabType.Introduction, uiElements.UIButton_TabIntroduction, "UI.Guild.Guild.GuildIntroduction");

			// 길드원 목록 구성
			ZENMETORTextUtil.localize(uiElements.UILabel_MemberList, "UI.Guild.Guild.Member");
			// The scroll view calls back for each visible row with an index into
			// guildMemberListWithoutMe, or with -1 for an empty row.
			uiElements.SBBUIScrollView_Member.onInitializeItem = onInitializeItem;

			// 길드 공지/소개 스크롤뷰 구성
			SBBUIScrollView.setScrollViewProps(uiElements.UIScrollView_Comment);
			// Notice or introduction text that fits inside the view cannot be dragged.
			uiElements.UIScrollView_Comment.disableDragIfFits = true;

			// 수정 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Edit, "UI.Guild.Guild.Button.Edit");
			EventDelegate.Set(uiElements.UIButton_Edit.onClick, () =>
			{
				// 수정 팝업 열기
				bool isComment = (selectedTabType == TabType.Comment);
				// The popup learns which text to edit from the tab selected at click time: true
				// for the notice, false for the introduction.
				EventManager.Send(new Guild_OpenGuildTextEdit(isComment));
			});

			// 길드 상점 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Shop, "UI.Guild.Guild.Button.GuildShop");
			EventDelegate.Set(uiElements.UIButton_Shop.onClick, () =>
			{
				// 길드 상점 팝업 열기
				EventManager.Send(new Guild_OpenGuildStore());
			});

			// 아이템 판매 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_ItemSell, "UI.Guild.Guild.Button.Contribute");
			EventDelegate.Set(uiElements.UIButton_ItemSell.onClick, () =>
			{
				// 길드 아이템 판매 팝업 열기
				EventManager.Send(new Guild_OpenItemSell());
			});

			// 길드 탈퇴 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_GuildLeave, "UI.Guild.Guild.Button.GuildLeave");
			EventDelegate.Set(uiElements.UIButton_GuildLeave.onClick, () =>
			{
				// 길드 탈퇴 쿼리
				GuildGlobals.quitGuild();
			});
			// The leave button is hidden for the guild master; this is decided once here in Awake
			// and is not re-evaluated by updateScreen.
			uiElements.UIButton_GuildLeave.gameObject.SetActive(Data.DataManager.Instance.guild.isGuildMaster() == false);

			// 이벤트 핸들러 등록
			EventManager.Add<Guild_UpdateDataGuild>(OnUpdateDataGuild);
			// Both events lead to updateScreen, which defers itself while the object is inactive.
			EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
		}

		private void Start()
		{
			// Set before the refresh so that later OnEnable calls may refresh. needUpdate keeps
			// its initial true here, so the first re-enable after Start also refreshes once.
			onStartCompleted = true;
			updateScreen();
		}
        
		#endregion Unity Events

		#region Container Event Handlers

		private void OnEnable()
		{
			if (onStartCompleted == true)
			{
				// Refresh only if a refresh was requested while inactive, or the initial flag is
				// still set. The flag is cleared first, so updateScreen can set it again if it has
				// to defer.
				if (needUpdate == true)
				{
					needUpdate = false;
					updateScreen();
				}
			}
		}

		#endregion Container Event Handlers

		#region Functions
		
		/// <summary>
		/// 길드 정보 갱신
		/// </summary>
		private void updateScreen()
		{
			// activeSelf checks only this object's own flag; when it is off, the refresh is
			// remembered and replayed by OnEnable instead of touching hidden widgets.
			if (gameObject.activeSelf == false)
			{
				needUpdate = true;
				return;
			}

			// 길드 이름 표시
			if (Data.DataManager.Instance.guild.hasGuild() == true)
			{
				uiElements.UILabel_GuildInfo.text = Data.DataManager.Instance.guild.guild.name;
			}
			else
			{
				uiElements.UILabel_GuildInfo.text = string.Empty;
			}

			// 길드원 목록 표시
			guildMemberListWithoutMe = Data.DataManager.Instance.guild.guildMemberList.Clone();
			// Counted before the player's row is removed, so the player is included: 12 members
			// with a maximum of 30 shows "12/30", while the scroll view below gets 11 rows.
			setMemberCount(guildMemberListWithoutMe.Count, Data.DataManager.Instance.guild.getGuildMaxMemberCount());
			// Finds the player's own row by account uid; -1 means the player is not in the member
			// list, and the card is blanked.
			int myIndex = guildMemberListWithoutMe.FindIndex(x => x.auid == Data.DataManager.Instance.accountInfo.uid);
			if (myIndex == -1)
			{
				// 길드에 가입하지 않았다면
				uiElements.myElements.UITexture_Master.spriteName = string.Empty;
				ZENMETORTextUtil.localize(uiElements.myElements.UILabel_Level);
				uiElements.myElements.UILabel_Name.text = string.Empty;
				ZENMETORTextUtil.localize(uiElements.myElements.UILabel_GuildLevel);
				ZENMETORTextUtil.localize(uiElements.myElements.UILabel_Score);
			}
			else
			{
				// 길드에 가입했다면
				DC_GUILD_MEMBER myInfo = guildMemberListWithoutMe[myIndex];
				// The player's row is taken out of this list so it appears only on the card above
				// and not in the scroll view.
				guildMemberListWithoutMe.RemoveAt(myIndex);

				// Profile data is looked up by uid; when no account is found, the face and the
				// name stay empty.
				DC_SIMPLE_ACCOUNT account = FriendGlobals.getSimpleAccount(myInfo.auid);
				if (account == null)
				{
					uiElements.myElements.UITexture_Master.spriteName = string.Empty;
					uiElements.myElements.UILabel_Name.text = string.Empty;
				}
				else
				{
					// Only the file name part of the leader image path is used as the sprite name.
					uiElements.myElements.UITexture_Master.spriteName = System.IO.Path.GetFileName(SBBUIUtil.getLeaderMasterImage(account));
					uiElements.myElements.UILabel_Name.text = account.name;
				}

				ZENMETORTextUtil.localize(uiElements.myElements.UILabel_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(account)); // 레벨 : XXX

				// Member levels below 4 build a key from the level, for example level 2 gives
				// "UI.Guild.MemberLevel.2"; any other level calls localize with no key.
				if (myInfo.level < 4)
					ZENMETORTextUtil.localize(uiElements.myElements.UILabel_GuildLevel, string.Format("{0}.{1}", "UI.Guild.MemberLevel", myInfo.level)); // 길드 레벨
				else
					ZENMETORTextUtil.localize(uiElements.myElements.UILabel_GuildLevel);

				ZENMETORTextUtil.localize(uiElements.myElements.UILabel_Score, "UI.Guild.MemberList.Score", myInfo.contribute); // 기여도 : XXX
			}
			// The row count matches the list without the player, so the indices passed to
			// onInitializeItem stay inside it.
			uiElements.SBBUIScrollView_Member.SetDataCount(guildMemberListWithoutMe.Count); // 나를 제외한 길드원들만 표시

			// 수정 버튼은 길드장에게만 보임
			uiElements.UIButton_Edit.gameObject.SetActive(Data.DataManager.Instance.guild.checkCommand(GuildCommand.EditCommentAndIntroduction)); // 공지/소개 수정 권한 체크
			
			// 길드 레벨
			ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel, "Glossary.Common.Level", Data.DataManager.Instance.guild.guild.level); // 레벨 : XXX

			// 길드 누적 기여도
			int currentExp = 0;
			int maxExp = 0;
			// Derives, from the guild's total exp, the current and maximum values that the text
			// and the bar below display.
			GuildGlobals.calculateGuildContributivenessCurrentAndMax(Data.DataManager.Instance.guild.guild.exp, out currentExp, out maxExp);
			ZENMETORTextUtil.localize(uiElements.UILabel_GuildAccumulatedContributiveness, "UI.Guild.Guild.Exp", ZENMETORTextUtil.currencyFormat(currentExp), ZENMETORTextUtil.currencyFormat(maxExp)); // 길드 누적 기여도 텍스트 : XXX / XXX
			// The bar fill is the ratio of the two values, for example 250 of 1000 fills 0.25.
			uiElements.UISprite_GuildAccumulatedContributiveness.fillAmount = (float)currentExp / (float)maxExp; // 길드 누적 기여도 막대
			// Guild coin comes from account info, which is why UpdateAccountInfo also refreshes
			// this screen.
			uiElements.UILabel_GuildCoin.text = ZENMETORTextUtil.currencyFormat(Data.DataManager.Instance.accountInfo.guildCoin);

			// Tab content is refreshed last so the notice or introduction reflects the guild data
			// just read.
			updateByTabType();
		}

		/// <summary>
		/// 길드원 스크롤 뷰 아이템의 초기화 델리게이트
		/// </summary>
		public void onInitializeItem(GameObject go, int index)
		{
			// Index -1 clears the row. Any other index reads guildMemberListWithoutMe, so it must
			// be below the count last passed to SetDataCount.
			if (index == -1)
				go.GetComponent<ContentGuildMemberListItem>().SetData(null);
			else
				go.GetComponent<ContentGuildMemberListItem>().SetData(guildMemberListWithoutMe[index]);
		}

		/// <summary>
		/// 길드원 인원수 설정
		/// </summary>
		private void setMemberCount(int current, int max)
		{
			uiElements.UILabel_MemberCount.text = string.Format("{0}/{1}", current, max); // XX / XX
		}

		/// <summary>
		/// 선택된 탭에 따른 갱신
		/// </summary>
		private void updateByTabType()
		{
			// Only the entry matching selectedTabType is handled: its toggle is switched on and
			// the shared label gets that tab's text.
			foreach (var data in tabDataList)
			{
				if (data.tabType == selectedTabType)
				{
					// 탭 버튼 갱신
					data.tabButton.GetComponent<UIToggle>().value = true;

					// 탭 선택에 따른 갱신
					if (selectedTabType == TabType.Comment)
					{
						// 길드 공지
						uiElements.UILabel_Comment.text = Data.DataManager.Instance.guild.guild.notice;
					}
					else if (selectedTabType == TabType.Introduction)
					{
						// 길드 소개
						uiElements.UILabel_Comment.text = Data.DataManager.Instance.guild.guild.introduce;
					}
					else
					{
						// Any other tab type shows an empty text.
						uiElements.UILabel_Comment.text = string.Empty;
					}
					break;
				}
			}

			// Runs even if no tab matched, and returns the text view to its start position so new
			// text is not shown at the previous scroll offset.
			uiElements.UIScrollView_Comment.ResetPosition();
		}

		/// <summary>
		/// 탭 구성
		/// </summary>
		private void configTab(TabType tabType, UIButton tabButton, string tabText)
		{
			// 리스트에 추가
			TabData data = new TabData();
			data.tabButton = tabButton;
			data.tabType = tabType;
			// Each call captures its own tabType in the click handler below, so each button
			// selects its own tab.
			tabDataList.Add(data);

			// 버튼명 설정
			ZENMETORTextUtil.localizeButton(tabButton, tabText);

			// 버튼 이벤트 설정
			EventDelegate.Set(tabButton.onClick, () =>
			{
				// 선택 처리
				selectTab(tabType);
			});
		}

		/// <summary>
		/// 탭 선택 처리
		/// </summary>
		private void selectTab(TabType tabType)
		{
			// Clicking the tab that is already selected does nothing. Because selectedTabType
			// starts as Comment, the first click on the notice tab is ignored, while updateScreen
			// has already shown the notice.
			if (tabType == selectedTabType)
				return;

			selectedTabType = tabType;
			updateByTabType();
		}

		#endregion Functions

		#region Event Handlers
		
		/// <summary>
		/// 길드 데이터 업데이트 완료 알림
		/// </summary>
		private void OnUpdateDataGuild(Guild_UpdateDataGuild e)
		{
			// Guild data changed; updateScreen re-reads all of it, or defers the refresh while the
			// object is inactive.
			updateScreen();
		}

		/// <summary>
		/// 계정 정보 업데이트 요청 이벤트
		/// </summary>
		private void OnUpdateAccountInfo(UpdateAccountInfo e)
		{
			// Account changes also affect the player's card and the guild coin, so the whole
			// screen is refreshed.
			updateScreen();
		}

		#endregion
	}
}
