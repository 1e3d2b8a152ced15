/*
 * Holds rows of three integers, read lazily from the shared GameTable data block and cached in a
 * static list that all lookups share. The first read of table builds the list from section 13 of
 * GameTable.header, if a header is present, and later reads return that same list until Clear
 * drops it. Add, Find, FindAll and Get all go through table, so each of them triggers the load
 * first.
 */
using System;

namespace Coma.Data
{
	public sealed class CoreGradeExp
	{
		public int ID;	// 등급
		public int needExp;	// 필요 경험치
		public int combatPower;	// 계수

		public CoreGradeExp ()
		{
		}

		static System.Collections.Generic.List<CoreGradeExp> _table = null;

		public static System.Collections.Generic.List<CoreGradeExp> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<CoreGradeExp> ();
					// The fields of each row are read in a fixed order. With count 2 that is ID,
					// needExp, combatPower, then ID, needExp, combatPower again, so swapping two
					// calls shifts every later value.
					var info = GameTable.header.tables [13];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new CoreGradeExp ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.needExp = GameTable.GetInt (ref offset);
						obj.combatPower = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(CoreGradeExp item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static CoreGradeExp Find(System.Predicate<CoreGradeExp> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<CoreGradeExp> FindAll (System.Predicate<CoreGradeExp> match) {
			return table.FindAll (match);
		}

		public CoreGradeExp DeepCopy() {
			return (CoreGradeExp)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(CoreGradeExp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(CoreGradeExp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static CoreGradeExp Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
