/*
 * Parses rows of three ints, a string and an int from slot 6 of the GameTable header into a cached
 * static list the first time table is read with a header present. Add, Find, FindAll and Get work
 * against that list. Clear discards it so the following read parses afresh. A reflection indexer
 * and DeepCopy give per-field access and copying.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class AttendanceTable
    {
        /// <summary>
        /// Get returns the first row with this ID; uniqueness is not enforced.
        /// </summary>
        public int ID;
        public int day;
        public int vIPLevel;
        public string rewardType;
        public int rewardID;
        
        private static List<AttendanceTable> _table = null;     
        public static List<AttendanceTable> table {
            get {
                // A null header with an empty cache leaves table null, so the header has to be
                // loaded first.
                if (GameTable.header != null && _table == null) {
                    _table = new List<AttendanceTable>();
                    TableInfo info = GameTable.header.tables[6]; 
                    int offset = info.offset;
                    // Field reads share offset by ref, so reordering them would shift every value
                    // after the change.
                    for (int i = 0; i < info.count; ++i)
                    {
                        AttendanceTable item = new AttendanceTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.day = GameTable.GetInt(ref offset);
                        item.vIPLevel = GameTable.GetInt(ref offset);
                        item.rewardType = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(AttendanceTable item) {
            AttendanceTable.table.Add(item);
        }
        
        /// <summary>
        /// Also throws away any rows added through Add.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static AttendanceTable Find(Predicate<AttendanceTable> match) {
            return table.Find(match);
        }
        
        public static List<AttendanceTable> FindAll(Predicate<AttendanceTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// Replacing the string field on the copy leaves the original untouched, because strings
        /// are immutable.
        /// </summary>
        public AttendanceTable DeepCopy() {
            return (AttendanceTable)this.MemberwiseClone();
        }

        /// <summary>
        /// Names are matched case-sensitively; a miss reads null and ignores writes.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(AttendanceTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(AttendanceTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static AttendanceTable Get(int index) {
            return table.Find((AttendanceTable e) => e.ID == index);
        }
    }
}
