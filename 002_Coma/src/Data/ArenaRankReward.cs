/*
 * Loads rows of five ints each from slot 2 of the GameTable header into a static list, doing so
 * only on the first read of table after a header is present. Every static lookup and Add go
 * through that cached list, and Clear empties the cache so that the next read parses it again.
 * Rows can be copied or accessed field by field by name.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class ArenaRankReward
    {
        /// <summary>
        /// Get matches on this value and returns the earliest row that has it.
        /// </summary>
        public int ID;
        public int rankType;
        public int rankParamMin;
        public int rankParamMax;
        public int rewardID;
        
        private static List<ArenaRankReward> _table = null;     
        public static List<ArenaRankReward> table {
            get {
                // If GameTable.header is still null and nothing is cached, table is null and every
                // static helper below fails on it, so the header must be loaded first.
                if (GameTable.header != null && _table == null) {
                    _table = new List<ArenaRankReward>();
                    TableInfo info = GameTable.header.tables[2]; 
                    int offset = info.offset;
                    // Reads run through a cursor passed by ref, so the five reads must stay in the
                    // stored column order.
                    for (int i = 0; i < info.count; ++i)
                    {
                        ArenaRankReward item = new ArenaRankReward();
                        item.ID = GameTable.GetInt(ref offset);
                        item.rankType = GameTable.GetInt(ref offset);
                        item.rankParamMin = GameTable.GetInt(ref offset);
                        item.rankParamMax = GameTable.GetInt(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(ArenaRankReward item) {
            ArenaRankReward.table.Add(item);
        }
        
        /// <summary>
        /// Drops the cached list, including any rows added at run time; the next access reparses
        /// from the header.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static ArenaRankReward Find(Predicate<ArenaRankReward> match) {
            return table.Find(match);
        }
        
        public static List<ArenaRankReward> FindAll(Predicate<ArenaRankReward> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// Every field is an int, so the memberwise copy is fully independent of the original.
        /// </summary>
        public ArenaRankReward DeepCopy() {
            return (ArenaRankReward)this.MemberwiseClone();
        }

        /// <summary>
        /// Field names are matched exactly and case-sensitively, and a name with no field gives
        /// null.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(ArenaRankReward);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(ArenaRankReward);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Returns null when no row has that ID.
        /// </summary>
        public static ArenaRankReward Get(int index) {
            return table.Find((ArenaRankReward e) => e.ID == index);
        }
    }
}
