/*
 * Describes rows that mix integer and string columns, decoded from section 14 of the GameTable
 * data block the first time table is read and then kept in a static cache. Every static helper
 * reads through table, so the cache is filled before Add appends to it or a lookup scans it.
 */
using System;

namespace Coma.Data
{
	public sealed class CostumeTable
	{
		public int ID;	// 코스튬인덱스
		public int masterID;	// 마스터인덱스
		public int costumeOrder;	// 코스튬 순서
		public string name;	// 이름
		public string illust;	// 코스튬 선택창 일러스트
		public string actorprefab;	// 전투 시 적용 모델링
		public string lobbyMasterprefab;	// 로비 적용 모델링
		public int abilityID;	// 능력치
		public int combatPower;	// 계수
		public int priceID;	// 가격

		public CostumeTable ()
		{
		}

		static System.Collections.Generic.List<CostumeTable> _table = null;

		public static System.Collections.Generic.List<CostumeTable> table {
			get {
				// When GameTable.header is null nothing is loaded and table returns null, so Add,
				// Find, FindAll and Get then throw a NullReferenceException. Once a list is
				// cached, it is returned even if the header later becomes null.
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<CostumeTable> ();
					var info = GameTable.header.tables [14];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new CostumeTable ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.masterID = GameTable.GetInt (ref offset);
						obj.costumeOrder = GameTable.GetInt (ref offset);
						// Strings sit between the integer columns: three ints, then four strings,
						// then three more ints. The getter must follow that exact sequence for
						// each row.
						obj.name = GameTable.GetString (ref offset);
						obj.illust = GameTable.GetString (ref offset);
						obj.actorprefab = GameTable.GetString (ref offset);
						obj.lobbyMasterprefab = GameTable.GetString (ref offset);
						obj.abilityID = GameTable.GetInt (ref offset);
						obj.combatPower = GameTable.GetInt (ref offset);
						obj.priceID = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(CostumeTable item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static CostumeTable Find(System.Predicate<CostumeTable> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<CostumeTable> FindAll (System.Predicate<CostumeTable> match) {
			return table.FindAll (match);
		}

		public CostumeTable DeepCopy() {
			return (CostumeTable)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(CostumeTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(CostumeTable);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static CostumeTable Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
