/*
 * Picks the connector image between two neighbouring stages from whether each of them is cleared.
 */
using UnityEngine;

namespace Coma.OutGame.SelectChapter
{
	public class StageItemLinker : MonoBehaviour {
		#region attributes
		[System.Serializable]
		public struct UIElements {
			/**
			 * @brief no clear to no clear
			 */
			[Tooltip("no clear to no clear")]
			public GameObject noClearToNoClear;
			/**
			 * @brief clear to no clear
			 */
			[Tooltip("clear to no clear")]
			public GameObject clearToNoClear;
			/**
			 * @brief clear to clear
			 */
			[Tooltip("clear to clear")]
			public GameObject clearToClear;
		}
		/**
		 * @brief UI 요소들
		 */
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion attributes

		/// <summary>
		/// noClearToNoClear is never toggled here, so it stays as the scene sets it; only the two
		/// clear variants are hidden before each update.
		/// </summary>
		private void reset() {
			uiElements.clearToNoClear.SetActive(false);
			uiElements.clearToClear.SetActive(false);
		}

		public void setData(bool clearCurrent, bool clearNext) {
			reset();

			// A cleared next stage after an uncleared one shows neither variant.
			if (clearCurrent) {
				if (clearNext) {
					uiElements.clearToClear.SetActive(true);
				}
				else {
					uiElements.clearToNoClear.SetActive(true);
				}
			}
		}
	}
}
