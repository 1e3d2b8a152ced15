/*
 * Shows one owned item in the contribution popup and toggles it in or out of the sell list when
 * clicked. PopUpItemSell calls SetData with the item for a row's index, or with null for an empty
 * row. The row keeps the item so that OnClick can add it to, or remove it from, the shared
 * guildItemSell state.
 */
using Coma.Data;
using CommonDataClass;
using System.IO;
using UnityEngine;
using Fighter = global::CommonDataClass.DC_CHAR;

namespace Coma.OutGame.Guild
{
	public class PopUpItemSellMyListItem : MonoBehaviour
	{
		#region 고유 클래스, 구조체

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("선택 표시")] public GameObject GameObject_Selection;
			[Tooltip("레벨")] public UILabel UILabel_Level;
			[Tooltip("등급 표시")] public GradeStars gradeStars;
			[Tooltip("이미지")] public UISprite UISprite_icon;
			[Tooltip("배경")] public UISprite UISprite_bg;
		}
		#endregion

		#region 멤버

		[Tooltip("UI 요소들")]public UIElements uiElements;

		private DC_ITEM data;

		#endregion

		#region 초기화

		/// <summary>
		/// Clears the kept item along with every visual, so a later click on a blanked row passes
		/// null to the sell state.
		/// </summary>
		private void reset()
		{
			data = null;
			uiElements.GameObject_Selection.SetActive(false);

			uiElements.UILabel_Level.localize(null);
			uiElements.gradeStars.Value = 0;
			uiElements.UISprite_icon.spriteName = null;
			uiElements.UISprite_bg.spriteName = null;
		}

		/// <summary>
		/// A null item, or one whose sid has no ItemTable row, falls back to reset and leaves an
		/// empty row.
		/// </summary>
		public void SetData(DC_ITEM data)
		{
			if (data == null) {
				reset();
				return;
			}

			ItemTable item = ItemTable.Get(data.sid);
			if (item == null) {
				reset();
				return;
			}

			this.data = data;
			// The selection marker shows whether the item was already in the sell list at the
			// moment the row was filled.
			uiElements.GameObject_Selection.SetActive(DataManager.Instance.guild.guildItemSell.isAddedItem(data));

			uiElements.UILabel_Level.localize("Glossary.Common.Level", data.lv);

			// Grade stars appear only when some ItemUpgrade entry has the item's grade, and they
			// then show the item's u_lv; otherwise they are hidden and zeroed.
			if (ItemUpgrade.Find(x => x.grade == item.grade) == null) {
				uiElements.gradeStars.gameObject.SetActive(false);
				uiElements.gradeStars.Value = 0;
			}
			else {
				uiElements.gradeStars.gameObject.SetActive(true);
				uiElements.gradeStars.Value = data.u_lv;
			}

			// Sprite names are only the file-name part of the table paths; for example,
			// "icons/sword.png" gives "sword.png".
			uiElements.UISprite_icon.spriteName = Path.GetFileName(item.itemIcon);
			uiElements.UISprite_bg.spriteName = Path.GetFileName(UISetting.GetItemBG (item.grade));
		}

		#endregion

		#region 메소드
		#endregion

		#region Button 
		/// <summary>
		/// Toggles membership: an item already in the sell list is removed, and any other item is
		/// added.
		/// </summary>
		private void OnClick()
		{
			if (DataManager.Instance.guild.guildItemSell.isAddedItem(data)) {
				DataManager.Instance.guild.guildItemSell.removeItem(data);
			} else {
				DataManager.Instance.guild.guildItemSell.addItem(data);
			}
		}
		#endregion

		#region UI
		#endregion

		#region Event 리스너
		#endregion

		#region IEnumerators
		#endregion
	}
}
