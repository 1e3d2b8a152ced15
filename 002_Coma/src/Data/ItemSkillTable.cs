/*
 * Loads item skill rows from slot 27 of the GameTable header into a cached list the first time
 * table is read, and offers lookups over them. Id and Kind give names to a row ID and to
 * itemSkillType values, so callers can compare against names instead of bare numbers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemSkillTable 
	{
		public int ID;
		public string itemSkillIconName;
		public string itemSkillName;
		public string itemSkillDescription;
		public int itemSkillType;
		public int combatPower;
		public int abilityID;

		/// <summary>
		/// Values compare against the ID column: Get((int)Id.CharTimeExpands) searches for the row
		/// whose ID is 3.
		/// </summary>
		public enum Id
		{
			CharTimeExpands = 3,
		}

		/// <summary>
		/// Values of itemSkillType.
		/// </summary>
		public enum Kind
		{
			/// <summary>
			/// Cast itemSkillType to Kind to compare; a stored number other than 1 or 2 still casts
			/// without error but equals neither member.
			/// </summary>
			Ability = 1,
			Aura = 2,
		}
		// Public Methods

		[JsonIgnore]
		static List<ItemSkillTable> _table = null;
		public static List<ItemSkillTable> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<ItemSkillTable> ();
					TableInfo int_T = GameTable.header.tables [27];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemSkillTable row = new ItemSkillTable();
						row.ID = GameTable.GetInt (ref offset);
							row.itemSkillIconName = GameTable.GetString (ref offset);
							row.itemSkillName = GameTable.GetString (ref offset);
							row.itemSkillDescription = GameTable.GetString (ref offset);
							// itemSkillType is read as a plain int, so the table data decides
							// which Kind it maps to.
							row.itemSkillType = GameTable.GetInt (ref offset);
							row.combatPower = GameTable.GetInt (ref offset);
							row.abilityID = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(ItemSkillTable item) 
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
		public static ItemSkillTable Find(Predicate<ItemSkillTable> match) 
		{
			return table.Find (match);
		}
		public static List<ItemSkillTable> FindAll(Predicate<ItemSkillTable> match) 
		{
			return table.FindAll (match);
		}

		public ItemSkillTable DeepCopy()
		{
			return (ItemSkillTable)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemSkillTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemSkillTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		public static ItemSkillTable Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
