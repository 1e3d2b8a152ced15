/*
 * Loads KakaoInvite rows, three int columns each, from slot 32 of the GameTable header into a
 * static list the first time table is read. Lookups are then served over that cached list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class KakaoInvite 
	{
		public int ID;
		/// <summary>
		/// count is a column of each row and is unrelated to int_T.count, the number of rows the
		/// getter reads.
		/// </summary>
		public int count;
		public int rewardID;
		// Public Methods

		[JsonIgnore]
		static List<KakaoInvite> _table = null;
		public static List<KakaoInvite> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<KakaoInvite> ();
					TableInfo int_T = GameTable.header.tables [32];
					int offset = int_T.offset;
					// Runs int_T.count times; each pass reads ID, count and rewardID, in that
					// order.
					for (int i = 0; i < int_T.count; i++) {
						KakaoInvite row = new KakaoInvite();
						row.ID = GameTable.GetInt (ref offset);
							row.count = GameTable.GetInt (ref offset);
							row.rewardID = GameTable.GetInt (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(KakaoInvite item) 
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
		public static KakaoInvite Find(Predicate<KakaoInvite> match) 
		{
			return table.Find (match);
		}
		public static List<KakaoInvite> FindAll(Predicate<KakaoInvite> match) 
		{
			return table.FindAll (match);
		}

		public KakaoInvite DeepCopy()
		{
			return (KakaoInvite)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(KakaoInvite);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(KakaoInvite);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		/// <summary>
		/// Finds by the ID column; rows whose count matches must be found with Find or FindAll
		/// instead.
		/// </summary>
		public static KakaoInvite Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
