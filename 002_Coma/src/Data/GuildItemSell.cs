/*
 * Builds the selection of items the player donates to the guild. init collects the player's
 * unequipped gear (item types up to 6), sorts it best first and clears the selection. addItem,
 * removeItem and selectManyItems then edit the selection, which is capped at a count read from a
 * global value table, with each change announced through Guild_ItemSellDataChanged. The two totals
 * preview contribution and coin rewards from GuildTribute factors per grade. startContribute sends
 * the selected uids and, in its completion callback, removes them from the inventory and calls
 * init again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.OutGame.Guild;
using Coma.OutGame.UILogicEvent;

namespace Coma.Data
{
	using Action = System.Action;
	// 길드 활동 - 기부아이템.
	public class GuildItemSell
	{
		/// <summary>
		/// Assigned only in init, so selectManyItems needs init to have run first.
		/// </summary>
		List<DC_ITEM> itemsMine;		// 내가 가진 아이템		
		List<DC_ITEM> itemsToSell;		// 판매할 아이템

		public GuildItemSell()
		{
			itemsToSell = new List<DC_ITEM>();
		}

		public int itemSellMaxCount
		{
			get
			{
				// The selection cap is read on every access from row 3001 of GlobalValueTable.
				GlobalValueTable table = GlobalValueTable.Get(3001);
				return (int)table.valueNum;
			}
		}

		public int countItemsMine { get { if (itemsMine==null) return 0; else return itemsMine.Count; } }
		public int countItemsToSell { get { if (itemsToSell==null) return 0; else return itemsToSell.Count; } }
		
		private List<long> getItemsUIDList()
		{
			List<long> ret = new List<long>();
			itemsToSell.ForEach( x => { ret.Add(x.uid); });
			return ret;
		}

		// 판매 가능한 아이템.
		public DC_ITEM getMyItemAt(int index)
		{
			if (index < 0 || index>=countItemsMine) return null;
			return itemsMine[index];
		}

		public DC_ITEM getSellItemAt(int index)
		{
			if (index < 0 || index>=countItemsToSell) return null;
			return itemsToSell[index];
		}

		/// <summary>
		/// Eligible items are unequipped (eq_sid not positive), have an ItemTable row, and have a
		/// type of 6 or lower.
		/// </summary>
		private bool checkAvailItemToSell(DC_ITEM dcItem)
		{
			if (dcItem == null) return false;
			// 장착된 아이템 아니어야 한다.
			if (dcItem.eq_sid > 0) return false;
			// 타입이 장비타입 인지
			ItemTable itemTable = ItemTable.Get(dcItem.sid);
			if (itemTable == null) return false;
			
			if (itemTable.type > 6) return false; // 1~6까지 장비 타입이다.

			return true;
		}

		public void init()
		{
			itemsMine = Singleton<DataManager>.Instance.items.FindAll(x => checkAvailItemToSell(x));

			// 내가 가진 아이템을 좋은 것이 앞쪽으로 오게 정렬한다.
			itemsMine.Sort((x, y) =>
			{
				ItemTable itemTableX = ItemTable.Get(x.sid);
				ItemTable itemTableY = ItemTable.Get(y.sid);

				if (itemTableX == null && itemTableY == null) return 0;
				if (itemTableX == null) return 1;
				if (itemTableY == null) return -1;

				int ret = -itemTableX.grade.CompareTo(itemTableY.grade);
				if (ret == 0)
					ret = -x.lv.CompareTo(y.lv);
				if (ret == 0)
					ret = itemTableX.itemName.CompareTo(itemTableY.itemName);
				if (ret == 0)
					ret = -x.u_lv.CompareTo(y.u_lv);
				if (ret == 0)
					ret = x.uid.CompareTo(y.uid);								
				return ret;
			});

			// Uses the silent clear so the only event sent is the single Reset.
			_removeAllItems();			

			EventManager.Send<Guild_ItemSellDataChanged>(new Guild_ItemSellDataChanged(Guild_ItemSellDataChanged.Type.Reset));
		}

		public void removeAllItems()
		{
			_removeAllItems();

			EventManager.Send<Guild_ItemSellDataChanged>(new Guild_ItemSellDataChanged(Guild_ItemSellDataChanged.Type.RemoveAll));
		}

		private void _removeAllItems()
		{
			itemsToSell.Clear();
		}

		public void addItem(DC_ITEM dcItem)
		{
			// Adds are ignored without an event once the cap is reached or when an item with the
			// same uid is already selected.
			if (itemsToSell.Count >= itemSellMaxCount) return;
			if (!isAddedItem(dcItem))
			{
				itemsToSell.Add(dcItem);
				EventManager.Send<Guild_ItemSellDataChanged>(new Guild_ItemSellDataChanged(Guild_ItemSellDataChanged.Type.Add));
			}
		}

		public void removeItem(DC_ITEM dcItem)
		{
			if (isAddedItem(dcItem))
			{
				itemsToSell.Remove(dcItem);
				EventManager.Send<Guild_ItemSellDataChanged>(new Guild_ItemSellDataChanged(Guild_ItemSellDataChanged.Type.Remove));
			}
		}


		public bool isAddedItem(DC_ITEM dcItem)
		{
			return itemsToSell.Exists(x => x.uid == dcItem.uid);
		}

		/// <summary>
		/// Prices a copy of the item with 1 in the level slot, so the item's level does not change
		/// its contribution value.
		/// </summary>
		private int get1LevelPrice(DC_ITEM dcItem)
		{
			// 1레벨 아이템을 돈으로 환산
			// 진화와 연금에 대한 볼륨을 정규화 시킨다.
			DC_ITEM lv1Item = new DC_ITEM();
			lv1Item.Initialize(dcItem.uid, dcItem.owner_uid, dcItem.sid, dcItem.amount, 1, dcItem.u_lv, dcItem.eq_sid);
			return lv1Item.GetPrice();
		}
		

		/// <summary>
		/// Sums level-1 price times the grade's tributeFactor, skipping items without table rows.
		/// Example: a level-1 price of 200 with factor 3 adds 600.
		/// </summary>
		public int getTotalGuildContributiveness()
		{
			int totalGuild = 0;

			foreach(DC_ITEM it in itemsToSell)
			{
				ItemTable itemTable = ItemTable.Get(it.sid);
				if (itemTable == null) continue;
				GuildTribute guildTribute = GuildTribute.Get(itemTable.grade);
				if (guildTribute==null) continue;

				totalGuild += get1LevelPrice(it) * guildTribute.tributeFactor;
			}
			return totalGuild;
		}

		/// <summary>
		/// Per item: full price times paybackFactor, truncated to int, plus a flat
		/// paybackGuarantee. Example: price 1000, factor 0.1 and guarantee 50 gives 150.
		/// </summary>
		public int getTotalGuildCoin()
		{
			int totalCoin = 0;

			foreach(DC_ITEM it in itemsToSell)
			{
				ItemTable itemTable = ItemTable.Get(it.sid);

				if (itemTable == null) continue;
				GuildTribute guildTribute = GuildTribute.Get(itemTable.grade);
				if (guildTribute==null) continue;

				totalCoin += (int)(it.GetPrice() * guildTribute.paybackFactor) + guildTribute.paybackGuarantee;
			}

			return totalCoin;
		}

		// grade 한번에 선택하기.
		public void selectManyItems(int grade)
		{
			_removeAllItems();

			// A grade of 0 or less selects every eligible item. Otherwise it selects only the
			// items whose table grade matches exactly.
			if (grade <= 0)
			{ // 모두 선택
				itemsToSell = itemsMine.Clone();
			}
			else
			{ 
				itemsToSell = itemsMine.FindAll(x => {
					ItemTable itemTable = ItemTable.Get(x.sid);
					if (itemTable == null) return false;
					return itemTable.grade == grade;
				});
			}

			int max = itemSellMaxCount;
			// 만약 max를 넘어가면 넘어가는 개수만큼 지워줌.
			if (itemsToSell.Count > max)
			{
				// Overflow is trimmed from the front of the sorted list, so the kept items are the
				// last ones. Example: with 15 matches and a cap of 10, the first 5 are dropped.
				itemsToSell.RemoveRange(0, itemsToSell.Count - max);
			}

			EventManager.Send<Guild_ItemSellDataChanged>(new Guild_ItemSellDataChanged(Guild_ItemSellDataChanged.Type.AddMany));
		}
	
		// 기부하기
		public void startContribute(Action callback=null)
		{			
			List<long> uidList = getItemsUIDList();
			// Does nothing with an empty selection, and the callback is not invoked.
			if (uidList == null || uidList.Count == 0) return;

			GuildUILogic.Request_GuildContribute(uidList,
				() => 
				{
					// The uid list was captured before the request, so the same items are removed
					// from the inventory. Calling init afterwards rebuilds the eligible list
					// without them and clears the selection.
					uidList.ForEach(x => { Singleton<DataManager>.Instance.RemoveItem(x); });
					// 초기화
					init();
					if (callback != null) callback();
				}
				);
		}
	
	}
}
