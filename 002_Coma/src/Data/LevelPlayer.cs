/*
 * Loads LevelPlayer rows, just ID and needExp, from slot 34 of the GameTable header into a static
 * list on first access. Lookups are then offered over that cached list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class LevelPlayer 
	{
		public int ID;
		public int needExp;
		// Public Methods

		[JsonIgnore]
		static List<LevelPlayer> _table = null;
		public static List<LevelPlayer> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<LevelPlayer> ();
					TableInfo int_T = GameTable.header.tables [34];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						LevelPlayer row = new LevelPlayer();
						row.ID = GameTable.GetInt (ref offset);
							// Each row is two ints, ID then needExp, read back to back from the
							// shared offset.
							row.needExp = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(LevelPlayer item) 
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
		public static LevelPlayer Find(Predicate<LevelPlayer> match) 
		{
			return table.Find (match);
		}
		public static List<LevelPlayer> FindAll(Predicate<LevelPlayer> match) 
		{
			return table.FindAll (match);
		}

		/// <summary>
		/// The copy has its own ID and needExp, so editing it leaves the cached row unchanged.
		/// </summary>
		public LevelPlayer DeepCopy()
		{
			return (LevelPlayer)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(LevelPlayer);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(LevelPlayer);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Compares index with ID, so Get(3) returns the row with ID 3 wherever it sits in the
		/// list, or null.
		/// </summary>
		public static LevelPlayer Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
