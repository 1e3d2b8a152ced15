/*
 * Loads rows from section 19 of the GameTable data block, each carrying a group ID, a grade, a
 * string naming an ability and a float coefficient. The rows are cached in a static list that the
 * static lookups share.
 */
using System;

namespace Coma.Data
{
	public sealed class GradebyStar
	{
		public int ID;	// 성장 테이블 인덱스
		public int groupID;	// 그룹 인덱스
		public int grade;	// 적용 등급값
		public string abilityType;	// 적용 능력치
		public float coefficient;	// 등급값 계수

		public GradebyStar ()
		{
		}

		static System.Collections.Generic.List<GradebyStar> _table = null;

		public static System.Collections.Generic.List<GradebyStar> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<GradebyStar> ();
					var info = GameTable.header.tables [19];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new GradebyStar ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.groupID = GameTable.GetInt (ref offset);
						obj.grade = GameTable.GetInt (ref offset);
						// The string sits between the integers and the float, so the getter reads
						// int, int, int, string, float per row. CoreGradebyStar lacks this string
						// and reads int, int, int, float.
						obj.abilityType = GameTable.GetString (ref offset);
						obj.coefficient = GameTable.GetFloat (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(GradebyStar item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static GradebyStar Find(System.Predicate<GradebyStar> match) {
			return table.Find (match);
		}

		/// <summary>
		/// Returns a new list, empty when nothing matches, for example all rows with a given
		/// groupID. Removing from it does not touch the cache, though its elements are the cached
		/// objects.
		/// </summary>
		public static System.Collections.Generic.List<GradebyStar> FindAll (System.Predicate<GradebyStar> match) {
			return table.FindAll (match);
		}

		public GradebyStar DeepCopy() {
			return (GradebyStar)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(GradebyStar);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(GradebyStar);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static GradebyStar Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
