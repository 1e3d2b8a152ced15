/*
 * Holds product rows, each mixing integers, four strings and a float price, read from section 23
 * of the GameTable data block into a static list the first time table is used. Lookups and Add all
 * go through that list, so every caller shares it until Clear.
 */
using System;

namespace Coma.Data
{
	public sealed class InApp
	{
		public int ID;	// 인덱스
		public int use;	// 사용여부
		public string store;	// 스토어 종류
		public string channel;	// 이벤트 여부
		public string productID;	// ProductID // 샌드박스가 아닌 상용 ID임
		public string currency;	// 통화기준 ($, KRW, USD)
		public float price;	// 가격
		public int shopID;	// 상품 정보
		public int mailID;	// 텍스트 메일 정보

		public InApp ()
		{
		}

		static System.Collections.Generic.List<InApp> _table = null;

		public static System.Collections.Generic.List<InApp> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<InApp> ();
					var info = GameTable.header.tables [23];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new InApp ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.use = GameTable.GetInt (ref offset);
						obj.store = GameTable.GetString (ref offset);
						obj.channel = GameTable.GetString (ref offset);
						obj.productID = GameTable.GetString (ref offset);
						obj.currency = GameTable.GetString (ref offset);
						// price is decoded as a float after the four strings and before shopID and
						// mailID. Keeping this order is what makes the remaining integers line up.
						obj.price = GameTable.GetFloat (ref offset);
						obj.shopID = GameTable.GetInt (ref offset);
						obj.mailID = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(InApp item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		/// <summary>
		/// Predicate lookup: for example, t =&gt; t.productID == id returns the first matching row
		/// or null. String comparison with == is ordinal and case-sensitive.
		/// </summary>
		public static InApp Find(System.Predicate<InApp> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<InApp> FindAll (System.Predicate<InApp> match) {
			return table.FindAll (match);
		}

		public InApp DeepCopy() {
			return (InApp)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(InApp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(InApp);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static InApp Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
