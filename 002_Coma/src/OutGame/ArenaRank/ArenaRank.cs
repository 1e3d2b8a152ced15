/*
 * Runs the ranked arena screen. Start wires each button to an event, a request or the ranking coin
 * store and resets the counters. It opens the store early when the scene param's TabName is
 * RankingCoin, then registers listeners and only after that requests rank info. The rank info
 * response fills the scroll list and scrolls to the player's own row. Account and ranking war
 * updates refresh the coins, reward button and remaining battles. Update counts down the battle
 * delay held in ArenaRankGlobals and shows the server time every frame.
 */
using System;
using Coma.UI.Component;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class ArenaRank : OutGameScene
	{
		[Serializable]
		public struct UIElements
		{
			[Tooltip("서버 시간")]
			public UILabel Label_ServerTime;
			[Tooltip("최근 기록 버튼")]
			public UIButton Button_RecentRecord;
			[Tooltip("등급 설명 버튼")]
			public UIButton Button_GradeInfo;
			[Tooltip("보상 안내 버튼")]
			public UIButton Button_RewardInfo;
			[Tooltip("보상 받기 버튼")]
			public UIButton Button_RewardReceive;
			[Tooltip("전투 대기 시간 텍스트")]
			public UILabel Label_WaitingTime;
			[Tooltip("전투 대기 시간 이미지")]
			public UISprite Sprite_WaitingTime;
			[Tooltip("전투 가능 회수 제목")]
			public UILabel Label_RemainingCountTitle;
			[Tooltip("전투 가능 회수 값")]
			public UILabel Label_RemainingCountValue;
			[Tooltip("랭킹 코인")]
			public UILabel Label_RankingCoin;
			[Tooltip("랭킹 상점 버튼")]
			public UIButton Button_RankingStore;
			[Tooltip("목록")]
			public SBBUIScrollView ScrollView;
			[Tooltip("상점 팝업 프리팹")]
			public GameObject storePopupPrefab;
		}

		[Tooltip("UI 요소들")]
		public ArenaRank.UIElements uiElements;

		private StorePopup storePopup;

		protected override void Start()
		{
			base.Start();

			EventManager.Send<SetCurrentScene>(new SetCurrentScene(this, "SelectGameMode", null), false);

			ZENMETORTextUtil.localizeButton(this.uiElements.Button_RecentRecord, "UI.ArenaRank.Button.RecentRecord");
			EventDelegate.Set(this.uiElements.Button_RecentRecord.onClick, delegate
			{
				// 최근 기록
				EventManager.Send<UILogicEvent.ArenaRank_RecentRecordOpen>(default(UILogicEvent.ArenaRank_RecentRecordOpen), false);
			});

			ZENMETORTextUtil.localizeButton(this.uiElements.Button_GradeInfo, "UI.ArenaRank.Grade");
			EventDelegate.Set(this.uiElements.Button_GradeInfo.onClick, delegate
			{
				// 등급 설명
				EventManager.Send<ArenaRank_GradeInfoOpen>(default(ArenaRank_GradeInfoOpen), false);
			});
			
			ZENMETORTextUtil.localizeButton(this.uiElements.Button_RewardInfo, "UI.ArenaRank.Button.Reward");
			EventDelegate.Set(this.uiElements.Button_RewardInfo.onClick, delegate
			{
				// 보상 설명
				EventManager.Send<UILogicEvent.ArenaRank_RewardInfoOpen>(default(UILogicEvent.ArenaRank_RewardInfoOpen), false);
			});

			// Uses the same text key as the reward info button; setHasReward keeps just one of the
			// two visible.
			ZENMETORTextUtil.localizeButton(this.uiElements.Button_RewardReceive, "UI.ArenaRank.Button.Reward");
			EventDelegate.Set(this.uiElements.Button_RewardReceive.onClick, delegate ()
			{
				ArenaRankUILogic.Request_GetArenaRankReward();
			});

			EventDelegate.Set(this.uiElements.Button_RankingStore.onClick, delegate
			{
				openStoreRankingCoin();
			});

			ZENMETORTextUtil.localize(this.uiElements.Label_RemainingCountTitle, "UI.ArenaRank.BattleCount");

			// This setting decides where scrollToIndex places the player's own row once rank info
			// arrives.
			this.uiElements.ScrollView.scrollToIndexTargetItemPosition = SBBUIScrollView.ScrollToIndexTargetItemPosition.Last;
			this.uiElements.ScrollView.onInitializeItem = onInitializeItem;

			// Clears stale values in ArenaRankGlobals and shows 0/0 before any response can fill
			// them.
			reset();

			if (param != null &&
				param.Contains("TabName") &&
				param.Get<string>("TabName").Equals("RankingCoin"))
			{
				openStoreRankingCoin();
			}

			// Listeners are added before the request below, so its response event cannot be
			// missed.
			EventManager.Add<UILogicEvent.ArenaRank_ResponseGetArenaRankInfo>(OnResponseGetArenaRankInfo);
			EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
			EventManager.Add<UpdateRankingWarInfo>(OnUpdateRankingWarInfo);

			ArenaRankUILogic.Request_GetArenaRankInfo();
		}

		protected override void Update()
		{
			base.Update();

			// The countdown runs only while time remains: each frame passes RealTime.deltaTime to
			// ArenaRankGlobals.setElapsedTime and then redraws the gauge.
			if (ArenaRankGlobals.battleDelayRemainingSec > 0f)
			{
				ArenaRankGlobals.setElapsedTime(RealTime.deltaTime);
				updateBattleDelayTime();
			}

			// Server UTC time is converted to the device's local zone and shown as HH:mm every
			// frame.
			var curTime = Singleton<NetworkManager>.Instance.ServerUtcNow.ToLocalTime();
			ZENMETORTextUtil.localize(this.uiElements.Label_ServerTime, "UI.ServerTime", curTime.ToString("HH:mm"));
		}

		private void updateBattleDelayTime()
		{
			if (ArenaRankGlobals.battleDelayRemainingSec > 0f)
			{
				// The fill is the remaining share of the full delay, and the label rounds up: 7.3
				// of 10 seconds gives a fill of 0.73 and the text 8.
				this.uiElements.Sprite_WaitingTime.fillAmount = ArenaRankGlobals.battleDelayRemainingSec / ArenaRankGlobals.battleDelaySec;
				this.uiElements.Label_WaitingTime.text = Math.Ceiling(ArenaRankGlobals.battleDelayRemainingSec).ToString();
			}
			else
			{
				// Empties the gauge and label once the delay has run out.
				this.uiElements.Sprite_WaitingTime.fillAmount = 0f;
				this.uiElements.Label_WaitingTime.text = string.Empty;
			}
		}

		private void reset()
		{
			setHasReward(false);
			ArenaRankGlobals.Reset();

			this.uiElements.Label_RankingCoin.text = "0";
			this.uiElements.Label_RemainingCountValue.text = string.Format("{0}/{1}", 0, 0);
		}

		private void updateScreenAfterGetArenaRankInfo()
		{
			// The list size comes from ArenaRankGlobals, and each item is filled when the scroll
			// view calls onInitializeItem.
			this.uiElements.ScrollView.SetDataCount(ArenaRankGlobals.arenaRankUserCount);

			int myIndex = ArenaRankGlobals.getMyIndexInUserList();
			this.uiElements.ScrollView.scrollToIndex(myIndex);

			updateBattleDelayTime();
		}

		private void setHasReward(bool bHasReward)
		{
			// Shows the receive button when a reward is pending and the info button otherwise.
			this.uiElements.Button_RewardInfo.gameObject.SetActive(!bHasReward);
			this.uiElements.Button_RewardReceive.gameObject.SetActive(bHasReward);
		}

		private void updateScreen()
		{
			// A non-empty rank_reward string in the ranking war info means a reward is waiting.
			setHasReward(!string.IsNullOrEmpty(Singleton<DataManager>.Instance.rankingWarInfo.rank_reward));

			this.uiElements.Label_RankingCoin.text = ZENMETORTextUtil.currencyFormat(Singleton<DataManager>.Instance.accountInfo.rw_pts);

			int challengeCount = 0, maxChallengeCount = 0;
			ArenaRankGlobals.GetArenaRankPlayCount(out challengeCount, out maxChallengeCount);
			// Shows remaining over maximum battles: 2 played of 5 gives 3/5.
			this.uiElements.Label_RemainingCountValue.text = string.Format("{0}/{1}", maxChallengeCount - challengeCount, maxChallengeCount);
		}

		private void openStoreRankingCoin()
		{
			// The popup is created once as a child of the current scene and reused on later opens.
			if (this.storePopup == null)
			{
				this.storePopup = NGUITools.AddChild(SceneBase.currentScene.gameObject, this.uiElements.storePopupPrefab).GetComponent<StorePopup>();
			}

			this.storePopup.Show(Coma.OutGame.ShopType.RankingCoin);
		}

		private void onInitializeItem(GameObject go, int index)
		{
			go.GetComponent<UserListItem>().SetData(index);
		}

		private void OnResponseGetArenaRankInfo(UILogicEvent.ArenaRank_ResponseGetArenaRankInfo e)
		{
			updateScreenAfterGetArenaRankInfo();
		}

		/// <summary>
		/// Account updates and ranking war updates both redraw the same counters through
		/// updateScreen.
		/// </summary>
		private void OnUpdateAccountInfo(UpdateAccountInfo e)
		{
			updateScreen();
		}

		private void OnUpdateRankingWarInfo(UpdateRankingWarInfo e)
		{
			updateScreen();
		}
	}
}
