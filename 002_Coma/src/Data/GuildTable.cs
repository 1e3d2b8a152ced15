/*
 * Reads rows of four integers from section 21 of the GameTable data block on first access, and
 * keeps them in a static list used by all static lookups.
 */
using System;

namespace Coma.Data
{
	public sealed class GuildTable
	{
		public int ID;	// 인덱스
		public int needEXP;	// 길드 레벨 업 필요 기부금
		public int limit;	// 길드원 최대 수
		public int kick;	// 강퇴 CD(시)

		public GuildTable ()
		{
		}

		static System.Collections.Generic.List<GuildTable> _table = null;

		public static System.Collections.Generic.List<GuildTable> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<GuildTable> ();
					var info = GameTable.header.tables [21];
					var offset = info.offset;
					// Runs info.count times. With count 2, the reader fills ID, needEXP, limit and
					// kick for the first row, then the same four for the second, all from one
					// advancing offset.
					for (int i=0; i<info.count; i++) {
						var obj = new GuildTable ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.needEXP = GameTable.GetInt (ref offset);
						obj.limit = GameTable.GetInt (ref offset);
						obj.kick = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(GuildTable item) {
			table.Add (item);
		}

		/// <summary>
		/// Setting the field to null makes the next table access reload from GameTable.header; if
		/// the header is null at that point, table stays null.
		/// </summary>
		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static GuildTable Find(System.Predicate<GuildTable> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<GuildTable> FindAll (System.Predicate<GuildTable> match) {
			return table.FindAll (match);
		}

		public GuildTable DeepCopy() {
			return (GuildTable)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(GuildTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(GuildTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		/// <summary>
		/// Takes an ID value, not a list position.
		/// </summary>
		public static GuildTable Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
