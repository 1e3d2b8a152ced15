using Coma.Data;
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.Utility
{
	/// <summary>
	/// NGUI link markup for label text, in the "kind:value" form that SceneBase.OnLabelMessage reads: an account name
	/// that links to the account's visit ("account:uid" or "account:nickname"), and an item name that links to the
	/// item's tooltip ("item:sid,grade,level"). On a label, a tap on a link sends it as a LabelMessage.
	/// </summary>
	public class UIURLLabel : MonoBehaviour
	{
		void OnClick()
		{
			string url = GetComponent<UILabel>().GetUrlAtPosition(UICamera.lastWorldPosition);
			if (!string.IsNullOrEmpty(url))
				EventManager.Send(new LabelMessage(url));
		}

		public static string MakeVisitAccountText(long uid, string name)
		{
			return string.Format("[url=account:{0}]{1}[/url]", uid, name);
		}

		public static string MakeVisitAccountText(string name)
		{
			return string.Format("[url=account:{0}]{0}[/url]", name);
		}

		/// <summary>
		/// The item's localized name; the grade and level travel in the link.
		/// </summary>
		public static string MakeItemText(int itemID, int grade, int level)
		{
			ItemTable item = ItemTable.Get(itemID);
			return string.Format("[url=item:{0},{1},{2}]{3}[/url]", itemID, grade, level, item != null ? Localization.Get(item.itemName) : itemID.ToString());
		}
	}
}
