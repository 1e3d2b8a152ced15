/*
 * Shows the zone and reward panels only in Road of Test games. A GameStart event sets their
 * visibility from the game mode, and RoadOfTest_UpdateUI refreshes the labels from
 * RoadOfTestGlobals.gameData. Both handlers are added in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using Coma.Game.Event;
using Coma.Data;
using Coma.OutGame.RoadOfTest;
using Coma.Utility;

namespace Coma.Game.GUI
{
	[AddComponentMenu("Coma/Game/GUI/RoadOfTestUI")]
	public class RoadOfTestUI : MonoBehaviour {
		#region UI 요소
		[Serializable]
		public struct UIElements
		{
			[Tooltip("지역 정보 전체")]
			public GameObject GameObject_ZoneInfoRoot;
			[Tooltip("텍스트 : 난이도")]
			public UILabel Label_ZoneInfoDifficulty;
			[Tooltip("텍스트 : 구간")]
			public UILabel Label_ZoneInfoStep;
			[Tooltip("획득 보상 전체")]
			public GameObject GameObject_Reward;
			[Tooltip("획득 보상 이미지")]
			public UISprite Sprite_RewardIcon;
			[Tooltip("텍스트 : 획득 보상 값")]
			public UILabel Label_RewardValue;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion

		/// <summary>
		/// Starts false, so both panels stay hidden until a GameStart event arrives in ROAD_OF_TEST
		/// mode.
		/// </summary>
		bool visibleExtraUIs = false;
		int rewardCount = 0;
		bool valueSet = false;

		void Awake()
		{
			EventManager.Add<GameStart>(OnGameStart);
			EventManager.Add<RoadOfTest_UpdateUI>(OnUpdateUI);
			uiElements.GameObject_Reward.transform.FinishTweeners(); // NOTE : Awake에서 Replay하면 disable되면서 Reset되기때문에 좋지않음, 그래서 Awake에서 최초에 숨김
		}

		void Start()
		{
			updateExtraUIsVisible();
		}

		void OnDestroy()
		{
			EventManager.Remove(this);
		}

		void updateUI()
		{
			// Update events outside Road of Test mode are ignored.
			if(!visibleExtraUIs)
				return;
			
			uiElements.Label_ZoneInfoDifficulty.localize(RoadOfTestGlobals.gameData.getStageTitle());
			// Shows the total step over a fixed 25.
			uiElements.Label_ZoneInfoStep.text = string.Format("{0}/{1}", RoadOfTestGlobals.gameData.getTotalStep(), 25);
			uiElements.Sprite_RewardIcon.spriteName = System.IO.Path.GetFileName( RoadOfTestGlobals.gameData.getRewardItemIcon() );
			int temp = RoadOfTestGlobals.gameData.getRewardItemCount();

			// The reward tween replays only when the count changes after the first update, so the
			// first fill does not animate.
			if(temp != rewardCount)
			{
				rewardCount = temp;
				if(valueSet)
					uiElements.GameObject_Reward.transform.ReplayTweeners();
			}

			uiElements.Label_RewardValue.text = rewardCount.currencyFormat();
			valueSet = true;
		}

		void updateExtraUIsVisible()
		{
			if(visibleExtraUIs)
			{
				uiElements.GameObject_ZoneInfoRoot.SetActive(true);
				uiElements.GameObject_Reward.SetActive(true);
				updateUI();
			}
			else
			{
				uiElements.GameObject_ZoneInfoRoot.SetActive(false);
				uiElements.GameObject_Reward.SetActive(false);
			}
		}

		void OnGameStart(GameStart data)
		{
			visibleExtraUIs = Singleton<GameManager>.Instance.modeType == CommonDataClass.GameModeType.ROAD_OF_TEST;
			updateExtraUIsVisible();
		}

		void OnUpdateUI(RoadOfTest_UpdateUI e)
		{
			updateUI();
		}
	}
}
