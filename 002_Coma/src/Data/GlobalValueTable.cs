/*
 * Maps integer IDs to single float values read from section 18 of the GameTable data block, loaded
 * once into a static list and shared by all lookups.
 */
using System;

namespace Coma.Data
{
	public sealed class GlobalValueTable
	{
		public int ID;	// 인덱스값
		public float valueNum;	// 값

		public GlobalValueTable ()
		{
		}

		static System.Collections.Generic.List<GlobalValueTable> _table = null;

		public static System.Collections.Generic.List<GlobalValueTable> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<GlobalValueTable> ();
					var info = GameTable.header.tables [18];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new GlobalValueTable ();
						obj.ID = GameTable.GetInt (ref offset);
						// The float follows its ID directly, so each row takes one GetInt and one
						// GetFloat call from the shared offset.
						obj.valueNum = GameTable.GetFloat (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(GlobalValueTable item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static GlobalValueTable Find(System.Predicate<GlobalValueTable> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<GlobalValueTable> FindAll (System.Predicate<GlobalValueTable> match) {
			return table.FindAll (match);
		}

		public GlobalValueTable DeepCopy() {
			return (GlobalValueTable)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(GlobalValueTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(GlobalValueTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		/// <summary>
		/// Searches by the ID column, so Get(5) returns the row whose ID is 5 even if it sits at
		/// list index 0. A missing ID returns null, and reading valueNum from that result would
		/// throw.
		/// </summary>
		public static GlobalValueTable Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
