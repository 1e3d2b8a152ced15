/*
 * Loads ItemUpgrade rows from slot 30 of the GameTable header the first time table is read and
 * keeps them in a static cache until Clear. Each row holds grade and upgradeLevel, four needItemID
 * and needItemNum pairs, needMoney and three float columns, read in exactly that order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemUpgrade 
	{
		public int ID;
		public int grade;
		public int upgradeLevel;
		/// <summary>
		/// The four requirement pairs are read ID first, then Num, for pair 1 through 4.
		/// </summary>
		public int needItemID1;
		public int needItemNum1;
		public int needItemID2;
		public int needItemNum2;
		public int needItemID3;
		public int needItemNum3;
		public int needItemID4;
		public int needItemNum4;
		public int needMoney;
		public float successProbability;
		public float coefficient;
		public float combatPower;
		// Public Methods

		[JsonIgnore]
		static List<ItemUpgrade> _table = null;
		public static List<ItemUpgrade> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<ItemUpgrade> ();
					TableInfo int_T = GameTable.header.tables [30];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemUpgrade row = new ItemUpgrade();
						row.ID = GameTable.GetInt (ref offset);
							row.grade = GameTable.GetInt (ref offset);
							row.upgradeLevel = GameTable.GetInt (ref offset);
							row.needItemID1 = GameTable.GetInt (ref offset);
							row.needItemNum1 = GameTable.GetInt (ref offset);
							row.needItemID2 = GameTable.GetInt (ref offset);
							row.needItemNum2 = GameTable.GetInt (ref offset);
							row.needItemID3 = GameTable.GetInt (ref offset);
							row.needItemNum3 = GameTable.GetInt (ref offset);
							row.needItemID4 = GameTable.GetInt (ref offset);
							row.needItemNum4 = GameTable.GetInt (ref offset);
							row.needMoney = GameTable.GetInt (ref offset);
							row.successProbability = GameTable.GetFloat (ref offset);
							row.coefficient = GameTable.GetFloat (ref offset);
							row.combatPower = GameTable.GetFloat (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(ItemUpgrade item) 
		{
			table.Add (item);
		}
		public static void Clear()
		{
			if (_table != null) 
			{
				_table = null;
			}
		}
		public static ItemUpgrade Find(Predicate<ItemUpgrade> match) 
		{
			return table.Find (match);
		}
		public static List<ItemUpgrade> FindAll(Predicate<ItemUpgrade> match) 
		{
			return table.FindAll (match);
		}

		/// <summary>
		/// MemberwiseClone gives a new object with every field copied; all fields here are value
		/// types, so changing the copy never affects the cached row.
		/// </summary>
		public ItemUpgrade DeepCopy()
		{
			return (ItemUpgrade)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemUpgrade);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemUpgrade);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Linear search over the cached list by ID; with duplicate IDs the first in table order is
		/// returned, and with none it returns null. index is an ID value, not a list position.
		/// </summary>
		public static ItemUpgrade Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
