using Coma.Game.GUI;
using UnityEngine;

namespace Coma.OutGame
{
	/// <summary>
	/// A master's skill on the master screens: its icon, locked until the master reaches the grade
	/// that opens it, and its name and description shown while pressed.
	/// </summary>
	public class SkillButton : MonoBehaviour
	{
		/// <summary>
		/// The Master table column holding the skill's id; the number is the grade that opens it.
		/// </summary>
		public enum Type
		{
			activeSkill01 = 1,
			activeSkill02 = 2,
			activeSkill03 = 3,
			passiveSkill = 4,
		}

		public Type type;
		public UITexture icon;
		public GameObject locked;
		public ToolTip tooltip;

		public void SetSkill(string iconName, string nameKey, string descriptionKey, int grade)
		{
			icon.mainTexture = ResourceManager.LoadPNG(iconName);
			locked.SetActive(grade < (int)type);
			tooltip.SetTooltip(nameKey, descriptionKey);
		}
	}
}
