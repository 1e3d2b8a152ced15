/*
 * One stage entry on the chapter screen: setData shows a StageTable row's title, lock state and
 * stars, and a click makes that stage the selection in SelectChapterGlobals.currentInfo.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.SelectChapter
{
	public class StageButton : MonoBehaviour
	{
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("별 획득 표시")]
			public StageStar stageStar;

			[Tooltip("버튼")]
			public UIButton button;

			[Tooltip("배경")]
			public UISprite Sprite_BG;

			[Tooltip("텍스트 : 제목")]
			public UILabel Label_Title;
		}
		

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Stays 0 until setData runs, and clicks are ignored while it is 0.
		/// </summary>
		private int stageID;
		
		protected virtual void Awake()
		{
			EventDelegate.Set(uiElements.button.onClick, delegate {

				if (this.stageID == 0) {
					return;
				}

				SelectChapterGlobals.currentInfo.setSelectedStage(this.stageID);
			});
		}

		public virtual void setData(StageTable stageTable, bool canPlay, bool cleared)
		{
			stageID = stageTable.ID;
			uiElements.button.isEnabled = canPlay;
			ZENMETORTextUtil.localize(uiElements.Label_Title, stageTable.stageTitle);

			// Stars are read from save data only for cleared stages; otherwise the display is
			// reset to none.
			if (cleared) {
				uiElements.stageStar.setStarCount(cleared, SaveData.story.GetStageStar(stageTable.ID));
			}
			else {
				uiElements.stageStar.setStarCount(false, 0);
			}
		}
	}
}
