/*
 * Builds, on first use, a cached list of drop-group rows read from the shared GameTable data, and
 * offers lookups over it. The table getter takes header slot 25, starts at its offset and reads
 * count rows field by field. Every GameTable reader advances the same offset, so each row begins
 * where the last one ended. Add, Find, FindAll and Get all go through table and so trigger that
 * load, Clear drops the cache, and the string indexer reaches any public field by name through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class ItemDrop 
	{
		public int ID;
		public string dropGroupIcon;
		public string dropGroupName;
		public string dropGroupDescription;
		public int dropGroupID;
		/// <summary>
		/// Ten item slots follow, each an ID, Prob and Num triple, and the getter reads them in
		/// that same slot order.
		/// </summary>
		public int item1ID;
		public float item1Prob;
		public int item1Num;
		public int item2ID;
		public float item2Prob;
		public int item2Num;
		public int item3ID;
		public float item3Prob;
		public int item3Num;
		public int item4ID;
		public float item4Prob;
		public int item4Num;
		public int item5ID;
		public float item5Prob;
		public int item5Num;
		public int item6ID;
		public float item6Prob;
		public int item6Num;
		public int item7ID;
		public float item7Prob;
		public int item7Num;
		public int item8ID;
		public float item8Prob;
		public int item8Num;
		public int item9ID;
		public float item9Prob;
		public int item9Num;
		public int item10ID;
		public float item10Prob;
		public int item10Num;
		// Public Methods

		[JsonIgnore]
		static List<ItemDrop> _table = null;
		public static List<ItemDrop> table {
			get {
				// Loads only when the header exists and nothing is cached; with no header and no
				// cache the getter returns null, and Add, Find, FindAll and Get then throw
				// NullReferenceException.
				if (GameTable.header != null && _table == null ) {
					// The list is stored before any row is read, so a count of 0 caches an empty
					// list that is not read again, and a read that throws part way leaves the rows
					// read so far in the cache.
					_table = new List<ItemDrop> ();
					TableInfo int_T = GameTable.header.tables [25];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						ItemDrop row = new ItemDrop();
						// These reads must follow the binary column order exactly: each call
						// consumes one value and moves offset past it, so swapping or dropping a
						// line misreads every later field of this row and of all later rows.
						row.ID = GameTable.GetInt (ref offset);
							row.dropGroupIcon = GameTable.GetString (ref offset);
							row.dropGroupName = GameTable.GetString (ref offset);
							row.dropGroupDescription = GameTable.GetString (ref offset);
							row.dropGroupID = GameTable.GetInt (ref offset);
							row.item1ID = GameTable.GetInt (ref offset);
							row.item1Prob = GameTable.GetFloat (ref offset);
							row.item1Num = GameTable.GetInt (ref offset);
							row.item2ID = GameTable.GetInt (ref offset);
							row.item2Prob = GameTable.GetFloat (ref offset);
							row.item2Num = GameTable.GetInt (ref offset);
							row.item3ID = GameTable.GetInt (ref offset);
							row.item3Prob = GameTable.GetFloat (ref offset);
							row.item3Num = GameTable.GetInt (ref offset);
							row.item4ID = GameTable.GetInt (ref offset);
							row.item4Prob = GameTable.GetFloat (ref offset);
							row.item4Num = GameTable.GetInt (ref offset);
							row.item5ID = GameTable.GetInt (ref offset);
							row.item5Prob = GameTable.GetFloat (ref offset);
							row.item5Num = GameTable.GetInt (ref offset);
							row.item6ID = GameTable.GetInt (ref offset);
							row.item6Prob = GameTable.GetFloat (ref offset);
							row.item6Num = GameTable.GetInt (ref offset);
							row.item7ID = GameTable.GetInt (ref offset);
							row.item7Prob = GameTable.GetFloat (ref offset);
							row.item7Num = GameTable.GetInt (ref offset);
							row.item8ID = GameTable.GetInt (ref offset);
							row.item8Prob = GameTable.GetFloat (ref offset);
							row.item8Num = GameTable.GetInt (ref offset);
							row.item9ID = GameTable.GetInt (ref offset);
							row.item9Prob = GameTable.GetFloat (ref offset);
							row.item9Num = GameTable.GetInt (ref offset);
							row.item10ID = GameTable.GetInt (ref offset);
							row.item10Prob = GameTable.GetFloat (ref offset);
							row.item10Num = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(ItemDrop item) 
		{
			table.Add (item);
		}
		public static void Clear()
		{
			if (_table != null) 
			{
				_table = null;
			}
		}
		public static ItemDrop Find(Predicate<ItemDrop> match) 
		{
			return table.Find (match);
		}
		public static List<ItemDrop> FindAll(Predicate<ItemDrop> match) 
		{
			return table.FindAll (match);
		}

		public ItemDrop DeepCopy()
		{
			return (ItemDrop)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(ItemDrop);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(ItemDrop);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		public static ItemDrop Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
