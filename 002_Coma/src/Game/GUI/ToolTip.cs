using Coma.Utility;
using UnityEngine;

namespace Coma.Game.GUI
{
	/// <summary>
	/// A pressable element that shows a title and description while it is held.
	/// </summary>
	public class ToolTip : MonoBehaviour
	{
		public GameObject tooltip;
		public UILabel titleLabel;
		public UILabel descriptionLabel;

		public void SetTooltip(string titleKey, string descriptionKey)
		{
			ZENMETORTextUtil.localize(titleLabel, titleKey);
			ZENMETORTextUtil.localize(descriptionLabel, descriptionKey);
		}

		void Awake()
		{
			tooltip.SetActive(false);
		}

		void OnPress(bool pressed)
		{
			tooltip.SetActive(pressed);
		}
	}
}
