/*
 * Shows or hides the star row and turns on the first count stars, so count 2 shows star1 and
 * star2, and any count of 3 or more shows all three.
 */
using UnityEngine;

namespace Coma.OutGame.SelectChapter
{
	public class StageStar : MonoBehaviour {
		#region attributes
		[System.Serializable]
		public struct UIElements {
			public GameObject star1;
			public GameObject star2;
			public GameObject star3;
		}
		/**
		 * @brief UI 요소들
		 */
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion attributes

		public void setStarCount(bool visible, int count) {
			gameObject.SetActive(visible);
			uiElements.star1.SetActive(count >= 1);
			uiElements.star2.SetActive(count >= 2);
			uiElements.star3.SetActive(count >= 3);
		}
	}
}
