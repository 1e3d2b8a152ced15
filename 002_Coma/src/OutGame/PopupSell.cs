/*
 * Confirmation popup for selling one owned item. ShowSell returns without opening if the uid is
 * not found. Otherwise it shows the item, its sell price and localized title, description and
 * button text. Both buttons go through confirm, which passes the choice to the stored callback and
 * closes.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using Coma.Data;
using Coma.Network;
using System;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;
using Coma.Game.GUI;

namespace Coma.OutGame
{
	public class PopupSell : PopupBase
	{
	
		public UIButton yes;
		public UIButton no;

	
		Action<bool, int> callbackSell;

		protected override void Awake()
		{
			base.Awake();

				
			// The null checks let the prefab leave either button out.
			if( yes )			
			{
				EventDelegate.Add(yes.onClick, OnButtonYes);
			}

			if( no )
			{
				EventDelegate.Add(no.onClick, OnButtonNo);
			}
		}
		public void ShowSell(long uid, Action<bool, int> callback = null)
		{
			DC_ITEM item = Singleton<DataManager>.Instance.FindItem(uid);
			if(item == null)
			{
				return;
			}
			// The callback is stored only after the item is found, so an unknown uid keeps the
			// previous callback.
			Show(null);
			callbackSell = callback;

			ToolTipUtil.SetItemInfo(transform.Find("window/Section1"), uid, 0, 0);

			// The price is shown with thousands separators, for example 12345 as "12,345" under an
			// English culture.
			transform.SetChildLabelText("window/CostLabel", item.GetPrice().ToString("N0"));

			ZENMETORTextUtil.localize(transform, "window/title", "UI.Popup.Sell.Title");
			ZENMETORTextUtil.localize(transform, "window/desc", "UI.Popup.Sell.Description");
			ZENMETORTextUtil.localize(transform, "window/ConfirmBTN/label", "UI.Popup.Sell");
		}


	
		void confirm(bool yes)
		{
			if (callbackSell != null)
			{
				// The integer argument is always 0 here; only the yes/no choice carries meaning.
				callbackSell(yes, 0);
			}

			Close();
		}

		void OnButtonYes()
		{
			confirm(true);
		}

		void OnButtonNo()
		{
			confirm(false);
		}
		
	}
}
