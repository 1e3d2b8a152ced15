/*
 * Stores five ability slots per row after an integer ID, each slot a string, an integer and a
 * float, all read from section 24 of the GameTable data block into a static list on first access.
 * The getter decodes the slots in order one to five, and the shared list then serves Find,
 * FindAll, Get and Add.
 */
using System;

namespace Coma.Data
{
	public sealed class ItemAbility
	{
		public int ID;	// 인덱스값
		public string ability1;	// 능력치 종류
		public int ability1NumType;	// 적용 방식
		public float ability1Value;	// 값
		public string ability2;	// 능력치 종류
		public int ability2NumType;	// 적용 방식
		public float ability2Value;	// 값
		public string ability3;	// 능력치 종류
		public int ability3NumType;	// 적용 방식
		public float ability3Value;	// 값
		public string ability4;	// 능력치 종류
		public int ability4NumType;	// 적용 방식
		public float ability4Value;	// 값
		public string ability5;	// 능력치 종류
		public int ability5NumType;	// 적용 방식
		public float ability5Value;	// 값

		public ItemAbility ()
		{
		}

		static System.Collections.Generic.List<ItemAbility> _table = null;

		public static System.Collections.Generic.List<ItemAbility> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<ItemAbility> ();
					var info = GameTable.header.tables [24];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new ItemAbility ();
						obj.ID = GameTable.GetInt (ref offset);
						// Each slot is read as string, int, float, so one row takes sixteen reads:
						// the ID, then three per slot for five slots. Any change to that pattern
						// shifts every following row.
						obj.ability1 = GameTable.GetString (ref offset);
						obj.ability1NumType = GameTable.GetInt (ref offset);
						obj.ability1Value = GameTable.GetFloat (ref offset);
						obj.ability2 = GameTable.GetString (ref offset);
						obj.ability2NumType = GameTable.GetInt (ref offset);
						obj.ability2Value = GameTable.GetFloat (ref offset);
						obj.ability3 = GameTable.GetString (ref offset);
						obj.ability3NumType = GameTable.GetInt (ref offset);
						obj.ability3Value = GameTable.GetFloat (ref offset);
						obj.ability4 = GameTable.GetString (ref offset);
						obj.ability4NumType = GameTable.GetInt (ref offset);
						obj.ability4Value = GameTable.GetFloat (ref offset);
						obj.ability5 = GameTable.GetString (ref offset);
						obj.ability5NumType = GameTable.GetInt (ref offset);
						obj.ability5Value = GameTable.GetFloat (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(ItemAbility item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static ItemAbility Find(System.Predicate<ItemAbility> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<ItemAbility> FindAll (System.Predicate<ItemAbility> match) {
			return table.FindAll (match);
		}

		/// <summary>
		/// Copies all sixteen fields. Strings are shared but immutable, so edits to the copy do not
		/// reach the cached row.
		/// </summary>
		public ItemAbility DeepCopy() {
			return (ItemAbility)this.MemberwiseClone();
		}

		/// <summary>
		/// Lets code pick a slot by building the field name; for example, this["ability" + 3 +
		/// "Value"] reads ability3Value as a boxed float. A name with no matching field returns
		/// null rather than throwing.
		/// </summary>
		public object this[string name] {
			get {
				Type myType = typeof(ItemAbility);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(ItemAbility);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static ItemAbility Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
