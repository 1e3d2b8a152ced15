/*
 * Holds static state and helpers shared by the chapter selection screens. It includes a manager
 * that remembers the current story stage and the current book, chapter and stage selection. It
 * also holds start and unlock checks, a set of unlocked books, and a flat chapter list built from
 * BookTable. Each static instance is created once and shared by every caller, so screens read and
 * write the same selection. CurrentInfo setters broadcast an event on each change, and the two
 * managers must be initialized before their data is read, which SelectChapter.Start does.
 */
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.SelectChapter
{
	public class SelectChapterGlobals
	{
		public static int BOOK_COUNT {
			get {
				return Coma.Data.BookTable.table.Count;
			}
		}
		public const int CHAPTER_COUNT = 12;
		public const int STAGE_COUNT = 6;

		private static StageSelectManager _stageSelectManager = new StageSelectManager();
		public static StageSelectManager stageSelectManager {
			get {
				return _stageSelectManager;
			}
		}

		private static CurrentInfo _currentInfo = new CurrentInfo();
		public static CurrentInfo currentInfo {
			get {
				return _currentInfo;
			}
		}

		private static Util _util = new Util();
		public static Util util {
			get {
				return _util;
			}
		}
		
		private static TempData _tempData = new TempData();
		public static TempData tempData {
			get {
				return _tempData;
			}
		}

		private static ChapterDataManager _chapterDataManager = new ChapterDataManager();
		public static ChapterDataManager chapterDataManager {
			get {
				return _chapterDataManager;
			}
		}

		/// <summary>
		/// Remembers which story stage the chapter screen opens on; it changes when a stage is
		/// started or cleared for the first time.
		/// </summary>
		public class StageSelectManager
		{
			private bool initialized;

			private int currentStageID;

			public void initialize()
			{
				if (initialized) {
					return;
				}
				initialized = true;

				// A saved last played stage wins; when none is saved (0), the stage after the
				// furthest clear is used.
				int stageID = getLastPlayedStageID();
				if (stageID == 0) {
					// 스테이지 데이터가 없는 경우,'게임 시작' 화면과 동일하게 다음 스테이지로 이동
					stageID = getLastPlayableStage();
				}
				currentStageID = stageID;
			}

			public int getCurrentStageID()
			{
				return currentStageID;
			}

			private int getLastPlayableStage()
			{
				// Example: story stages 101, 102 and 103 with 102 as the last clear give 103; with
				// 103 cleared it stays 103; with no clear, or a clear not in this list, it gives
				// 101.
				List<StageTable> stageList = StageTable.FindAll(x => x.modeType == (int)GameModeType.STORY);
				if (stageList.Count == 0) {
					return 0;
				}
				stageList.Sort((x, y) => (x.ID.CompareTo(y.ID)));

				int lastClearedStageID = getLastClearedStageInAllBooks();
				if (lastClearedStageID == 0) {
					return stageList[0].ID;
				}
				int index = stageList.FindIndex(x => x.ID == lastClearedStageID);

				if (index == -1) {
					return stageList[0].ID;
				}
				if (index == stageList.Count - 1){
					return stageList[index].ID;
				}
				return stageList[index + 1].ID;
			}

			private int getLastClearedStageInAllBooks()
			{
				// Walks books from the highest ID down, so it returns the clear from the
				// highest-numbered book that has any, not the highest stage ID overall.
				int index = BookTable.table.Count;
				while (--index >= 0) {
					int stageID = Singleton<DataManager>.Instance.GetLastClearedStageOfBook(BookTable.Get(index + 1).ID);
					if (stageID != 0) {
						return stageID;
					}
				}
				return 0;
			}

			private int getLastPlayedStageID()
			{
				return SaveData.story.GetLastPlayedStage();
			}

			/// <summary>
			/// Writes the story save data and the in-memory current stage together, so both agree.
			/// </summary>
			private void saveStageInfo(int stageID)
			{
				SaveData.story.SetLastPlayedStage(stageID);
				currentStageID = stageID;
			}

			public void storyModeStart(int stageID)
			{
				saveStageInfo(stageID);
			}

			public void storyModeEnd(ResultData data)
			{
				// Only a first clear of a completed story stage moves the remembered stage on;
				// replays and failures leave it as it is.
				if (data.gameModeType == GameModeType.STORY && data.IsStageComplete() && data.firstClear) {
					int nextStage = getNextStage(data.stageID);
					if (nextStage != 0) {
						saveStageInfo(nextStage);
					}
				}
			}

			private int getNextStage(int stageID)
			{
				if (StageTable.table == null || StageTable.table.Count == 0) {
					return 0;
				}
				int bookID = SelectChapterGlobals.util.getBookIDByStage(stageID);
				// At the end of a book the next stage is stage 1 of chapter 1 of book ID + 1; with
				// no such book, 0 is returned and the remembered stage stays.
				if (Coma.Utility.SBBUIUtil.isLastStageInBook(stageID)) {
					BookTable bookTbl = BookTable.Get(bookID + 1);
					if (bookTbl != null) {
						ChapterTable chapter = ChapterTable.Get(bookTbl.chapter1ID);
						if (chapter != null) {
							return chapter.stage1ID;
						}
					}
					return 0;
				}
				// Find returns the first row in table order in the same book with a larger ID, so
				// the result depends on the table listing stages in ascending order.
				StageTable stageTbl = StageTable.table.Find(x => x.bookID == bookID && x.ID > stageID);
				if (stageTbl != null) {
					return stageTbl.ID;
				}
				return 0;
			}
		}

		/// <summary>
		/// Current selection; each setter sends its event right after storing, so listeners read
		/// the new value, while the stage info setter sends none.
		/// </summary>
		public class CurrentInfo
		{
			public int getSelectedBook()
			{
				return selectedBookID;
			}

			public void setSelectedBook(int bookID)
			{
				selectedBookID = bookID;
				EventManager.Send(new SelectChapter_SelectBook());
			}

			public int getSelectedChapter()
			{
				return selectedChapterID;
			}

			public void setSelectedChapter(int chapterID)
			{
				selectedChapterID = chapterID;
				EventManager.Send(new SelectChapter_SelectChapter());
			}

			private int selectedChapterID;

			public int getSelectedStage()
			{
				return selectedStageID;
			}

			public void setSelectedStage(int stageID)
			{
				selectedStageID = stageID;
				EventManager.Send(new SelectChapter_SelectStage());
			}

			private int selectedStageID;

			public CommonDataClass.DC_STAGE_INFO getSelectedStageInfo()
			{
				return selectedStageInfo;
			}

			public void setSelectedStageInfo(CommonDataClass.DC_STAGE_INFO stageInfo)
			{
				selectedStageInfo = stageInfo;
			}

			public void resetSelectedStageInfo()
			{
				selectedStageInfo = new DC_STAGE_INFO();
			}

			private DC_STAGE_INFO selectedStageInfo;
			
			private int selectedBookID = 1;
		}

		public class Util
		{
			public enum CheckStartResult
			{
				Success				= 1,
				ErrorOverCount		= 2,
				ErrorActionPointLacked	= 3,
				Error				= 4,
			}

			/// <summary>
			/// Wraps checkStartOnly with user feedback: too many tries shows a message, too few
			/// action points requests a charge, and Error returns false silently.
			/// </summary>
			public bool checkStart(bool isStart, int sweepRepeatCount = 1)
			{
				CheckStartResult result = checkStartOnly(isStart, sweepRepeatCount);
				if (result == CheckStartResult.Success) {
					return true;
				}
				if (result == CheckStartResult.ErrorOverCount) {
					SceneBase.ShowMessage(Localization.Get("UI.SelectChapter.ErrorMessage.OverTryCount"));
				} else if (result == CheckStartResult.ErrorActionPointLacked) {
					Singleton<DataManager>.Instance.RequestChargeActionPoint();
				}
				return false;
			}

			public CheckStartResult checkStartOnly(bool isStart, int sweepRepeatCount = 1)
			{
				StageTable stageTbl = StageTable.Get(SelectChapterGlobals.currentInfo.getSelectedStage());
				if (stageTbl == null) {
					return CheckStartResult.Error;
				}
				// dp_cnt comes from the stage info stored through setSelectedStageInfo; once it
				// reaches the table's challengeNum, neither play nor sweep is allowed.
				int countSoFar = SelectChapterGlobals.currentInfo.getSelectedStageInfo().dp_cnt;
				int maxCount = stageTbl.challengeNum;
				if (countSoFar >= maxCount) {
					return CheckStartResult.ErrorOverCount;
				}
				int needActionPoint = 0;
				// Play costs consumeActionPoint once, while a sweep costs autoClearActionPoint per
				// repeat; e.g. 3 points times 5 repeats needs 15, so 14 points fail.
				if (isStart) {
					needActionPoint = stageTbl.consumeActionPoint;
				} else {
					needActionPoint = getSweepActionPoint() * sweepRepeatCount;
				}
				if (Singleton<DataManager>.Instance.accountInfo.act_pts < needActionPoint) {
					return CheckStartResult.ErrorActionPointLacked;
				}
				return CheckStartResult.Success;
			}

			public int getSweepMaxRepeatCount()
			{
				StageTable stage = StageTable.Get(SelectChapterGlobals.currentInfo.getSelectedStage());
				if (stage == null) {
					return 0;
				}
				// Example: 23 points at 4 per sweep allow 5, and challengeNum 10 with dp_cnt 8
				// leaves 2, so the result is min(5, 5, 2) = 2; the outer Max keeps it at least 1
				// even with too few points.
				int maxCount = Singleton<DataManager>.Instance.accountInfo.act_pts / getSweepActionPoint();
				// 스테이지가 초기화된 후에는 마스터 > 이동력 증가에 의해 이동력이 충분해도 소탕이 안돼서 최소 1번은 되게 넣어준다
				int maxChallengeCount = Mathf.Max(1, stage.challengeNum - SelectChapterGlobals.currentInfo.getSelectedStageInfo().dp_cnt);
				return Mathf.Max(1, Mathf.Min(5, maxCount, maxChallengeCount));
			}

			public int getSweepActionPoint()
			{
				StageTable stage = StageTable.Get(SelectChapterGlobals.currentInfo.getSelectedStage());
				if (stage == null) {
					return 0;
				}
				return stage.autoClearActionPoint;
			}

			/// <summary>
			/// A book is open when its clearStageID is 0, or when that stage's book has been
			/// cleared up to it; inside an open book, stages up to the one after the last clear are
			/// playable.
			/// </summary>
			public bool IsPlayableStage(int bookID, int sid)
			{
				BookTable bookInfo = BookTable.Get(bookID);
				if (bookInfo == null) {
					return false;
				}

				bool unLocked = false;

				// 0이면 바로 진입가능.
				if (bookInfo.clearStageID == 0) {
					unLocked = true;
				}
				else {
					StageTable stageInfo = StageTable.Get(bookInfo.clearStageID);
					if (stageInfo != null) {
						int lastClearedStageID = Singleton<DataManager>.Instance.GetLastClearedStageOfBook(stageInfo.bookID);
						if (lastClearedStageID >= bookInfo.clearStageID) {
							unLocked = true;
						}
					}
				}
				if (!unLocked) {
					return false;
				}

				// Example: a last clear of 1003 with 1004 next in the same book makes 1004 the
				// limit, so 1005 is refused; with nothing cleared the limit is the book's first
				// modeType 1 stage, and with no next entry every sid passes.
				int maxStageID = Singleton<DataManager>.Instance.GetLastClearedStageOfBook(bookID);
				if (maxStageID == 0) {
					maxStageID = StageTable.Find(e => e.modeType == 1 && e.bookID == bookID).ID;
				}
				else {
					maxStageID = GetNextStage(bookID, maxStageID);
					if (maxStageID == 0) {
						maxStageID = sid;
					}
				}

				return sid <= maxStageID;
			}

			/// <summary>
			/// Looks only at the entry right after sid in table order, and returns 0 when sid is
			/// last or that entry belongs to another book.
			/// </summary>
			private int GetNextStage(int bookID, int sid)
			{
				List<StageTable> list = StageTable.table;
				int count = list.Count;
				for (int i = 0; i < count; i++) {
					if (i + 1 < count && list[i].ID == sid) {
						if (list[i + 1].bookID == bookID) {
							return list[i + 1].ID;
						}
					}
				}
				return 0;
			}

			public int getBookIDByStage(int stageID)
			{
				StageTable stageTbl = StageTable.Get(stageID);
				if (stageTbl == null) {
					return 0;
				}
				return stageTbl.bookID;
			}

			/// <summary>
			/// Checks the six stage slots of every chapter; 0 means no chapter contains the stage.
			/// </summary>
			public int getChapterIDByStage(int stageID)
			{
				ChapterTable chapter = ChapterTable.table.Find(x =>
					x.stage1ID == stageID
					|| x.stage2ID == stageID
					|| x.stage3ID == stageID
					|| x.stage4ID == stageID
					|| x.stage5ID == stageID
					|| x.stage6ID == stageID
				);
				if (chapter == null) {
					return 0;
				}
				return chapter.ID;
			}
		}

		public class TempData
		{
			private List<int> unlockedBookIDList;

			public void setUnlockedBookIDList(List<int> unlockedBookIDList)
			{
				this.unlockedBookIDList = unlockedBookIDList;
			}

			public bool isUnlockedBookID(int bookID)
			{
				// A null list and an empty list both mean that no book counts as unlocked.
				if (unlockedBookIDList == null || unlockedBookIDList.Count == 0) {
					return false;
				}
				return unlockedBookIDList.Exists(x => x == bookID);
			}
		}

		/// <summary>
		/// Flattened list of every book's chapters, ordered by book and then by chapter slot;
		/// SelectChapter's selectedIndex points into it.
		/// </summary>
		public class ChapterDataManager
		{
			private bool initialized;

			private List<ChapterData> list;

			public int count {
				get {
					return (list == null) ? 0 : list.Count;
				}
			}

			public void initialize()
			{
				if (initialized) {
					return;
				}
				initialized = true;

				list = new List<ChapterData>();
				// Reads columns chapter1ID to chapter12ID by name for books 1..BOOK_COUNT; a 0
				// marks an empty slot and is skipped, so no entry has chapter ID 0.
				for (int i = 0; i < BOOK_COUNT; i++) {
					BookTable bookTbl = BookTable.Get(i + 1);
					for (int j = 0; j < CHAPTER_COUNT; j++) {
						int chapterID = (int)bookTbl[string.Format("chapter{0}ID", j+1)];
						if (chapterID != 0) {
							list.Add(new ChapterData(bookTbl.ID, chapterID));
						}
					}
				}
			}

			public int findIndex(int chapterID)
			{
				if (list == null) {
					return -1;
				}
				// Returns -1 before initialize, or when the chapter is not listed.
				return list.FindIndex(x => x.chapterID == chapterID);
			}

			public ChapterData getItemAt(int index)
			{
				// An out-of-range index or an uninitialized list returns null instead of throwing.
				if (list == null || index < 0 || index > list.Count - 1) {
					return null;
				}
				return list[index];
			}
		}

		public class ChapterData
		{
			public ChapterData(int bookID, int chapterID)
			{
				this.bookID = bookID;
				this.chapterID = chapterID;
			}

			public int bookID {
				get;
				private set;
			}

			public int chapterID {
				get;
				private set;
			}
		}

		/// <summary>
		/// StageTable에 있는 것과 동일하게.
		/// </summary>
		public enum StageIconModeType
		{
			Normal	= 1,

			ExpUp	= 2,

			GoldUp	= 3,

			Boss	= 4,
		}
	}
}
