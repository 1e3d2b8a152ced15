/*
 * Decodes rows of five integers from section 17 of the GameTable data block into a static list on
 * first access, and answers lookups from that cache.
 */
using System;

namespace Coma.Data
{
	public sealed class FixedCharge
	{
		public int ID;	// 인덱스
		public int gainVipLevel;	// gain VIP 혜택을 받기 위한 VIP 레벨
		public int useDay;	// 기간 (일단위)
		public int rewardID;	// 보상
		public int rewardID2;	// 보상

		public FixedCharge ()
		{
		}

		static System.Collections.Generic.List<FixedCharge> _table = null;

		public static System.Collections.Generic.List<FixedCharge> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<FixedCharge> ();
					var info = GameTable.header.tables [17];
					var offset = info.offset;
					// Each pass consumes exactly five integers from the shared offset. With count
					// 3 the reader makes fifteen GetInt calls, in ID, gainVipLevel, useDay,
					// rewardID, rewardID2 order.
					for (int i=0; i<info.count; i++) {
						var obj = new FixedCharge ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.gainVipLevel = GameTable.GetInt (ref offset);
						obj.useDay = GameTable.GetInt (ref offset);
						obj.rewardID = GameTable.GetInt (ref offset);
						obj.rewardID2 = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		/// <summary>
		/// Calls table first, so the loaded rows always come before the new item. If the header is
		/// null, table is null and the call throws.
		/// </summary>
		public static void Add(FixedCharge item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static FixedCharge Find(System.Predicate<FixedCharge> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<FixedCharge> FindAll (System.Predicate<FixedCharge> match) {
			return table.FindAll (match);
		}

		public FixedCharge DeepCopy() {
			return (FixedCharge)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(FixedCharge);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(FixedCharge);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		/// <summary>
		/// Linear search by ID; if two rows share an ID, only the first is returned.
		/// </summary>
		public static FixedCharge Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
