/*
 * Batch-sell popup that collects picked items in the shared EquipmentGlobals.batchSell list. It
 * shows the list's count, max and summed price, and sells all picked items in one network request.
 * Show sets EquipmentGlobals.selectedTabName to SelectSell, and OnSelectItem checks it, so
 * item-select events from elsewhere are ignored. Close restores the Equipment tab, empties the
 * list and broadcasts RefreshEquipItem. When the server reports success, each sold item is removed
 * from DataManager and the list is cleared.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Coma.Utility;
using Coma.Data;
using Coma.Network;
using Coma.Game.GUI;
using Coma.OutGame.Event;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using CommonDataClass;

namespace Coma.OutGame
{
    public class PopupSelectSell : PopupBase 
    {
		[Serializable]
		public struct Attributes
		{
			public SBBUIScrollView scrollview;
			public UIButton yesButton;
            public UIButton cancelButton;
			public UILabel countLabel;
			public UILabel moneyLabel;
		}
		
		public Attributes 	attributes;
        
		#region override
		protected override void Awake()
		{
			base.Awake();
			// Stays subscribed while the popup is closed, so only the tab-name check in
			// OnSelectItem gates it.
			EventManager.Add<SelectEquipItem>(OnSelectItem);
		}
        
        public void Show()
        {
            EquipmentGlobals.selectedTabName = EquipmentGlobals.TabName.SelectSell;

            gameObject.SetActive(true);
            
            // EventDelegate.Set replaces the earlier handlers, so opening the popup again does not
            // stack clicks.
            EventDelegate.Set(attributes.yesButton.onClick, OnSellButtonClick);
            EventDelegate.Set(attributes.cancelButton.onClick, Close);

            attributes.scrollview.onInitializeItem = OnInitializeItem;
            // Clears before redrawing, so every open starts with an empty list and a disabled sell
            // button.
            Clear();
            UpdateInfo();
        }

        public override void Close()
        {
            base.Close();
            // Restores the tab before clearing and broadcasting, so listeners redraw as the
            // equipment tab.
            EquipmentGlobals.selectedTabName = EquipmentGlobals.TabName.Equipment;
            Clear();
            EventManager.Send<RefreshEquipItem>(new RefreshEquipItem(), false);
        }
        #endregion

        #region private method
        
        private void Clear()
		{
			EquipmentGlobals.batchSell.ClearAll();
		}

        
		private void UpdateInfo()
		{
		    attributes.scrollview.SetDataCount(EquipmentGlobals.batchSell.count);
		    attributes.scrollview.scrollToIndex(EquipmentGlobals.batchSell.count);

            // Sums each item's GetPrice. For example, 1200 and 300 give 1500, shown with grouping
            // by "N0".
            Int32 price = 0;
            for (Int32 i = 0; i < EquipmentGlobals.batchSell.count; ++i)
            {
                price += EquipmentGlobals.batchSell.list[i].GetPrice();
            }

			attributes.countLabel.text = string.Format("{0}/{1}", EquipmentGlobals.batchSell.count, EquipmentGlobals.batchSell.max);
			attributes.moneyLabel.text = price.ToString("N0");

		    // Selling is possible only when at least one item is listed.
		    attributes.yesButton.isEnabled = EquipmentGlobals.batchSell.count > 0;
		}

		private void OnInitializeItem( GameObject go, int index )
		{
			// The scroll view row index maps directly to the position in the list.
			go.transform.SetItemInfo( EquipmentGlobals.batchSell.list[index].uid);

			go.transform.SetChildButtonOnClickHandler("CancelBtn", () =>
				{
					// Reuses the toggle: the item is already listed, so OnSelectItem removes it.
					OnSelectItem(new SelectEquipItem( EquipmentGlobals.batchSell.list[index].uid ));
					EventManager.Send<RefreshEquipItem>(new RefreshEquipItem(), false);
				});
		}
        
		private void OnSellButtonClick()
		{
		    // Runs after the server replies. It removes every listed item locally, sending
		    // RefreshEquipItem once per item, then empties the list and redraws.
		    Action<JObject> onSuccess = result =>
		        {
                    for (Int32 i = 0; i < EquipmentGlobals.batchSell.count; ++i)
                    {
                        Singleton<DataManager>.Instance.RemoveItem(EquipmentGlobals.batchSell.list[i]);
                        EventManager.Send<RefreshEquipItem>(new RefreshEquipItem(), false);
                    }

                    EquipmentGlobals.batchSell.ClearAll();
                    UpdateInfo();
		        };
		    
            // The item uids are boxed into the request parameters in list order.
            object[] iuidArray = new object[EquipmentGlobals.batchSell.count];
            for (Int32 i = 0; i < iuidArray.Length; ++i)
               iuidArray[i] = EquipmentGlobals.batchSell.list[i].uid; 
		    
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.BatchSellItem, onSuccess, null, iuidArray);
		}
		
		private void OnSelectItem(SelectEquipItem data)
		{
            // Ignores selections unless the sell tab is active.
            if (!EquipmentGlobals.selectedTabName.Equals(EquipmentGlobals.TabName.SelectSell)) return;

            // Works as a toggle: a listed item is removed, and an unlisted one is added only if
            // the list has room.
            DC_ITEM temp = EquipmentGlobals.batchSell.Find(data.uid);
		    if (temp != null)
		    {
		        EquipmentGlobals.batchSell.RemoveItem(temp);
		    }
		    else if (EquipmentGlobals.batchSell.IsFull() == false)
		    {
		        DC_ITEM equipItem = Singleton<DataManager>.Instance.FindItem(data.uid);
		        // Only items whose eq_sid is 0 are added; others are skipped and the counts just
		        // redraw.
		        if(equipItem.eq_sid == 0)
		            EquipmentGlobals.batchSell.AddItem(equipItem);
		    }

		    UpdateInfo();
        }
        #endregion
	}
}
