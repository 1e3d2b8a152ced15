/*
 * Drives the chapter selection screen. On start it picks a chapter from a passed stage ID or from
 * the remembered current stage. The left and right buttons then step through the flat chapter list
 * built by SelectChapterGlobals.chapterDataManager. Each step writes the book and chapter into
 * SelectChapterGlobals.currentInfo, restyles the title, background and star counter, and refreshes
 * the stage group. Starting a stage or a sweep arrives as events, and both run the shared start
 * check before handing off to GameManager. A finished sweep opens the ResultSweep scene, whose
 * button repeats the sweep in the mode that is5X remembers.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Game;
using Coma.Game.Event;
using Coma.OutGame.Event;
using Coma.OutGame.Popup.ResultSweep;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.SelectChapter
{
	public class SelectChapter : OutGameScene
	{
		[System.Serializable]
		public struct TextGradient
		{
			public Color Top;
			public Color Bottom;
		}

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("스테이지 아이템 그룹 (챕터 8개)")]
			public StageItemGroup[] stageItemGroupList;

			[Tooltip("스테이지 그룹 프리팹 이름 (챕터 8개)")]
			public string[] stageGroupPrefabNameList;

			[Tooltip("스테이지 아이템 그룹")]
			public StageItemGroup stageItemGroup;

			[Tooltip("텍스트 : 제목")]
			public UILabel Label_Chapter;

			[Tooltip("텍스트 : 책")]
			public UILabel Label_BookTitle;

			[Tooltip("책 난이도에 따른 텍스트 색상.\n(난이도 순서대로)\n1. 보통\n2. 어려움\n3. 악몽\n4. 지옥\n...")]
			public TextGradient[] Array_ColorByDifficulty;

			[Tooltip("왼쪽 버튼")]
			public UIButton Button_Left;

			[Tooltip("오른쪽 버튼")]
			public UIButton Button_Right;

			[Tooltip("마스터 버튼")]
			public UIButton Button_Master;

			[Tooltip("별 이미지")]
			public UISprite Sprite_Star;

			[Tooltip("텍스트 : 획득 별 개수")]
			public UILabel Label_Star;

			[Tooltip("보상 받기 버튼")]
			public UIButton Button_Reward;

			[Tooltip("배경")]
			public UITexture Texture_BG;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Index into the chapter data manager's flat list; Start and moveChapter keep it within
		/// 0..count-1.
		/// </summary>
		private int selectedIndex;

		/// <summary>
		/// Mode of the latest sweep, read when the result screen opens and again when its button
		/// repeats the sweep.
		/// </summary>
		private bool is5X;

		protected override void Awake()
		{
			base.Awake();
			ZENMETORTextUtil.localizeButton(uiElements.Button_Reward, "UI.WarriorPerform.Receive.Button.Receive");
			// The reward popup is a separate scene loaded on top of this one; the open event is
			// sent in the load callback, after loading, with the chapter ID selected at that
			// moment.
			EventDelegate.Set(uiElements.Button_Reward.onClick, delegate
			{

				// 스테이지(챕터)별 보상 팝업을 띄운다.
				SceneBase.LoadAdditiveScene("StageReward", delegate
				{
					EventManager.Send(new SelectChapter_RewardOpen(SelectChapterGlobals.currentInfo.getSelectedChapter()));
				});
			});
			EventDelegate.Set(uiElements.Button_Master.onClick, delegate
			{
				SceneBase.DoChangeScene("MasterInfo");
			});
			EventDelegate.Set(uiElements.Button_Left.onClick, delegate
			{
				moveChapter(-1);
			});
			EventDelegate.Set(uiElements.Button_Right.onClick, delegate
			{
				moveChapter(1);
			});
			EventManager.Add<OpenGameResult>(OnOpenGameResult);
			EventManager.Add<SelectChapter_StartStage>(OnStartStage);
			EventManager.Add<SelectChapter_StartStageSweep>(OnStartStageSweep);
			EventManager.Add<SelectChapter_StartStageSweep5X>(OnStartStageSweep5X);
			EventManager.Add<SelectChapter_Refresh>(OnRefresh);
		}

		protected override void Start()
		{
			base.Start();
			// Both managers return early once initialized, so reopening this screen keeps the
			// chapter list and current stage built the first time.
			SelectChapterGlobals.chapterDataManager.initialize();
			SelectChapterGlobals.stageSelectManager.initialize();
			EventManager.Send(new SetCurrentScene(this, "Lobby"));

			// A StageSID parameter takes precedence and also becomes the selected stage; otherwise
			// the stage remembered by the stage select manager is shown and the selection is left
			// unchanged.
			int stageSID = 0;
			if (param.Contains("StageSID")) {
				stageSID = param.Get<int>("StageSID");
				SelectChapterGlobals.currentInfo.setSelectedStage(stageSID);
			}
			else {
				stageSID = SelectChapterGlobals.stageSelectManager.getCurrentStageID();
			}

			// An unknown stage yields chapter 0, which the chapter list never contains, so
			// findIndex returns -1 and the screen falls back to the first chapter.
			int chapterID = SelectChapterGlobals.util.getChapterIDByStage(stageSID);

			// Until the tutorial ends, the screen always opens on chapter 1.
			if (Singleton<DataManager>.Instance.GetTutorialStep() != TutorialStep.End) {
				chapterID = 1;
			}

			selectedIndex = SelectChapterGlobals.chapterDataManager.findIndex(chapterID);
			if (selectedIndex == -1) {
				selectedIndex = 0;
			}
			updateBySelectedChapter();
		}

		private void moveChapter(int step)
		{
			// Example: with 10 chapters and index 9, a step of +1 gives 10, which is clamped back
			// to 9; the view is still refreshed.
			selectedIndex += step;
			if (selectedIndex < 0) {
				selectedIndex = 0;
			}
			if (selectedIndex > SelectChapterGlobals.chapterDataManager.count - 1) {
				selectedIndex = SelectChapterGlobals.chapterDataManager.count - 1;
			}
			updateBySelectedChapter();
		}

		private void updateBySelectedChapter()
		{
			// The arrow buttons are disabled at the ends of the list, matching the clamp in
			// moveChapter.
			uiElements.Button_Left.isEnabled = selectedIndex > 0;
			uiElements.Button_Right.isEnabled = selectedIndex < SelectChapterGlobals.chapterDataManager.count - 1;
			SelectChapterGlobals.ChapterData currentData = SelectChapterGlobals.chapterDataManager.getItemAt(selectedIndex);
			// Each setter sends its own selection event, so listeners hear about the book before
			// the chapter.
			SelectChapterGlobals.currentInfo.setSelectedBook(currentData.bookID);
			SelectChapterGlobals.currentInfo.setSelectedChapter(currentData.chapterID);
			var bookTbl = BookTable.Get(currentData.bookID);
			var chapter = ChapterTable.Get(currentData.chapterID);
			// The book ID picks the title gradient: ID 1 uses entry 0, and IDs past the end reuse
			// the last entry, e.g. book 7 with four gradients uses entry 3.
			int index = bookTbl.ID - 1;
			if (index < 0) index = 0;
			if (index > uiElements.Array_ColorByDifficulty.Length - 1) index = uiElements.Array_ColorByDifficulty.Length - 1;
			uiElements.Label_BookTitle.gradientTop = uiElements.Array_ColorByDifficulty[index].Top;
			uiElements.Label_BookTitle.gradientBottom = uiElements.Array_ColorByDifficulty[index].Bottom;
			uiElements.Label_BookTitle.applyGradient = true;
			ZENMETORTextUtil.localize(uiElements.Label_BookTitle, bookTbl.bookTitle);
			ZENMETORTextUtil.localize(uiElements.Label_Chapter, chapter.chapterTitle);
			uiElements.Texture_BG.mainTexture = ResourceManager.LoadPNG(chapter.chapterImage);
			uiElements.stageItemGroup.updateBySelectedChapter();
			updateReward();
		}

		private void updateReward()
		{
			int chapterID = SelectChapterGlobals.currentInfo.getSelectedChapter();
			int gainedStars = Singleton<DataManager>.Instance.GetGaindedStarsInChapter(chapterID);
			// The star total is fixed at 18 here: fewer gained stars show gray text and star_off,
			// exactly 18 shows yellow and star_on.
			int totalNumberOfStars = 18;
			bool rewardCompleted = totalNumberOfStars == gainedStars && totalNumberOfStars != 0;
			// The button reads as completed only when all three reward types (star, diamond and
			// chapter icon) were received for this chapter.
			bool completionRewardReceived =
				Singleton<DataManager>.Instance.IsReceivedChapterCompleteReward(chapterID, RewardTypes.Star)
				&& Singleton<DataManager>.Instance.IsReceivedChapterCompleteReward(chapterID, RewardTypes.Diamand)
				&& Singleton<DataManager>.Instance.IsReceivedChapterCompleteReward(chapterID, RewardTypes.ChapterIcon)
			;

			if (gainedStars == totalNumberOfStars && totalNumberOfStars > 0) {
				uiElements.Label_Star.color = Color.yellow;
			} else {
				uiElements.Label_Star.color = Color.gray;
			}
			uiElements.Label_Star.text = string.Format("{0}/{1}", gainedStars, totalNumberOfStars);
			uiElements.Sprite_Star.spriteName = rewardCompleted ? "star_on" : "star_off";

			ZENMETORTextUtil.localizeButton(uiElements.Button_Reward, completionRewardReceived ? "Chapter.Reward.Completion" : "Chapter.Reward.Get");
			// The child named "alarm" is shown while the chapter still has an unreceived reward.
			uiElements.Button_Reward.transform.SetChildActive("alarm", Singleton<DataManager>.Instance.hasUnreceivedRewardInChapter(SelectChapterGlobals.currentInfo.getSelectedChapter()));
		}

		private void startStage()
		{
			// Passing true checks the play cost; on failure checkStart has already shown a message
			// or requested an action point charge.
			if (!SelectChapterGlobals.util.checkStart(true)) {
				return;
			}
			Singleton<GameManager>.Instance.StartGame(GameModeType.STORY, GameModeSubType.NONE, true, null, null, new object[]{
				SelectChapterGlobals.currentInfo.getSelectedStage()
			});
		}

		private void startSweep(bool is5X)
		{
			this.is5X = is5X;
			// A single sweep runs once; 5X runs as many times as getSweepMaxRepeatCount allows,
			// from 1 to 5, and the cost check uses that same count.
			int repeatCount = is5X ? SelectChapterGlobals.util.getSweepMaxRepeatCount() : 1;
			if (!SelectChapterGlobals.util.checkStart(false, repeatCount)) {
				return;
			}
			int stageID = SelectChapterGlobals.currentInfo.getSelectedStage();
			// Records the stage as last played before the sweep request is made.
			SelectChapterGlobals.stageSelectManager.storyModeStart(stageID);
			// On completion the selected stage is set to its own value, which resends the stage
			// selection event to listeners.
			Singleton<GameManager>.Instance.startStageSweep(stageID, repeatCount, delegate {
				SelectChapterGlobals.currentInfo.setSelectedStage(SelectChapterGlobals.currentInfo.getSelectedStage());
			});
		}

		private void OnOpenGameResult(OpenGameResult data)
		{
			// Once loaded, the result screen is looked up as a child named "ResultSweep" under
			// this transform; if it or its component is missing, nothing is shown.
			additiveSceneLoader.LoadScene("ResultSweep", delegate {
				Transform tr = this.transform.Find("ResultSweep");
				if (tr != null) {
					ResultSweep resultSweep = tr.GetComponent<ResultSweep>();
					if (resultSweep != null) {
						resultSweep.Show(
							data.result,
							is5X ? ResultSweep.Type.Result5X : ResultSweep.Type.Result,
							OnResultSweepButton
						);
					}
				}
			});
		}

		private void OnStartStage(SelectChapter_StartStage e)
		{
			startStage();
		}

		private void OnStartStageSweep(SelectChapter_StartStageSweep e)
		{
			startSweep(false);
		}

		private void OnStartStageSweep5X(SelectChapter_StartStageSweep5X e)
		{
			startSweep(true);
		}

		private void OnResultSweepButton()
		{
			// Repeats the sweep in the previous mode, with counts and action points checked again.
			startSweep(is5X);
		}

		private void OnRefresh(SelectChapter_Refresh e)
		{
			// Only the star and reward area is refreshed; the chapter title and stage group keep
			// their state.
			updateReward();
		}
	}
}
