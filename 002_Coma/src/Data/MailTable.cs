/*
 * Loads MailTable rows, an ID and three strings, from slot 35 of the GameTable header into a
 * static list cached on first access. Lookups, Add, Clear and a reflective field indexer all work
 * over that list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
namespace Coma.Data
{
	public sealed class MailTable 
	{
		public int ID;
		public string mailSender;
		public string mailTitle;
		public string mailText;
		// Public Methods

		[JsonIgnore]
		static List<MailTable> _table = null;
		public static List<MailTable> table {
			get {
				if (GameTable.header != null && _table == null ) {
					_table = new List<MailTable> ();
					TableInfo int_T = GameTable.header.tables [35];
					int offset = int_T.offset;
					for (int i = 0; i < int_T.count; i++) {
						MailTable row = new MailTable();
						row.ID = GameTable.GetInt (ref offset);
							// mailSender, mailTitle and mailText are read with GetString in that
							// order, each continuing from where the last read left offset.
							row.mailSender = GameTable.GetString (ref offset);
							row.mailTitle = GameTable.GetString (ref offset);
							row.mailText = GameTable.GetString (ref offset);
							_table.Add (row);
					}
				}
				return _table;
			}
		}
		public static void Add(MailTable item) 
		{
			table.Add (item);
		}
		/// <summary>
		/// After Clear, table reloads only if GameTable.header is set; otherwise it returns null,
		/// and Find, FindAll, Add and Get throw NullReferenceException.
		/// </summary>
		public static void Clear()
		{
			if (_table != null) 
			{
				_table = null;
			}
		}
		public static MailTable Find(Predicate<MailTable> match) 
		{
			return table.Find (match);
		}
		public static List<MailTable> FindAll(Predicate<MailTable> match) 
		{
			return table.FindAll (match);
		}

		/// <summary>
		/// Strings are shared with the original but are immutable, so assigning a new mailTitle on
		/// the copy leaves the original as it was.
		/// </summary>
		public MailTable DeepCopy()
		{
			return (MailTable)this.MemberwiseClone ();
		}

		public object this[string name]
		{
			get 
			{
				Type thisType = typeof(MailTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					return MemberInfo.GetValue (this);
				}
				return null;
			}
			set 
			{
				Type thisType = typeof(MailTable);
				FieldInfo MemberInfo = thisType.GetField (name);
				if (MemberInfo != null) {
					MemberInfo.SetValue (this, value);

				}
			}
		}
		public static MailTable Get(int index)
		{
			return table.Find(e=> e.ID == index);
		}
	}
}
