/*
 * Loads JewelEnchantTable rows, mixing ints, two strings and one float, from slot 31 of the
 * GameTable header into a static list on first access. Lookups and edits are then served from that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class JewelEnchantTable 
	{
		public int ID;
		public string name;
		public int rewardID;
		public float percent;
		public int restoreScroll;
		public int enchantCost;
		public string itemIcon;
		public int sell;
		public int enchant;
		public int restore;
		// Public Methods

		[JsonIgnore]
		static List<JewelEnchantTable> _table = null;
		public static List<JewelEnchantTable> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<JewelEnchantTable> ();
					// Each data class here reads its own fixed slot in header.tables; pointing two
					// classes at one slot would parse one table's bytes with the other's column
					// layout.
					TableInfo int_T = GameTable.header.tables [31];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						JewelEnchantTable row = new JewelEnchantTable();
						row.ID = GameTable.GetInt (ref offset);
							row.name = GameTable.GetString (ref offset);
							row.rewardID = GameTable.GetInt (ref offset);
							row.percent = GameTable.GetFloat (ref offset);
							row.restoreScroll = GameTable.GetInt (ref offset);
							row.enchantCost = GameTable.GetInt (ref offset);
							row.itemIcon = GameTable.GetString (ref offset);
							row.sell = GameTable.GetInt (ref offset);
							row.enchant = GameTable.GetInt (ref offset);
							row.restore = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				// Returns the same list object on every call until Clear, so a caller that changes
				// this list changes what Find and Get see.
				return _table;
			}
		}
		public static void Add(JewelEnchantTable item) 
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
		public static JewelEnchantTable Find(Predicate<JewelEnchantTable> match) 
		{
			return table.Find (match);
		}
		public static List<JewelEnchantTable> FindAll(Predicate<JewelEnchantTable> match) 
		{
			return table.FindAll (match);
		}

		public JewelEnchantTable DeepCopy()
		{
			return (JewelEnchantTable)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(JewelEnchantTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				// Returns null for an unknown name, which a caller cannot tell apart from a string
				// field that holds null.
				return null;
			}
			set 
			{
				Type thisType = typeof(JewelEnchantTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Matches the ID column; for example, Get(5) returns the first row whose ID is 5, or null
		/// if there is none.
		/// </summary>
		public static JewelEnchantTable Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
