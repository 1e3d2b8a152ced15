/*
 * Shows one stage on the chapter screen, using either the normal or the boss button.
 */
using UnityEngine;

using Coma.Data;
using Coma.Utility;
using Coma.Game.GUI;



namespace Coma.OutGame.SelectChapter
{
	public class StageItem : MonoBehaviour {
		#region attributes
		/**
		 * @brief UI 요소들
		 */
		[System.Serializable]
		public struct UIElements {
			/**
			 * @brief 스테이지 버튼 : 일반
			 */
			[Tooltip("스테이지 버튼 : 일반")]
			public StageButtonNormal stageButtonNormal;
			/**
			 * @brief 스테이지 버튼 : 보스
			 */
			[Tooltip("스테이지 버튼 : 보스")]
			public StageButtonBoss stageButtonBoss;
		}
		/**
		 * @brief UI 요소들
		 */
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion attributes

		public void setData(int stageID, bool canPlay, bool cleared) {
			var data = StageTable.Get(stageID);
			// An iconType of 4 selects the boss button, and only one of the two buttons stays
			// active. The active button's GameObject is renamed to the stage ID, so stage 1003
			// gives the name "1003".
			if (data.iconType == 4) {
				uiElements.stageButtonNormal.gameObject.SetActive(false);
				uiElements.stageButtonBoss.gameObject.SetActive(true);

				uiElements.stageButtonBoss.name = stageID.ToString();
				uiElements.stageButtonBoss.setData(data, canPlay, cleared);
			}
			else {
				uiElements.stageButtonNormal.gameObject.SetActive(true);
				uiElements.stageButtonBoss.gameObject.SetActive(false);

				uiElements.stageButtonNormal.name = stageID.ToString();
				uiElements.stageButtonNormal.setData(data, canPlay, cleared);
			}
		}
	}
}
