/*
 * One of the nine target slots on the formation board. It keeps its index for click callbacks and
 * shows two states: clickable, and highlighted as a valid target.
 */
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class FormationSlot : MonoBehaviour
	{
		#region UI 요소들

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("슬롯 버튼")] public UIButton Button_Slot;
			[Tooltip("강조 표시")] public GameObject GameObject_Highlight;
		}
		[Tooltip("UI 요소들")] public UIElements uiElements;

		#endregion

		public int index { get; private set; }
		private System.Action<FormationSlot> clickHandler;


		void Start()
		{
			EventDelegate.Set(uiElements.Button_Slot.onClick, () => { clickHandler(this); });
		}

		public void initialize(int index, System.Action<FormationSlot> clickHandler)
		{
			this.index = index;
			this.clickHandler = clickHandler;
			reset();
		}

		public void reset()
		{
			// Disabled and unhighlighted is the idle state outside Formation mode.
			setState(false, false);
		}

		public void setState(bool bEnabled, bool bHighlight)
		{
			uiElements.Button_Slot.isEnabled = bEnabled;
			uiElements.GameObject_Highlight.SetActive(bHighlight);
			if (bHighlight)
			{
				// Replays the highlight tweens so the effect restarts each time the slot becomes a
				// target.
				Extensions.ReplayTweeners(uiElements.GameObject_Highlight.transform);
			}
		}
	}
}
