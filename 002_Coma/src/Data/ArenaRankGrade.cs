/*
 * Builds a lazily cached list of rows from slot 1 of the GameTable header, reading three ints and
 * two floats per row from a shared cursor. The static Add, Find, FindAll and Get members all use
 * the cached list. Clear drops the cache so that the next access parses the data again. A
 * reflection indexer reads and writes fields by name, and DeepCopy returns a field-by-field copy.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class ArenaRankGrade
    {
        /// <summary>
        /// Lookup key for Get; IDs are not checked for uniqueness, so a repeated ID resolves to its
        /// first row.
        /// </summary>
        public int ID;
        public int grade;
        public int rankStandard;
        public float highRankPerMin;
        public float highRankPerMax;
        
        private static List<ArenaRankGrade> _table = null;     
        public static List<ArenaRankGrade> table {
            get {
                // Rows are parsed once per cache; if the header is still null the getter returns
                // null rather than an empty list.
                if (GameTable.header != null && _table == null) {
                    _table = new List<ArenaRankGrade>();
                    TableInfo info = GameTable.header.tables[1]; 
                    int offset = info.offset;
                    // The loop runs info.count times, so a count of 0 gives an empty but non-null
                    // list.
                    for (int i = 0; i < info.count; ++i)
                    {
                        ArenaRankGrade item = new ArenaRankGrade();
                        item.ID = GameTable.GetInt(ref offset);
                        item.grade = GameTable.GetInt(ref offset);
                        item.rankStandard = GameTable.GetInt(ref offset);
                        item.highRankPerMin = GameTable.GetFloat(ref offset);
                        item.highRankPerMax = GameTable.GetFloat(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(ArenaRankGrade item) {
            ArenaRankGrade.table.Add(item);
        }
        
        /// <summary>
        /// Rows added with Add disappear here too, because a rebuild reads only the header data.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static ArenaRankGrade Find(Predicate<ArenaRankGrade> match) {
            return table.Find(match);
        }
        
        /// <summary>
        /// Returns a new list that is empty when nothing matches; Find returns null in that case.
        /// </summary>
        public static List<ArenaRankGrade> FindAll(Predicate<ArenaRankGrade> match) {
            return table.FindAll(match);
        }

        public ArenaRankGrade DeepCopy() {
            return (ArenaRankGrade)this.MemberwiseClone();
        }

        /// <summary>
        /// Unknown field names read as null and silently ignore writes.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(ArenaRankGrade);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(ArenaRankGrade);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static ArenaRankGrade Get(int index) {
            return table.Find((ArenaRankGrade e) => e.ID == index);
        }
    }
}
