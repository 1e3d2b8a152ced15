/*
 * Shows the end-of-stage result popup. Show stores the ResultData, resets the labels, stars and
 * buttons, and activates either the Win or the Lose child. It then starts separate coroutines for
 * the score count-up, the money count-up and, on a win, the star animation, each waiting its own
 * delay from uiElements. The buttons appear only after the money count-up ends, and each button
 * just sends an InGameResult_ButtonClick event with its type.
 */
using UnityEngine;
using System.Collections;
using Coma.Utility;
using Coma.Data;
using CommonDataClass;
using System;

namespace Coma.Game.GUI {
	public class ResultOAD : Coma.OutGame.PopupBase
	{
		[Serializable]
		public struct UIElements
		{
			[Tooltip("완료 BGM")]
			public AudioClip bgmComplete;
			[Tooltip("완료 BGM 딜레이")]
			public float bgmDelay;

			[Tooltip("완료 별 프리펩")]
			public GameObject starPrefab;
			[Tooltip("완료 별 시작 딜레이")]
			public float clearStarDelay;
			[Tooltip("완료 별 연출 간격")]
			public float clearStarInterval;

			[Tooltip("점수 시작 딜레이")]
			public float scoreDelay;
			[Tooltip("게임 머니 시작 딜레이")]
			public float gameMoneyDelay;

			[Tooltip("텍스트 : 점수")]
			public UILabel UILabel_Score;
			[Tooltip("텍스트 : 게임 머니")]
			public UILabel UILabel_GameMoney;

			[Tooltip("버튼 영역")]
			public GameObject GameObject_ButtonArea;
			[Tooltip("메인 버튼")]
			public UIButton UIButton_Main;
			[Tooltip("닫기 버튼")]
			public UIButton UIButton_Close;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		ResultData data;

		public override void Initialize(bool isAdditiveUI) {
			base.Initialize(isAdditiveUI);
		}

		protected override void Awake()
		{
			base.Awake();
			// Turns off ignoreTimeScale on every child tweener, so their animations follow
			// Time.timeScale and stall while it is 0.
			UITweener[] tweeners = transform.GetComponentsInChildren<UITweener>();
			for(int i=0; i<tweeners.Length; ++i)
			{
				tweeners[i].ignoreTimeScale = false;
			}

			// EventDelegate.Set replaces any handlers already on the button, so calling Awake
			// again does not pile up bindings.
			EventDelegate.Set(uiElements.UIButton_Main.onClick, () => { resultButtonClick(Result.ButtonType.Main); });
			EventDelegate.Set(uiElements.UIButton_Close.onClick, () => { resultButtonClick(Result.ButtonType.Close); });
		}

		public void Show(ResultData data)
		{
			Show();

			// The field must be set before the coroutines start, because playStar and
			// playGameMoney read it only after their delays.
			this.data = data;

			initUIs();

			// Relies on the ordering of StageResultType: WIN and every value above it count as a
			// win, anything below as a loss.
			if(data.stageResult >= StageResultType.WIN) {
				EventManager.Send( new Coma.Game.Event.GameResultStartWin() );
				transform.SetChildActive("Win", true);
				transform.SetChildActive("Lose", false);
				transform.FindComponent<UIPlaySound>("Win").Play();
			}
			else {
				EventManager.Send( new Coma.Game.Event.GameResultStartLose() );
				transform.SetChildActive("Win", false);
				transform.SetChildActive("Lose", true);
				transform.FindComponent<UIPlaySound>("Lose").Play();
			}
			StartCoroutine(playScore(uiElements.scoreDelay, data.oadScore));
			StartCoroutine(playGameMoney(uiElements.gameMoneyDelay));

			if(data.stageResult >= StageResultType.WIN) {
				StartCoroutine(playStar(uiElements.clearStarDelay));
				if(data.IsStageComplete() && uiElements.bgmComplete != null) {
					Singleton<SoundManager>.Instance.PlayBGM(null, uiElements.bgmDelay);
					NGUITools.PlaySound(uiElements.bgmComplete);
				}
			}
		}

		void initUIs()
		{
			hideButtons();
			initStar();
			uiElements.UILabel_Score.text = "0";
			uiElements.UILabel_GameMoney.text = "0";
		}

		void initStar()
		{
			// Removes the star instances a previous Show left in each slot, so showing the popup
			// again does not stack stars.
			Transform stars = transform.Find("Win/Stars");

			for(int i = 0; i < stars.childCount; ++i)
			{
				stars.GetChild(i).RemoveAllChild();
			}
		}

		IEnumerator playStar(float delay)
		{
			yield return new WaitForSeconds(delay);

			StageResultType stageResult = data.stageResult;
			if(data.gameModeType == GameModeType.OAD)
				stageResult = StageResultType.WIN_3STAR;

			// Stars are the number of enum steps above WIN (OAD mode always uses the three-star
			// result), capped by the slot count below; a plain WIN gives zero and skips the block.
			int starCount = (int)stageResult - (int)StageResultType.WIN;
			if(starCount > 0) {
				Transform starTransfomr = transform.Find("Win/Stars");

				for(int i = 0; i < Mathf.Min(starCount, starTransfomr.childCount); ++i) {
					Transform parent = starTransfomr.GetChild(i);
					GameObject go = NGUITools.AddChild( starTransfomr.GetChild(i).gameObject, uiElements.starPrefab);
					go.transform.parent = parent;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					// Staggers the stars: star i starts clearStarInterval * i seconds after the
					// first.
					go.transform.DelayTweeners( uiElements.clearStarInterval * i );
					go.transform.ReplayTweeners();
				}
			}
		}

		IEnumerator playScore(float delay, int score)
		{
			uiElements.UILabel_Score.text = "0";
			yield return new WaitForSeconds(delay);

			// Counts up with a step that doubles each frame: for a score of 10 the label shows +1,
			// +3, +7 and then is clamped to +10. A negative score counts its absolute value with a
			// minus sign, and 0 leaves "0" with no sign.
			string sign = "+";
			if(score < 0)
				sign = "-";

			int start = 0;
			int end = Mathf.Abs(score);
			int increase = 1;

			while(start < end)
			{
				start += increase;
				increase += increase;
				if(start > end)
					start = end;
				uiElements.UILabel_Score.text = string.Format("{0}{1}", sign, start.currencyFormat());
				yield return 0;
			}
		}

		IEnumerator playGameMoney(float delay)
		{
			uiElements.UILabel_GameMoney.text = "0";
			yield return new WaitForSeconds(delay);

			int start = 0;
			// Counts the money gain the same way; a loss or no change clamps to 0, so the loop is
			// skipped and the buttons appear right after the delay.
			int end = Mathf.Max((int)(data.accountInfo.moneyCurr - data.accountInfo.moneyPrev), 0);
			int increase = 1;

			while(start < end)
			{
				start += increase;
				increase += increase;
				if(start > end)
					start = end;
				uiElements.UILabel_GameMoney.text = start.currencyFormat();
				yield return 0;
			}

			// The buttons and the completion flag depend on this call, so they wait for the money
			// count-up, not for the score or the stars.
			defaultEffectCompleted();
		}

		void defaultEffectCompleted()
		{
					StartCoroutine(playRemainingEffects());
		}

		IEnumerator playRemainingEffects()
		{
			showButtons();

			allEffectCompleted();

			yield return 0;
		}

		void hideButtons()
		{
			uiElements.GameObject_ButtonArea.SetActive(false);
		}

		void showButtons()
		{
			uiElements.GameObject_ButtonArea.SetActive(true);
		}

		void allEffectCompleted()
		{
			DataManager.Instance.uiLogicManager.inGame.resultEffectCompleted = true;
		}

		void resultButtonClick( Result.ButtonType buttonType )
		{
			EventManager.Send(new Coma.Game.Event.InGameResult_ButtonClick(buttonType));
		}
	}
}
