/*
 * Holds ItemLevel rows, each an ID, grade, itemLevel and needMoney followed by twelve float
 * columns, loaded once from slot 26 of the GameTable header into a cached static list on first
 * access to table. The rows are read in the field order declared here, and lookups, Add and the
 * reflective name indexer all work on that same cached list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemLevel 
	{
		public int ID;
		public int grade;
		public int itemLevel;
		public int needMoney;
		public float hP;
		public float physicalDamage;
		public float magicalDamage;
		public float physicalArmor;
		public float magicalArmor;
		public float hPRegeneration;
		public float criticalAttackPer;
		public float attackPenetrationPer;
		public float criticalDamagePer;
		public float attackDamagePer;
		public float damageReductionPer;
		public float criticalImmunePer;
		// Public Methods

		[JsonIgnore]
		static List<ItemLevel> _table = null;
		public static List<ItemLevel> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<ItemLevel> ();
					TableInfo int_T = GameTable.header.tables [26];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemLevel row = new ItemLevel();
						row.ID = GameTable.GetInt (ref offset);
							row.grade = GameTable.GetInt (ref offset);
							row.itemLevel = GameTable.GetInt (ref offset);
							row.needMoney = GameTable.GetInt (ref offset);
							row.hP = GameTable.GetFloat (ref offset);
							row.physicalDamage = GameTable.GetFloat (ref offset);
							row.magicalDamage = GameTable.GetFloat (ref offset);
							row.physicalArmor = GameTable.GetFloat (ref offset);
							row.magicalArmor = GameTable.GetFloat (ref offset);
							row.hPRegeneration = GameTable.GetFloat (ref offset);
							row.criticalAttackPer = GameTable.GetFloat (ref offset);
							row.attackPenetrationPer = GameTable.GetFloat (ref offset);
							row.criticalDamagePer = GameTable.GetFloat (ref offset);
							row.attackDamagePer = GameTable.GetFloat (ref offset);
							row.damageReductionPer = GameTable.GetFloat (ref offset);
							row.criticalImmunePer = GameTable.GetFloat (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		/// <summary>
		/// Appends to the cached list, behind any rows loaded from GameTable; if nothing is cached
		/// yet, table loads those rows first, so the added row comes last.
		/// </summary>
		public static void Add(ItemLevel item) 
		{
			table.Add (item);
		}
		/// <summary>
		/// Sets the cache to null so the next table access rereads every row from GameTable; rows
		/// added with Add are lost, and if the header is gone by then, table returns null.
		/// </summary>
		public static void Clear()
		{
			if (_table != null) 
			{
				_table = null;
			}
		}
		public static ItemLevel Find(Predicate<ItemLevel> match) 
		{
			return table.Find (match);
		}
		public static List<ItemLevel> FindAll(Predicate<ItemLevel> match) 
		{
			return table.FindAll (match);
		}

		public ItemLevel DeepCopy()
		{
			return (ItemLevel)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemLevel);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemLevel);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Looks up by the ID column, not by list position; an ID with no row returns null.
		/// </summary>
		public static ItemLevel Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
