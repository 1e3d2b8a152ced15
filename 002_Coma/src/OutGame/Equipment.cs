using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;

namespace Coma.OutGame
{
	/// <summary>
	/// Equipment scene root: the current master's six equipment slots and the account's gear as item
	/// buttons, with the open tab's panel (fitting, fusion or bulk sale). A gear pick opens the
	/// comparison on the fitting tab and goes to the open panel otherwise. The comparison's and the
	/// pop-ups' answers become item requests; a reply's item rows (item_list, an amount of 0 for a
	/// used-up item) are taken into DataManager, as its master row (char) is by NetworkManager,
	/// before RefreshEquipItem redraws the buttons.
	/// </summary>
	public class Equipment : OutGameScene
	{
		[Tooltip("장비 슬롯 (6개)")]
		public ItemButton[] equipSlots;

		[Tooltip("인벤토리")]
		public SBBUIScrollView inventory;

		public PopupEnhance popupEnhance;
		public PopupGrow popupGrow;
		public PopupSell popupSell;
		public ItemResult popupResult;
		public PopupSelectSell popupSelectSell;
		public SynthesisPanel synthesisPanel;
		public PopupPackage popupPackage;
		public ItemSortPopup popupSort;

		List<DC_ITEM> items = new List<DC_ITEM>();

		/// <summary>
		/// The sort pop-up's answer: type filters (the item type's name in lower case) and sort keys
		/// ("lv_l", "grade_l": the largest first). Null shows all gear as held.
		/// </summary>
		JObject sortOption;

		protected override void Awake()
		{
			base.Awake();

			inventory.onInitializeItem = OnInitializeItem;

			EventManager.Add<RefreshEquipItem>(OnRefreshEquipItem);
			EventManager.Add<Equipment_ItemEquipOrUnequip>(OnItemEquipOrUnequip);
			EventManager.Add<ItemCompare_Enhance>(OnEnhance);
			EventManager.Add<ItemCompare_Grow>(OnGrow);
			EventManager.Add<ItemCompare_Sell>(OnSell);
		}

		protected override void Start()
		{
			base.Start();

			foreach (PopupBase popup in new PopupBase[] { popupEnhance, popupGrow, popupSell, popupResult, popupSelectSell, synthesisPanel, popupPackage, popupSort })
				popup.gameObject.SetActive(false);

			// Back goes to the master screen that opened this one, else to the Lobby.
			EventManager.Send(new SetCurrentScene(this, EquipmentGlobals.sceneName ?? "Lobby", param), false);
			EquipmentGlobals.sceneName = null;

			if (param.Contains("MasterSID"))
				EquipmentGlobals.setCurrentMasterID(param.Get<int>("MasterSID"));
			// Opened with no master (the Lobby's item button), the first owned master is fitted.
			DataManager data = Singleton<DataManager>.Instance;
			if (data.FindMaster(EquipmentGlobals.currentMasterID) == null && data.masters.Count > 0)
				EquipmentGlobals.setCurrentMasterID(data.masters[0].sid);

			UpdateScreen();
			OpenTab(param.Get("TabName", EquipmentGlobals.TabName.Equipment));
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			ContentsChecker.ClearNewEquipment();
		}

		void OpenTab(string tabName)
		{
			EquipmentGlobals.selectedTabName = tabName;
			if (tabName == EquipmentGlobals.TabName.Composition)
				synthesisPanel.Show(null);
			else if (tabName == EquipmentGlobals.TabName.SelectSell)
				popupSelectSell.Show();
		}

		public void OnCompositionTab()
		{
			OpenTab(EquipmentGlobals.TabName.Composition);
		}

		public void OnSelectSellTab()
		{
			OpenTab(EquipmentGlobals.TabName.SelectSell);
		}

		public void OnSortButton()
		{
			popupSort.Show(result =>
			{
				sortOption = result;
				UpdateScreen();
			});
		}

		/// <summary>
		/// What a fusion of the picked materials' grade may give.
		/// </summary>
		public void OnPackageButton()
		{
			ItemSynthesisTable synthesis = ItemSynthesisTable.Find(e => e.grade == EquipmentGlobals.synthesisEquipGrade);
			if (synthesis != null)
				popupPackage.Show(synthesis.dropGroupID);
		}

		void UpdateScreen()
		{
			DataManager data = Singleton<DataManager>.Instance;
			DC_CHAR master = data.FindMaster(EquipmentGlobals.currentMasterID);
			for (int i = 0; i < equipSlots.Length; i++)
			{
				long uid = master != null ? Convert.ToInt64(master.GetPropertyValue("item_slt" + (i + 1))) : 0;
				// The fifth slot opens at star grade 4 and the sixth at 5.
				bool locked = master == null || (i == 4 && master.star_grade < 4) || (i == 5 && master.star_grade < 5);
				equipSlots[i].SetItem(true, locked, data.FindItem(uid));
			}

			JArray filter = sortOption != null ? (JArray)sortOption["filter"] : null;
			IEnumerable<DC_ITEM> gear = data.items.Where(e => e.GetItem() != null && e.GetItem().type >= (int)ItemType.WEAPON && e.GetItem().type <= (int)ItemType.RELIC
				&& (filter == null || filter.Any(f => (string)f == ((ItemType)e.GetItem().type).ToString().ToLower())));
			// The first key counts most: a stable sort by each key from the last to the first.
			if (sortOption != null)
				foreach (string key in sortOption["sort"].Reverse())
					gear = gear.OrderByDescending(e => key == "lv_l" ? e.lv : e.GetItem().grade);
			items = gear.ToList();
			inventory.SetDataCount(items.Count);
		}

		void OnInitializeItem(GameObject go, int index)
		{
			long uid = items[index].uid;
			// A row is named after its item's uid.
			go.name = uid.ToString();
			go.GetComponent<ItemButton>().SetItem(true, false, items[index]);
			go.transform.SetButtonOnClickHandler(() => OnInventoryItemClick(uid));
		}

		/// <summary>
		/// On the fitting tab a pick is compared with what the master wears; on the others it goes
		/// to the open panel.
		/// </summary>
		void OnInventoryItemClick(long uid)
		{
			if (EquipmentGlobals.selectedTabName == EquipmentGlobals.TabName.Equipment)
				LoadAdditiveScene("ItemCompare", () => EventManager.Send(new Equipment_CompareOpen(Equipment_CompareOpen.Where.Inventory, uid), false));
			else
				EventManager.Send(new SelectEquipItem(uid), false);
		}

		void RequestItem(CMMCMsgType type, Action<JObject> onSuccess, params object[] args)
		{
			Singleton<NetworkManager>.Instance.Request(type, result =>
			{
				if (result["item_list"] != null)
					foreach (JToken item in result["item_list"])
						Singleton<DataManager>.Instance.SetItemData(item);

				if (onSuccess != null)
					onSuccess(result);
				EventManager.Send(new RefreshEquipItem(), false);
			}, null, args);
		}

		void OnItemEquipOrUnequip(Equipment_ItemEquipOrUnequip e)
		{
			RequestItem(e.equip ? CMMCMsgType.EquipItem : CMMCMsgType.UnequipItem, null, EquipmentGlobals.currentMasterID, e.itemUID);
		}

		void OnEnhance(ItemCompare_Enhance e)
		{
			popupEnhance.Show(e.uid, (yes, step) =>
			{
				if (yes)
					RequestItem(CMMCMsgType.UpgradeItem, result =>
					{
						DC_ITEM item = Singleton<DataManager>.Instance.FindItem(e.uid);
						// A failed enhancement keeps the item's step.
						if (item.u_lv < step)
							SceneBase.ShowMessage(Localization.Get("UI.Equipment.Enhancement.Fail"));
						else
							popupResult.ShowGrowth(item);
					}, e.uid, step);
			});
		}

		void OnGrow(ItemCompare_Grow e)
		{
			popupGrow.Show(e.uid, false, (yes, level) =>
			{
				if (yes)
					RequestItem(CMMCMsgType.LevelupItem, result => popupResult.ShowGrowth(Singleton<DataManager>.Instance.FindItem(e.uid)), e.uid, level);
			});
		}

		void OnSell(ItemCompare_Sell e)
		{
			popupSell.ShowSell(e.uid, (yes, unused) =>
			{
				if (yes)
					RequestItem(CMMCMsgType.SellItem, result => Singleton<DataManager>.Instance.RemoveItem(e.uid), e.uid);
			});
		}

		void OnRefreshEquipItem(RefreshEquipItem e)
		{
			UpdateScreen();
		}
	}
}
