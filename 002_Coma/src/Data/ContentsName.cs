/*
 * Builds a cached static list of rows, each an int ID and two strings, from slot 10 of the
 * GameTable header, parsing them only on first access once a header is loaded. Add, Find, FindAll
 * and Get share the list, and Clear drops it so that it is reparsed on demand. Each row also
 * supports access by field name and a shallow copy.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class ContentsName
    {
        /// <summary>
        /// Key for Get, which returns the first row with a matching ID.
        /// </summary>
        public int ID;
        public string local;
        public string serverMsg;
        
        private static List<ContentsName> _table = null;     
        public static List<ContentsName> table {
            get {
                // Returns null rather than an empty list when no header is loaded and nothing is
                // cached.
                if (GameTable.header != null && _table == null) {
                    _table = new List<ContentsName>();
                    TableInfo info = GameTable.header.tables[10]; 
                    int offset = info.offset;
                    // The ID is read first, then both strings, all through one by-ref cursor that
                    // must follow the stored order.
                    for (int i = 0; i < info.count; ++i)
                    {
                        ContentsName item = new ContentsName();
                        item.ID = GameTable.GetInt(ref offset);
                        item.local = GameTable.GetString(ref offset);
                        item.serverMsg = GameTable.GetString(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(ContentsName item) {
            ContentsName.table.Add(item);
        }
        
        /// <summary>
        /// Discards rows added at run time together with the parsed rows.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static ContentsName Find(Predicate<ContentsName> match) {
            return table.Find(match);
        }
        
        public static List<ContentsName> FindAll(Predicate<ContentsName> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// Both strings are shared with the original but cannot be changed in place, so the copy's
        /// fields can be reassigned independently.
        /// </summary>
        public ContentsName DeepCopy() {
            return (ContentsName)this.MemberwiseClone();
        }

        /// <summary>
        /// Exact field names only; any other name reads as null and its writes are ignored.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(ContentsName);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(ContentsName);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static ContentsName Get(int index) {
            return table.Find((ContentsName e) => e.ID == index);
        }
    }
}
