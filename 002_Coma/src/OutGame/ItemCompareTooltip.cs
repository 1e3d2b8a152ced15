using CommonDataClass;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	/// <summary>
	/// One item card of the equipment comparison: the item's info, a title telling whether it is
	/// the selected, the equipped or the recommended item, and its button (equip or unequip),
	/// usable only for the current master.
	/// </summary>
	public class ItemCompareTooltip : MonoBehaviour
	{
		public enum TitleType
		{
			Selected,
			Equipped,
			Recommended,
		}

		public UILabel title;
		public UIButton button;

		public TitleType type { get; private set; }
		public long uid { get; private set; }

		public void Show(DC_ITEM item, string buttonKey, bool buttonEnabled, TitleType type, EventDelegate.Callback onClick)
		{
			this.type = type;
			this.uid = item.uid;
			gameObject.SetActive(true);

			ToolTipUtil.SetItemInfo(transform.Find("info"), item);
			ZENMETORTextUtil.localize(title, string.Format("UI.Equipment.Compare.{0}", type));
			ZENMETORTextUtil.localizeButton(button, buttonKey);
			button.isEnabled = buttonEnabled;
			EventDelegate.Set(button.onClick, onClick);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
