/*
 * Reads each row of slot 5 of the GameTable header as an int, a string and an int, and keeps the
 * rows in a static list that is built on the first access once a header exists. All static helpers
 * share that list. Clear drops it so that the next access rebuilds it from the data. Rows can be
 * copied or accessed field by field through a name-based indexer.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class AttendanceConsecutivelyTable
    {
        /// <summary>
        /// Key compared by Get; if two rows have the same ID, the earlier one wins.
        /// </summary>
        public int ID;
        public string rewardType;
        public int rewardID;
        
        private static List<AttendanceConsecutivelyTable> _table = null;     
        public static List<AttendanceConsecutivelyTable> table {
            get {
                // Without a header and a cache, table stays null, so Add, Find, FindAll and Get
                // need the header loaded first.
                if (GameTable.header != null && _table == null) {
                    _table = new List<AttendanceConsecutivelyTable>();
                    TableInfo info = GameTable.header.tables[5]; 
                    int offset = info.offset;
                    // All three reads advance through one by-ref cursor, so their order must
                    // follow the stored layout.
                    for (int i = 0; i < info.count; ++i)
                    {
                        AttendanceConsecutivelyTable item = new AttendanceConsecutivelyTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.rewardType = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(AttendanceConsecutivelyTable item) {
            AttendanceConsecutivelyTable.table.Add(item);
        }
        
        /// <summary>
        /// Rows added at run time are discarded along with the parsed ones.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static AttendanceConsecutivelyTable Find(Predicate<AttendanceConsecutivelyTable> match) {
            return table.Find(match);
        }
        
        public static List<AttendanceConsecutivelyTable> FindAll(Predicate<AttendanceConsecutivelyTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// The copied string reference is safe to replace on the copy because strings cannot be
        /// changed in place.
        /// </summary>
        public AttendanceConsecutivelyTable DeepCopy() {
            return (AttendanceConsecutivelyTable)this.MemberwiseClone();
        }

        /// <summary>
        /// Matching uses the exact field name; any other name yields null, and writes to it are
        /// skipped.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(AttendanceConsecutivelyTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(AttendanceConsecutivelyTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static AttendanceConsecutivelyTable Get(int index) {
            return table.Find((AttendanceConsecutivelyTable e) => e.ID == index);
        }
    }
}
