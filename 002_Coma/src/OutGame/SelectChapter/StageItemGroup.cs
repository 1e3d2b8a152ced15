/*
 * Fills the six stage items, and the five linkers between them, for the chapter selected in
 * SelectChapterGlobals.
 */
using UnityEngine;

using Coma.Data;
using Coma.Utility;


namespace Coma.OutGame.SelectChapter
{
	public class StageItemGroup : MonoBehaviour {
		#region attributes
		/**
		 * @brief UI 요소들
		 */
		[System.Serializable]
		public struct UIElements {
			/**
			 * @brief 스테이지 6개
			 */
			[Tooltip("스테이지 6개")]
			public StageItem[] stageItemList;
			/**
			 * @brief 스테이지 링커 5개
			 */
			[Tooltip("스테이지 링커 5개")]
			public StageItemLinker[] stageItemLinkerList;
		}
		/**
		 * @brief UI 요소들
		 */
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion attributes

		public void updateBySelectedChapter() {
			int bookID = SelectChapterGlobals.currentInfo.getSelectedBook();
			int clearStageID = DataManager.Instance.GetLastClearedStageOfBook(bookID);

			var chapterData = ChapterTable.Get(SelectChapterGlobals.currentInfo.getSelectedChapter());
			for (int i=0; i<6; ++i) {
				int stageID = (int)chapterData["stage" + (i+1) + "ID"];
				bool canPlay = SelectChapterGlobals.util.IsPlayableStage(bookID, stageID);
				bool cleared = false;
				// A stage counts as cleared when its ID is at or below the book's last cleared
				// stage ID. With stages 1001 to 1006 and 1003 cleared, stages 1 to 3 are cleared
				// and the third linker gets (true, false).
				if (stageID <= clearStageID) {
					cleared = true;
				}

				uiElements.stageItemList[i].setData(stageID, canPlay, cleared);

				if (i < 5) {
					int stageID2 = (int)chapterData["stage" + (i+2) + "ID"];
					uiElements.stageItemLinkerList[i].setData(cleared, stageID2 <= clearStageID);
				}
			}
		}
	}
}
