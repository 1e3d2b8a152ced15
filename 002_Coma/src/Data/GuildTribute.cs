/*
 * Decodes rows of an int, an int, a float and an int from section 22 of the GameTable data block
 * into a static list. The list is filled on first use and reused until Clear.
 */
using System;

namespace Coma.Data
{
	public sealed class GuildTribute
	{
		public int ID;	// 인덱스
		public int tributeFactor;	// 기부  항수(시련의탑 누적층)
		public float paybackFactor;	// 보상 비율
		public int paybackGuarantee;	// 보상 보장수치

		public GuildTribute ()
		{
		}

		static System.Collections.Generic.List<GuildTribute> _table = null;

		public static System.Collections.Generic.List<GuildTribute> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<GuildTribute> ();
					var info = GameTable.header.tables [22];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new GuildTribute ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.tributeFactor = GameTable.GetInt (ref offset);
						// paybackFactor is the only float in the row. Its GetFloat call must stay
						// between the two GetInt calls around it, or every later value in the
						// section is misread.
						obj.paybackFactor = GameTable.GetFloat (ref offset);
						obj.paybackGuarantee = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(GuildTribute item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static GuildTribute Find(System.Predicate<GuildTribute> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<GuildTribute> FindAll (System.Predicate<GuildTribute> match) {
			return table.FindAll (match);
		}

		public GuildTribute DeepCopy() {
			return (GuildTribute)this.MemberwiseClone();
		}

		/// <summary>
		/// Gives reflection-based access by field name; this["paybackFactor"] returns a boxed
		/// float. Setting it with a double throws ArgumentException, because reflection will not
		/// narrow a double to float.
		/// </summary>
		public object this[string name] {
			get {
				Type myType = typeof(GuildTribute);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(GuildTribute);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static GuildTribute Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
