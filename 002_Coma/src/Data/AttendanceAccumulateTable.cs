/*
 * Materialises rows from slot 3 of the GameTable header into a cached static list the first time
 * table is read while a header exists. Each row is read as int, int, string, int from one moving
 * cursor. The static helpers all work on the cached list, and Clear forces a fresh parse on the
 * next access. Instances offer name-based field access through reflection and a memberwise copy.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class AttendanceAccumulateTable
    {
        /// <summary>
        /// Key used by Get; duplicates are allowed, and Get returns the first of them.
        /// </summary>
        public int ID;
        public int accumulateDay;
        public string rewardType;
        public int rewardID;
        
        private static List<AttendanceAccumulateTable> _table = null;     
        public static List<AttendanceAccumulateTable> table {
            get {
                // With no header and no cache the getter returns null, so callers must wait until
                // GameTable has its header.
                if (GameTable.header != null && _table == null) {
                    _table = new List<AttendanceAccumulateTable>();
                    TableInfo info = GameTable.header.tables[3]; 
                    int offset = info.offset;
                    // The reads share offset by ref, so moving the string read would misalign
                    // every field after it.
                    for (int i = 0; i < info.count; ++i)
                    {
                        AttendanceAccumulateTable item = new AttendanceAccumulateTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.accumulateDay = GameTable.GetInt(ref offset);
                        item.rewardType = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(AttendanceAccumulateTable item) {
            AttendanceAccumulateTable.table.Add(item);
        }
        
        /// <summary>
        /// Any rows added through Add are lost, since the rebuild reads only the table data.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static AttendanceAccumulateTable Find(Predicate<AttendanceAccumulateTable> match) {
            return table.Find(match);
        }
        
        public static List<AttendanceAccumulateTable> FindAll(Predicate<AttendanceAccumulateTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// The string field is shared by reference, but strings are immutable, so assigning a field
        /// on the copy does not change the original.
        /// </summary>
        public AttendanceAccumulateTable DeepCopy() {
            return (AttendanceAccumulateTable)this.MemberwiseClone();
        }

        /// <summary>
        /// Reads give null for unknown names, writes to them do nothing, and FieldInfo.SetValue
        /// throws on a value of the wrong type.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(AttendanceAccumulateTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(AttendanceAccumulateTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static AttendanceAccumulateTable Get(int index) {
            return table.Find((AttendanceAccumulateTable e) => e.ID == index);
        }
    }
}
