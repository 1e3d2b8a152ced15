/*
 * Has the same three-integer row shape as CoreGradeExp but is decoded from section 20 of the
 * GameTable data block. Rows are loaded lazily into a static list, and every lookup scans that
 * list.
 */
using System;

namespace Coma.Data
{
	public sealed class GradeExp
	{
		public int ID;	// 등급
		public int needExp;	// 필요 경험치
		public int combatPower;	// 계수

		public GradeExp ()
		{
		}

		static System.Collections.Generic.List<GradeExp> _table = null;

		public static System.Collections.Generic.List<GradeExp> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<GradeExp> ();
					// The index picks the header entry whose offset and count drive the loop.
					// Pointing it at another section would decode that section's bytes with this
					// three-integer layout.
					var info = GameTable.header.tables [20];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new GradeExp ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.needExp = GameTable.GetInt (ref offset);
						obj.combatPower = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(GradeExp item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static GradeExp Find(System.Predicate<GradeExp> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<GradeExp> FindAll (System.Predicate<GradeExp> match) {
			return table.FindAll (match);
		}

		/// <summary>
		/// Returns a field-by-field copy; since every field is an int, changing the copy never
		/// changes the cached row.
		/// </summary>
		public GradeExp DeepCopy() {
			return (GradeExp)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(GradeExp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(GradeExp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static GradeExp Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
