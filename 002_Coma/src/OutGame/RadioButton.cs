/*
 * Gathers the button, toggle, label and localizer on this object and its children in Awake, then
 * exposes their settings through forwarding properties.
 */
using UnityEngine;

namespace Coma.OutGame {
	public class RadioButton : MonoBehaviour {
		private UIButton button;
		private UIToggle toggle;
		private UILabel label;
		private Coma.UI.Component.SBBUILocalize localize;

		/// <summary>
		/// Every property dereferences these cached references, so none can be used before Awake
		/// runs.
		/// </summary>
		public void Awake() {
			button = GetComponent<UIButton>();
			toggle = GetComponent<UIToggle>();
			label = GetComponentInChildren<UILabel>();
			localize = GetComponentInChildren<Coma.UI.Component.SBBUILocalize>();
        }

		public void Start() {
        }

		// UIToggle
		public int group {
			get { return toggle.group; }
			set { toggle.group = value; }
        }

		public bool startsActive {
			get { return toggle.startsActive; }
			set { toggle.startsActive = value; }
        }

		public System.Collections.Generic.List<EventDelegate> onChange {
			get { return toggle.onChange; }
		}

		// UIButton
		public System.Collections.Generic.List<EventDelegate> onClick {
			get { return button.onClick; }
		}

		// UILabel
		public string text {
			get { return label.text; }
			// Disabling the localizer keeps it from overwriting the literal text; setting
			// localizeKey turns it back on.
			set { localize.enabled = false; label.text = value; }
        }

		public string localizeKey {
			get { return localize.Key; }
			set { localize.enabled = true; localize.Key = value; }
        }
    }
}
