/*
 * Loads LevelMaster rows, five int columns each, from slot 33 of the GameTable header into a
 * static list cached on first access to table. needExp and the three warriorPerformRewardExp
 * columns are read in declared order after ID.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class LevelMaster 
	{
		public int ID;
		public int needExp;
		/// <summary>
		/// The three warriorPerformRewardExp columns are numbered 1 to 3 and read in that order.
		/// </summary>
		public int warriorPerformRewardExp1;
		public int warriorPerformRewardExp2;
		public int warriorPerformRewardExp3;
		// Public Methods

		[JsonIgnore]
		static List<LevelMaster> _table = null;
		public static List<LevelMaster> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<LevelMaster> ();
					TableInfo int_T = GameTable.header.tables [33];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						LevelMaster row = new LevelMaster();
						row.ID = GameTable.GetInt (ref offset);
							row.needExp = GameTable.GetInt (ref offset);
							row.warriorPerformRewardExp1 = GameTable.GetInt (ref offset);
							row.warriorPerformRewardExp2 = GameTable.GetInt (ref offset);
							row.warriorPerformRewardExp3 = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(LevelMaster item) 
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
		/// Predicate search in table order; for example, Find(r =&gt; r.needExp &gt; 100) returns
		/// the first such row, not the one with the smallest needExp.
		/// </summary>
		public static LevelMaster Find(Predicate<LevelMaster> match) 
		{
			return table.Find (match);
		}
		public static List<LevelMaster> FindAll(Predicate<LevelMaster> match) 
		{
			return table.FindAll (match);
		}

		public LevelMaster DeepCopy()
		{
			return (LevelMaster)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(LevelMaster);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(LevelMaster);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Returns null when no row has the given ID, so callers need a null check before reading
		/// needExp.
		/// </summary>
		public static LevelMaster Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
