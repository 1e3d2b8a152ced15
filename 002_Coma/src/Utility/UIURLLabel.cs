using Coma.Data;

namespace Coma.Utility
{
	/// <summary>
	/// NGUI link markup for label text: an account name that links to the account's visit, and an
	/// item name that links to the item.
	/// </summary>
	public static class UIURLLabel
	{
		public static string MakeVisitAccountText(long uid, string name)
		{
			return string.Format("[url=visit:{0}]{1}[/url]", uid, name);
		}

		public static string MakeVisitAccountText(string name)
		{
			return string.Format("[url=visit:{0}]{0}[/url]", name);
		}

		/// <summary>
		/// The item's localized name; the two values travel in the link.
		/// </summary>
		public static string MakeItemText(int itemID, int value1, int value2)
		{
			ItemTable item = ItemTable.Get(itemID);
			return string.Format("[url=item:{0}:{1}:{2}]{3}[/url]", itemID, value1, value2, item != null ? Localization.Get(item.itemName) : itemID.ToString());
		}
	}
}
