using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Utility;

namespace Coma.OutGame
{
	/// <summary>
	/// State of the equipment screens that outlives one panel: the master being fitted, the open
	/// tab, the five fusion material slots and the bulk-sell pick list.
	/// </summary>
	public static class EquipmentGlobals
	{
		public static string selectedTabName = TabName.Equipment;
		public static string sceneName;
		public static int currentMasterID { get; private set; }
		public static Synthesis synethsis = new Synthesis();
		public static BatchSell batchSell = new BatchSell();

		public static int synthesisEquipGrade
		{
			get { return synethsis.grade; }
		}

		public static void setCurrentMasterID(int sid)
		{
			currentMasterID = sid;
		}

		public static void clearCurrentMasterID()
		{
			currentMasterID = 0;
		}

		public static DC_ITEM FindEquippedItemAtCurrentMaster(ItemType type)
		{
			DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(currentMasterID);
			if (master == null)
				return null;
			return master.FindEquipedItems(Singleton<DataManager>.Instance.items).Find(e => e.GetItem() != null && e.GetItem().type == (int)type);
		}

		public static class TabName
		{
			public const string Equipment = "Equipment";
			public const string Composition = "Composition";
			public const string SelectSell = "SelectSell";
		}

		public static class SceneName
		{
			public const string MasterInfo = "MasterInfo";
		}

		/// <summary>
		/// Five material slots of one grade; the first item picked sets the grade.
		/// </summary>
		public class Synthesis
		{
			public const int SlotCount = 5;

			long[] slots = new long[SlotCount];
			List<DC_ITEM> recovery = new List<DC_ITEM>();

			public int grade { get; private set; }

			public long getSlotUID(int index)
			{
				return slots[index];
			}

			public bool isEquipItem(long uid)
			{
				return System.Array.IndexOf(slots, uid) >= 0;
			}

			public void addItem(long uid)
			{
				DC_ITEM item = Singleton<DataManager>.Instance.FindItem(uid);
				int index = System.Array.IndexOf(slots, 0L);
				if (item == null || index < 0 || isEquipItem(uid) || (grade != 0 && item.GetItem().grade != grade))
					return;

				slots[index] = uid;
				grade = item.GetItem().grade;
				EventManager.Send(new Equipment_SynethsisSlotChanged());
			}

			public void removeItem(long uid)
			{
				int index = System.Array.IndexOf(slots, uid);
				if (uid == 0 || index < 0)
					return;

				slots[index] = 0;
				if (System.Array.TrueForAll(slots, e => e == 0))
					grade = 0;
				EventManager.Send(new Equipment_SynethsisSlotChanged());
			}

			public void removeAllItems()
			{
				slots = new long[SlotCount];
				grade = 0;
				EventManager.Send(new Equipment_SynethsisSlotChanged());
			}

			/// <summary>
			/// Fills the free slots with unequipped gear of the slots' grade, or of the first
			/// fusible gear's grade when the slots are empty.
			/// </summary>
			public void autoSelect()
			{
				foreach (DC_ITEM item in Singleton<DataManager>.Instance.items)
				{
					ItemTable table = item.GetItem();
					if (item.eq_sid == 0 && table != null && table.type >= (int)ItemType.WEAPON && table.type <= (int)ItemType.RELIC && (grade == 0 ? ItemSynthesisTable.Find(e => e.grade == table.grade) != null : table.grade == grade))
						addItem(item.uid);
				}
			}

			/// <summary>
			/// Keeps copies of the materials before a fusion request, for the failure popup.
			/// </summary>
			public void SetRecovery()
			{
				recovery = new List<DC_ITEM>();
				foreach (long uid in slots)
				{
					DC_ITEM item = Singleton<DataManager>.Instance.FindItem(uid);
					if (item != null)
						recovery.Add(JsonUtil.ToJObject(item).ToObject<DC_ITEM>());
				}
			}

			public List<DC_ITEM> GetRecovery()
			{
				return recovery;
			}
		}

		/// <summary>
		/// The unequipped items picked for one bulk sale, up to BATCH_SELL_MAX_AMOUNT.
		/// </summary>
		public class BatchSell
		{
			public List<DC_ITEM> list = new List<DC_ITEM>();

			public int count
			{
				get { return list.Count; }
			}

			public int max
			{
				get
				{
					GlobalValueTable row = GlobalValueTable.Get((int)GlobalValueType.BATCH_SELL_MAX_AMOUNT);
					return row != null ? (int)row.valueNum : 0;
				}
			}

			public void ClearAll()
			{
				list.Clear();
			}

			public DC_ITEM Find(long uid)
			{
				return list.Find(e => e.uid == uid);
			}

			public void AddItem(DC_ITEM item)
			{
				list.Add(item);
			}

			public void RemoveItem(DC_ITEM item)
			{
				list.Remove(item);
			}

			public bool IsFull()
			{
				return count >= max;
			}
		}
	}
}
