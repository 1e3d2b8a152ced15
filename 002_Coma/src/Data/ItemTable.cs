/*
 * Loads ItemTable rows, twenty columns each, from slot 29 of the GameTable header into a static
 * list cached on first access. Strings, ints and two bools are read in the declared order with the
 * matching GameTable reader, and Get, Find, FindAll, Add and the name indexer all run against the
 * cached list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemTable 
	{
		public int ID;
		public string itemName;
		public string itemDescription;
		public int type;
		public int grade;
		public string itemIcon;
		public int itemParam01;
		public int itemParam02;
		public int itemDropID;
		public int maxStack;
		public bool overlap;
		public bool growth;
		public int abilityID;
		public int skillID;
		public int combatPower;
		public int recommendEquip1;
		public int recommendEquip2;
		public int recommendEquip3;
		public int recommendEquip4;
		public int recommendEquip5;
		// Public Methods

		[JsonIgnore]
		static List<ItemTable> _table = null;
		public static List<ItemTable> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<ItemTable> ();
					TableInfo int_T = GameTable.header.tables [29];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemTable row = new ItemTable();
						row.ID = GameTable.GetInt (ref offset);
							row.itemName = GameTable.GetString (ref offset);
							row.itemDescription = GameTable.GetString (ref offset);
							row.type = GameTable.GetInt (ref offset);
							row.grade = GameTable.GetInt (ref offset);
							row.itemIcon = GameTable.GetString (ref offset);
							row.itemParam01 = GameTable.GetInt (ref offset);
							row.itemParam02 = GameTable.GetInt (ref offset);
							row.itemDropID = GameTable.GetInt (ref offset);
							row.maxStack = GameTable.GetInt (ref offset);
							// overlap and growth are the only columns read with GetBool; moving
							// either line shifts the offset for every column after it.
							row.overlap = GameTable.GetBool (ref offset);
							row.growth = GameTable.GetBool (ref offset);
							row.abilityID = GameTable.GetInt (ref offset);
							row.skillID = GameTable.GetInt (ref offset);
							row.combatPower = GameTable.GetInt (ref offset);
							row.recommendEquip1 = GameTable.GetInt (ref offset);
							row.recommendEquip2 = GameTable.GetInt (ref offset);
							row.recommendEquip3 = GameTable.GetInt (ref offset);
							row.recommendEquip4 = GameTable.GetInt (ref offset);
							row.recommendEquip5 = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(ItemTable item) 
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
		public static ItemTable Find(Predicate<ItemTable> match) 
		{
			return table.Find (match);
		}
		public static List<ItemTable> FindAll(Predicate<ItemTable> match) 
		{
			return table.FindAll (match);
		}

		public ItemTable DeepCopy()
		{
			return (ItemTable)this.MemberwiseClone ();
		}

		/// <summary>
		/// GetField matches the exact, case-sensitive name of a public field, so item["itemName"]
		/// returns the string while item["ItemName"] or any unknown name returns null.
		/// </summary>
		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					// An unknown name makes the setter do nothing, with no error; a value whose
					// type cannot go into the field, such as a string for grade, makes SetValue
					// throw ArgumentException.
					MemberInfo.SetValue (this, value);

				}
			}
		}
		public static ItemTable Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
