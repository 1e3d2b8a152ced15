/*
 * Runs the end-of-stage result popup. Show chooses a win or lose layout from the ResultData and
 * schedules staggered animations through Invoke and coroutines, with every delay taken from the
 * serialized Attributes. The win layout is also used for exchange and chronos modes whatever the
 * outcome. On that path PlayItem ends by calling defaultEffectCompleted; on the lose path a timed
 * Invoke calls it instead. That call runs three popups in strict order (master memories, new game
 * modes, book clear), shows the buttons unless a book effect is pending, and then sets the shared
 * resultEffectCompleted flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.Game.Event;
using Coma.OutGame;
using Coma.Utility;
using Coma.OutGame.SelectChapter;

namespace Coma.Game.GUI {

	public class Result : PopupBase {

		/// <summary>
		/// Played once the stage is complete; bgmDelay is passed with a null clip to PlayBGM at the
		/// same moment.
		/// </summary>
		public AudioClip bgmComplete;
		public float bgmDelay;

		public Attributes attributes;
		public ItemAttributes itemattributes;

		private ResultData data;

		/// <summary>
		/// Values travel in InGameResult_ButtonClick. BookClearEffect has no button of its own and
		/// is sent when the book clear effect reports it has closed.
		/// </summary>
		public enum ButtonType {
			Main, Close, Retry, Next, BookClearEffect
		}
		/// <summary>
		/// One instance is reused across Show calls; check overwrites both of its fields each time,
		/// so nothing carries over from an earlier result.
		/// </summary>
		private BookClearChecker bookClearChecker = new BookClearChecker();

		public Result() {}

		public override void Initialize(bool isAdditiveUI) {
			base.Initialize(isAdditiveUI);
		}

		protected override void Awake() {
			base.Awake();

			// Switching every child tweener to scaled time lets the animations follow
			// Time.timeScale, as the Invoke and WaitForSeconds delays that start them do.
			UITweener[] tweners = transform.GetComponentsInChildren<UITweener>();
			for(int i=0; i < tweners.Length; i++) {
				tweners[i].ignoreTimeScale = false;
			}

			// The buttons only raise an InGameResult_ButtonClick event. Whatever acts on Main,
			// Retry and the rest listens for that event outside this class.
			EventDelegate.Set(attributes.UIButton_Main.onClick,   delegate() { resultButtonClick(ButtonType.Main);   });
			EventDelegate.Set(attributes.UIButton_Close.onClick,  delegate() { resultButtonClick(ButtonType.Close);  });
			EventDelegate.Set(attributes.UIButton_Retry.onClick,  delegate() { resultButtonClick(ButtonType.Retry);  });
			EventDelegate.Set(attributes.UIButton_Next.onClick,   delegate() { resultButtonClick(ButtonType.Next);   });
			// Closing the book clear effect is turned into a BookClearEffect click. The
			// unexpected-mission event starts the banner that leads to a new game.
			EventManager.Add<InGameResult_BookClearEffectClosed>(OnBookClearEffectClosed);
			EventManager.Add<InGameResult_StartUnexceptedMission>(OnStartUnexceptedMission);
		}

		public void Show(ResultData data) {

			base.Show(null);
			attributes.unexpectedMission.SetActive(false);
			this.data = data;
			SelectChapterGlobals.stageSelectManager.storyModeEnd(data);
			bookClearChecker.check(data);
			if (bookClearChecker.needEffectBookUnlock == true) {
				// Stores the list returned by the unlockedBookIDList getter, which is built with
				// Clone() on each access.
				DataManager.Instance.uiLogicManager.inGame.unlockedBookIDList = bookClearChecker.unlockedBookIDList;
			}

			reset();

			// StageResultType is compared by order, so any value at or above WIN counts as a win.
			// SetData and PlayClearStar read the distance above WIN as a star count.
			if (data.stageResult >= StageResultType.WIN) {
				EventManager.Send(new GameResultStartWin());
				transform.SetChildActive("Win", true);
				transform.FindComponent<UIPlaySound>("Win", true).Play();
				transform.SetChildActive("Lose", false);

			} else {
				EventManager.Send(new GameResultStartLose());
				transform.SetChildActive("Win", false);
				transform.SetChildActive("Lose", true);
				transform.FindComponent<UIPlaySound>("Lose", true).Play();
			}

			// exchange and chronos take the info and reward layout even on a loss, so they run the
			// same timed sequence as a win.
			if (data.stageResult >= StageResultType.WIN ||
				data.gameModeType == GameModeType.exchange ||
				data.gameModeType == GameModeType.chronos) {

				//------------------------------------------------
				// Win

				transform.SetChildActive("InfoArea", true);
				transform.SetChildActive("ContentsGuide", false);

				SetData();
				// Every delay is measured from this moment and none waits for another, so the
				// order on screen comes only from the attribute values. PlayMoney and PlayItem are
				// started by name, so each takes its delay as the single allowed argument.
				this.Invoke("PlayClearStar", attributes.clearStarDelay);
				this.Invoke("PlayAccountInfo", attributes.accountLevelDelay);
				this.Invoke("PlayMission", attributes.missionDelay);
				this.Invoke("PlayMasterInfo", attributes.masterLevelDelay);
				this.StartCoroutine("PlayMoney", attributes.moneyDelay);
				this.StartCoroutine("PlayItem", attributes.itemDelay);

				// IsStageComplete is tested separately from the win check, so the complete jingle
				// can be limited to a subset of wins.
				if (data.IsStageComplete() && bgmComplete != null) {
					SoundManager.Instance.PlayBGM(null, bgmDelay);
					NGUITools.PlaySound(bgmComplete);
				}

			} else {

				//------------------------------------------------
				// Lose

				transform.SetChildActive("InfoArea", false);
				transform.SetChildActive("ContentsGuide", true);

				LevelLimitter comp = null;

				// Each guide entry gets the account level at which its system opens, read from the
				// global value table.
				comp = transform.FindComponent<LevelLimitter>("ContentsGuide/Info/Core", true);
				comp.SetLimit((int)GlobalValueTable.Get((int)GlobalValueType.CORE_SYSTEM_OPEN_LEVEL).valueNum);

				comp = transform.FindComponent<LevelLimitter>("ContentsGuide/Info/Property", true);
				comp.SetLimit((int)GlobalValueTable.Get((int)GlobalValueType.PROPERTY_SYSTEM_OPEN_LEVEL).valueNum);

				comp = transform.FindComponent<LevelLimitter>("ContentsGuide/Info/Rune", true);
				comp.SetLimit((int)GlobalValueTable.Get((int)GlobalValueType.RUNE_SYSTEM_OPEN_LEVEL).valueNum);

				// The lose path never starts PlayItem, so this Invoke is the only thing that moves
				// the popup on to the remaining effects.
				this.Invoke("defaultEffectCompleted", attributes.defaultEffectTimeWhenLose);
			}
		}

		private void defaultEffectCompleted() {
			StartCoroutine(playRemainingEffects());
		}

		/// <summary>
		/// Each step yields on the one before it, so the popups never overlap. Buttons stay hidden
		/// while a book effect is pending; its close event then sends a BookClearEffect click. The
		/// completion flag is set either way.
		/// </summary>
		private IEnumerator playRemainingEffects() {
			yield return StartCoroutine(PopupMasterMemories.openIfReserved());
			yield return StartCoroutine(checkNewLobbyGameMode());
			yield return StartCoroutine(checkStoryModeBookClear());

			bool visibleButtons = true;
			if (bookClearChecker.needEffect) { visibleButtons = false; }
			if (visibleButtons) { showButtons(); }
			allEffectCompleted();
		}

		/// <summary>
		/// Runs only on a winning first clear. CheckNewContents activates the popup only when
		/// something matches, so with no matches the loop ends at once. Otherwise it waits until
		/// the popup closes.
		/// </summary>
		private IEnumerator checkNewLobbyGameMode() {
			if (data.firstClear && data.stageResult >= StageResultType.WIN) {
				attributes.newContents.CheckNewContents(data.stageID);
				while (attributes.newContents.gameObject.activeSelf) { yield return 0; }
			}
		}

		/// <summary>
		/// Waits only until the additive scene has loaded and the open event has been sent, not
		/// until the effect closes.
		/// </summary>
		private IEnumerator checkStoryModeBookClear() {
			if (bookClearChecker.needEffect) {
				bool loadCompleted = false;
				SceneBase.LoadAdditiveScene("BookClearEffect", () => {
					EventManager.Send(new InGameResult_BookClearEffectOpen(bookClearChecker.clearedBookID, bookClearChecker.unlockedBookIDList));
					loadCompleted = true;
				});
				while (!loadCompleted) { yield return 0; }
			}
		}

		/// <summary>
		/// Hides the mission box and buttons so that PlayMission and showButtons can reveal them
		/// later, once their content is ready.
		/// </summary>
		private void reset() {
			transform.SetChildActive("InfoArea/MissionBox", false);
			transform.SetChildActive("ButtonArea",  false);
		}

		private void showButtons() {
			transform.SetChildActive("ButtonArea",  true);

			// The listed modes hide Retry and Next. STORY may disable Next. Any other mode leaves
			// the buttons as they are in the prefab.
			switch (data.gameModeType) {
				case GameModeType.ARENA:
				case GameModeType.chronos:
				case GameModeType.RAID:
				case GameModeType.exchange:
				case GameModeType.UNEXPECTED_MISSION:
				case GameModeType.clearMission:
					transform.SetChildActive("ButtonArea/Retry",        false);
					transform.SetChildActive("ButtonArea/Next",         false);
					break;

				case GameModeType.STORY:
					{
						// Finds the row after the current stage in StageTable. For example, with
						// IDs 101, 102, 103 and stageID 102 the result is 103. The last row, an
						// incomplete stage or stageID 0 leaves 0, which disables Next.
						int nextStageID = 0;
						if (data.IsStageComplete() && data.stageID != 0) {

							List<StageTable> table = StageTable.table;
							for (int i=0; i < table.Count; i++) {
								if (table[i].ID == data.stageID && i+1 < table.Count) {
									nextStageID = table[i+1].ID;
									break;
								}
							}
						}

						// Next is only changed when there is a scene and tutorialBT is null;
						// otherwise it keeps its previous state.
						if (scene != null && scene.tutorialBT == null) {
							transform.SetChildButtonEnabled("ButtonArea/Next", (nextStageID != 0));
						}

						// The last stage of a book always disables Next, even when a following
						// table row exists.
						if (SBBUIUtil.isLastStageInBook(data.stageID)) {
							transform.SetChildButtonEnabled("ButtonArea/Next", false);
						}
					}
					break;
			}


			// Re-lays out the button grid after its children have been toggled.
			UIGrid grid = transform.FindComponent<UIGrid>("ButtonArea", true);
			if (grid != null) {
				grid.Reposition();
			}
		}

		private void allEffectCompleted() {
			// Marks the end of the whole result sequence on the shared in-game UI logic state.
			DataManager.Instance.uiLogicManager.inGame.resultEffectCompleted = true;
		}


		//------------------------------------------------
		// プレイヤーの取得アイテム、戦闘結果を設定する。

		void SetData() {
			// Zero or more above WIN selects the Win child; below WIN selects Lose.
			int stageResultResource = (int)(data.stageResult - StageResultType.WIN);
			transform.SetChildActive("Win",  stageResultResource >=  0);
			transform.SetChildActive("Lose", stageResultResource < 0);

			Transform star = null;
			// Star slots are cleared of instances from an earlier showing before PlayClearStar
			// fills them. In chronos and clearMission the whole star row is hidden instead.
			star = transform.Find("Win/Stars");
			if (isInvisibleStarMode()) {
				star.SetActive(false);
			} else {
				for (int i=0; i < star.childCount; i++) {
					star.GetChild(i).RemoveAllChild();
				}
			}

			star = transform.Find("InfoArea/UserInfo");
			star.SetChildLabelText("UserName", data.accountInfo.name);
			star.FindComponent<ResultLevelExp>("LevelBar", true).SetAccountLevelExp (data.accountInfo.levelPrev, data.accountInfo.levelCurr, data.accountInfo.expPrev, data.accountInfo.expCurr);

			star = transform.Find("InfoArea/MasterInfo");
			// Fills one slot per masterInfos entry up to the slot count. Extra slots are hidden,
			// and extra entries are not shown. PlayMasterInfo later animates only the active
			// slots.
			for (int i=0; i < star.childCount; i++) {
				if(i < data.masterInfos.Count) {
					Transform masterInfo = star.GetChild(i);
					masterInfo.SetActive(true);
					masterInfo.SetChildLabelText("Level", data.masterInfos[i].levelPrev.ToString());
					masterInfo.FindComponent<ResultLevelExp>("LevelBar", true).SetMasterLevelExp(data.masterInfos[i].sid, data.masterInfos[i].levelPrev, data.masterInfos[i].levelCurr, data.masterInfos[i].expPrev, data.masterInfos[i].expCurr);
				} else {
					star.GetChild(i).SetActive(false);
				}
			}

			star = transform.Find("InfoArea/Reward");
			// Starts the gold at zero; PlayMoney counts it up.
			star.SetChildLabelText("Gold/Label", "0");

			// Clears reward items left from an earlier showing before PlayItem adds new ones.
			star = transform.Find("InfoArea/Reward/Item");
			for (int i=0; i < star.childCount; i++) {
				star.GetChild(i).RemoveAllChild();
			}
		}

		private bool isInvisibleStarMode() {
			return data.gameModeType == GameModeType.chronos || data.gameModeType == GameModeType.clearMission;
		}

		/// <summary>
		/// ARENA, RAID, exchange and UNEXPECTED_MISSION are forced to WIN, which gives zero stars.
		/// For example, a result two steps above WIN fills the first two slots (capped at the slot
		/// count), and star i starts after clearStarInterval * i.
		/// </summary>
		void PlayClearStar() {
			if (isInvisibleStarMode()) { return; }

			StageResultType result = data.stageResult;
			switch (data.gameModeType) {
				case GameModeType.ARENA:
				case GameModeType.RAID:
				case GameModeType.exchange:
				case GameModeType.UNEXPECTED_MISSION:
					result = StageResultType.WIN;
					break;
			}
			int stageResultResource = (int)(result - StageResultType.WIN);

			if (stageResultResource > 0) {
				Transform star = transform.Find("Win/Stars");
				for (int i=0; i < Mathf.Min(stageResultResource, star.childCount); i++) {
					Transform p = star.GetChild(i);
					GameObject go = NGUITools.AddChild(star.GetChild(i).gameObject, attributes.starPrefab);
					go.transform.parent = p;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					go.transform.DelayTweeners(attributes.clearStarInterval * i);
					go.transform.ReplayTweeners();
				}
			}
		}

		/// <summary>
		/// Acts only on wins, so exchange and chronos losses show no missions. The first child of
		/// each label is its completed mark. Labels beyond the mission count are localized with
		/// their own default text.
		/// </summary>
		void PlayMission() {
			if (data.missionInfos == null || data.missionInfos.Count == 0) {
				return;
			}

			if (data.stageResult >= StageResultType.WIN) {
				Transform star = transform.Find("InfoArea/MissionBox");
				for (int i=0; i < star.childCount; i++) {
					Transform p = star.GetChild(i);
					UILabel label = p.GetComponent<UILabel>();
					if (label != null) {
						if (i < data.missionInfos.Count) {
							ResultData.MissionInfo missionInfo = data.missionInfos[i];
							if (missionInfo.complete) {
								label.transform.GetChild(0).SetActive(true);
							} else {
								label.transform.GetChild(0).SetActive(false);
							}
							ZENMETORTextUtil.localizeFunc(label, missionInfo.titleFunc);
						} else {
							label.localize();
						}
					}
				}

				// Shown only after the labels are filled, because reset hid the box.
				star.gameObject.SetActive(true);
				star.ReplayTweeners();
			}
		}

		void PlayAccountInfo() {
			Transform star = transform.Find("InfoArea/UserInfo");
			star.FindComponent<ResultLevelExp>("LevelBar",	true).Play();
		}

		/// <summary>
		/// Active slots are the ones SetData filled; slot i starts after masterLevelInterval * i.
		/// </summary>
		void PlayMasterInfo() {
			Transform star = transform.Find("InfoArea/MasterInfo");
			for (int i=0; i < star.childCount; i++) {
				Transform master = star.GetChild(i);
				if (master.gameObject.activeSelf) {
					master.FindComponent<ResultLevelExp>("LevelBar", true).Play(attributes.masterLevelInterval * i);
				}
			}
		}

		/// <summary>
		/// Resets the label before the delay so an old value never shows. A negative money change
		/// clamps to 0 and shows no count. The step doubles each frame (1, 2, 4, …) and the total
		/// is clamped at the gain. For a gain of 10 the label reads 1, 3, 7, 10.
		/// </summary>
		IEnumerator PlayMoney(float delay) {
			UILabel label = transform.FindComponent<UILabel>("InfoArea/Reward/Gold/Label", true);
			label.text = "0";
			yield return new WaitForSeconds(delay);
			int start = 0;
			int end = Mathf.Max((int)(data.accountInfo.moneyCurr - data.accountInfo.moneyPrev), 0);
			if (start < end) {
				int increase = 1;
				while (start < end) {
					start += increase;
					increase += increase;
					if (start > end) {
						start = end;
					}
					label.text = start.ToString("N0");
					yield return new WaitForEndOfFrame();
				}
			}
			yield return 0;
		}

		/// <summary>
		/// GAME_MONEY rewards are skipped because PlayMoney shows gold. The loop bound caps the
		/// read at the slot count, and index advances only on used slots. With rewards [money, A,
		/// B] and three slots, A lands in slot 0 and B in slot 1.
		/// </summary>
		IEnumerator PlayItem(float delay) {
			yield return new WaitForSeconds(delay);
			DataManager.Instance.accountInfo.CalcCombatPower();
			if (attributes.rewardPrefab == null) {
				SceneBase.ShowMessage("Error!\nNot found prefab!\n\"attributes.rewardPrefab\"", MessageBox.Type.OK);
			} else {
				Transform node = transform.Find("InfoArea/Reward/Item");
				int index = 0;
				for (int i=0; i < Mathf.Min(data.rewardInfos.Count, node.childCount); i++) {
					ResultData.RewardInfo info = data.rewardInfos[i];
					if (info.type == GameResourceType.GAME_MONEY) { continue; }

					Transform child = node.GetChild(index++);
					GameObject go = NGUITools.AddChild(child.gameObject, attributes.rewardPrefab);
					go.transform.localScale = Vector3.zero;
					go.transform.localPosition = Vector3.zero;
					// Each item starts at the rewardStart world position. It fades in and shrinks
					// from 3x to 1x, then moves to its slot once the longer of those two tweens
					// has finished.
					go.transform.position = attributes.rewardStart.position;

					TweenAlpha alpha = TweenAlpha.Begin(go, itemattributes.alphaDuration, 1.0f);
					alpha.from = 0.0f;
					alpha.delay = 0.0f;
					alpha.animationCurve = itemattributes.appearAlpha;

					TweenScale scale = TweenScale.Begin(go, itemattributes.scaleDuration, Vector3.one);
					scale.from = new Vector3(3.0f, 3.0f);
					scale.delay = 0.0f;
					scale.animationCurve = itemattributes.appearScale;

					TweenPosition move = TweenPosition.Begin(go, itemattributes.moveDuration, Vector3.zero);
					move.delay = Mathf.Max(scale.duration, alpha.duration);
					move.animationCurve = itemattributes.move;

					go.GetComponent<RewardSlot>().SetReward(data.rewardInfos[i].type, data.rewardInfos[i].value, data.rewardInfos[i].amount);

					// Waits itemInterval between shown items; skipped money entries add no wait.
					yield return new WaitForSeconds(attributes.itemInterval);
				}
			}

			// Reached whether or not the prefab was found, so the win path always goes on to the
			// remaining effects.
			defaultEffectCompleted();
		}

		/// <summary>
		/// Picks the target scene from the clicked object's name. Names not listed are ignored, and
		/// nothing happens when there is no scene.
		/// </summary>
		public void OnGuideButtonClick(GameObject obj) {
			if (scene == null) { return; }
			switch (obj.name) {
				case "Master":
					scene.ChangeScene("MasterInfo");
					break;

				case "Item":
					scene.ChangeScene("Equipment");
					break;

				// 「Core」ボタン
				case "Core":
					scene.ChangeScene("CoreSystem");
					break;

				case "Property":
					scene.ChangeScene("Property");
					break;

				// 「Rune」ボタン
				case "Rune":
					scene.ChangeScene("Rune");
					break;
			}
		}

		private void resultButtonClick(ButtonType buttonType) {
			EventManager.Send(new InGameResult_ButtonClick(buttonType));
		}

		private void OnBookClearEffectClosed(InGameResult_BookClearEffectClosed e) {
			resultButtonClick(ButtonType.BookClearEffect);
		}

		private void OnStartUnexceptedMission(InGameResult_StartUnexceptedMission e) {
			UnexpectedMissionTriggered();
		}

		/// <summary>
		/// Shows the banner and replays its tweeners. After unexpectedMissionTime it starts an
		/// UNEXPECTED_MISSION game with data.unexpectedMission.
		/// </summary>
		private void UnexpectedMissionTriggered() {
			attributes.unexpectedMission.SetActive(true);
			attributes.unexpectedMission.transform.ReplayTweeners();
			this.Invoke("UnexpectedMissionStart", attributes.unexpectedMissionTime);
		}

		private void UnexpectedMissionStart() {
			GameManager.Instance.StartGame(GameModeType.UNEXPECTED_MISSION, GameModeSubType.NONE, true, null, null, data.unexpectedMission);
		}

		/// <summary>
		/// Works out, from one result, which book was completed and which books were unlocked. A
		/// book ID of 0 means none was completed.
		/// </summary>
		private class BookClearChecker {
			private int _clearedBookID;
			private List<int> _unlockedBookIDList = new List<int>();

			public BookClearChecker() {}

			public bool needEffect {get{ return needEffectBookClear || needEffectBookUnlock; }}
			public bool needEffectBookClear {get{ return _clearedBookID != 0; }}
			public bool needEffectBookUnlock {get{ return _unlockedBookIDList.Count > 0; }}

			public int clearedBookID {
				get { return _clearedBookID; }
			}
			public List<int> unlockedBookIDList {
				get { return _unlockedBookIDList.Clone(); }
			}

			/// <summary>
			/// Every call overwrites both fields, so a result without a clear or unlock resets the
			/// flags.
			/// </summary>
			public void check(ResultData data) {
				if (checkBookClear(data)) {
					_clearedBookID = data.stageID.findBookIDByStage();
				} else {
					_clearedBookID = 0;
				}
				_unlockedBookIDList = checkBookUnlock(data);
			}

			/// <summary>
			/// Only a first clear of a complete STORY stage counts. Rows with clearStageID 0 are
			/// excluded, so unset rows never match stage 0.
			/// </summary>
			private List<int> checkBookUnlock(ResultData data) {
				List<int> result = new List<int>();
				if (data.gameModeType == GameModeType.STORY && data.IsStageComplete() && data.firstClear) {
					List<BookTable> books = BookTable.table.FindAll(x => (x.clearStageID != 0 && x.clearStageID == data.stageID));
					if (books.Count > 0) {
						books.ForEach(x => result.Add(x.ID));
					}
				}
				return result;
			}

			/// <summary>
			/// Counts a book as cleared only when, on a first clear of a complete STORY stage, that
			/// stage is the last stage of its book.
			/// </summary>
			private bool checkBookClear(ResultData data) {
				if (data.gameModeType == GameModeType.STORY && data.IsStageComplete() && data.firstClear) {
					int bookID = data.stageID.findBookIDByStage();
					if (data.stageID == bookID.findLastStageIDOfBook()) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Inspector-set layout references and timings. The delays are seconds measured from Show,
		/// and each interval staggers one entry from the next.
		/// </summary>
		[System.Serializable]
		public struct Attributes {
			public GameObject starPrefab;
			public float clearStarDelay;
			public float clearStarInterval;
			public float missionDelay;
			public float accountLevelDelay;
			public float masterLevelDelay;
			public float masterLevelInterval;
			public float moneyDelay;
			public float itemDelay;
			public float itemInterval;
			public float itemShowTime;
			public float defaultEffectTimeWhenLose;
			public Transform rewardStart;
			public GameObject rewardPrefab;
			public GameObject unexpectedMission;
			public float unexpectedMissionTime;
			public ResultNewContents newContents;
			public UIButton UIButton_Main;
			public UIButton UIButton_Close;
			public UIButton UIButton_Retry;
			public UIButton UIButton_Next;
		}

		/// <summary>
		/// Curves and durations for the alpha, scale and move tweens that bring each reward item
		/// into place.
		/// </summary>
		[System.Serializable]
		public struct ItemAttributes {
			public AnimationCurve appearScale;
			public float scaleDuration;

			public AnimationCurve appearAlpha;
			public float alphaDuration;

			public AnimationCurve move;
			public float moveDuration;
		}
	}
}
