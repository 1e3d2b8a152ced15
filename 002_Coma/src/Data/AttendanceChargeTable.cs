/*
 * Builds a cached static list from the rows in slot 4 of the GameTable header, parsing them only
 * on the first read of table after the header exists. Each row is read as three ints, a string,
 * then an int, all from one shared cursor. Add, Find, FindAll and Get use the cached list, and
 * Clear releases it so that the next read parses again. Instances support field access by name and
 * a shallow copy.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class AttendanceChargeTable
    {
        /// <summary>
        /// Get returns the first row with a matching ID, so a duplicate ID later in the list is
        /// never returned by Get.
        /// </summary>
        public int ID;
        public int month;
        public int day;
        public string rewardType;
        public int rewardID;
        
        private static List<AttendanceChargeTable> _table = null;     
        public static List<AttendanceChargeTable> table {
            get {
                // Parsing runs once per cache; with the header still null the getter hands back
                // null.
                if (GameTable.header != null && _table == null) {
                    _table = new List<AttendanceChargeTable>();
                    TableInfo info = GameTable.header.tables[4]; 
                    int offset = info.offset;
                    // The read order is tied to the stored column order through the shared by-ref
                    // offset.
                    for (int i = 0; i < info.count; ++i)
                    {
                        AttendanceChargeTable item = new AttendanceChargeTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.month = GameTable.GetInt(ref offset);
                        item.day = GameTable.GetInt(ref offset);
                        item.rewardType = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(AttendanceChargeTable item) {
            AttendanceChargeTable.table.Add(item);
        }
        
        /// <summary>
        /// Clearing also discards rows appended with Add.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static AttendanceChargeTable Find(Predicate<AttendanceChargeTable> match) {
            return table.Find(match);
        }
        
        public static List<AttendanceChargeTable> FindAll(Predicate<AttendanceChargeTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// Strings are copied by reference, but as they are immutable the copy can be changed
        /// without affecting the original.
        /// </summary>
        public AttendanceChargeTable DeepCopy() {
            return (AttendanceChargeTable)this.MemberwiseClone();
        }

        /// <summary>
        /// Unknown field names read as null, and writes to them are ignored.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(AttendanceChargeTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(AttendanceChargeTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static AttendanceChargeTable Get(int index) {
            return table.Find((AttendanceChargeTable e) => e.ID == index);
        }
    }
}
