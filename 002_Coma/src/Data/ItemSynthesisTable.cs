/*
 * Reads the synthesis rows, six numeric columns each, from slot 28 of the GameTable header into a
 * static list cached on first access. Lookups, Add, Clear and a reflective field indexer all work
 * over that list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemSynthesisTable 
	{
		public int ID;
		public int grade;
		public int needMoney;
		public float successProbability;
		public int restoreCost;
		public int dropGroupID;
		// Public Methods

		[JsonIgnore]
		static List<ItemSynthesisTable> _table = null;
		public static List<ItemSynthesisTable> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<ItemSynthesisTable> ();
					TableInfo int_T = GameTable.header.tables [28];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemSynthesisTable row = new ItemSynthesisTable();
						row.ID = GameTable.GetInt (ref offset);
							row.grade = GameTable.GetInt (ref offset);
							row.needMoney = GameTable.GetInt (ref offset);
							// successProbability is the only float column; it sits between
							// needMoney and restoreCost in the read order, so the GetFloat call
							// must stay third after ID.
							row.successProbability = GameTable.GetFloat (ref offset);
							row.restoreCost = GameTable.GetInt (ref offset);
							row.dropGroupID = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(ItemSynthesisTable item) 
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
		/// <summary>
		/// Scans in table order and returns the first match, or null when none matches or the table
		/// is empty.
		/// </summary>
		public static ItemSynthesisTable Find(Predicate<ItemSynthesisTable> match) 
		{
			return table.Find (match);
		}
		/// <summary>
		/// Returns a new list, empty when nothing matches; adding to or removing from it does not
		/// change the cached table.
		/// </summary>
		public static List<ItemSynthesisTable> FindAll(Predicate<ItemSynthesisTable> match) 
		{
			return table.FindAll (match);
		}

		public ItemSynthesisTable DeepCopy()
		{
			return (ItemSynthesisTable)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemSynthesisTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemSynthesisTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		public static ItemSynthesisTable Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
