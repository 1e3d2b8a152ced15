/*
 * Loads rows of three integers and one float from section 12 of the GameTable data block on first
 * use, and caches them in a static list shared by every static lookup. Until Clear is called,
 * later accesses return the cached list without rereading it, even if it came back empty.
 */
using System;

namespace Coma.Data
{
	public sealed class CoreGradebyStar
	{
		public int ID;	// 성장 테이블 인덱스
		public int groupID;	// 그룹 인덱스
		public int grade;	// 적용 등급값
		public float coefficient;	// 등급값 계수

		public CoreGradebyStar ()
		{
		}

		static System.Collections.Generic.List<CoreGradebyStar> _table = null;

		public static System.Collections.Generic.List<CoreGradebyStar> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<CoreGradebyStar> ();
					var info = GameTable.header.tables [12];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new CoreGradebyStar ();
						// The shared offset is passed by ref so each read continues where the last
						// one stopped. The float for coefficient comes fourth, after ID, groupID
						// and grade.
						obj.ID = GameTable.GetInt (ref offset);
						obj.groupID = GameTable.GetInt (ref offset);
						obj.grade = GameTable.GetInt (ref offset);
						obj.coefficient = GameTable.GetFloat (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(CoreGradebyStar item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static CoreGradebyStar Find(System.Predicate<CoreGradebyStar> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<CoreGradebyStar> FindAll (System.Predicate<CoreGradebyStar> match) {
			return table.FindAll (match);
		}

		public CoreGradebyStar DeepCopy() {
			return (CoreGradebyStar)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(CoreGradebyStar);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(CoreGradebyStar);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		/// <summary>
		/// Matches on the ID column, not the list position. It scans linearly and returns the first
		/// hit, or null if none matches.
		/// </summary>
		public static CoreGradebyStar Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
