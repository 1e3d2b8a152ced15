/*
 * Lazily parses rows from slot 8 of the GameTable header into a cached static list, reading an ID,
 * three strings, an int, a string, an int, a float and an int per row from a shared cursor. Add,
 * Find, FindAll and Get all use that list. Clear resets it so the next read reparses. Instances
 * expose their fields by name through reflection and can be copied memberwise.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class BuffTable
    {
        /// <summary>
        /// Get matches on this key and returns the first row that has it.
        /// </summary>
        public int ID;
        public string buffIcon;
        public string buffName;
        public string buffDescription;
        public int buffType;
        /// <summary>
        /// Stored as a string, unlike the numeric fields around it, and read with GetString in that
        /// position.
        /// </summary>
        public string buffAbility;
        public int buffAbilityNumType;
        public float buffAbilityValue;
        public int applyTime;
        
        private static List<BuffTable> _table = null;     
        public static List<BuffTable> table {
            get {
                // With no header loaded and no cache, the getter returns null instead of parsing.
                if (GameTable.header != null && _table == null) {
                    _table = new List<BuffTable>();
                    TableInfo info = GameTable.header.tables[8]; 
                    int offset = info.offset;
                    // The nine reads share a by-ref cursor, so GetString and GetInt calls must
                    // stay in the stored column order.
                    for (int i = 0; i < info.count; ++i)
                    {
                        BuffTable item = new BuffTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.buffIcon = GameTable.GetString(ref offset);
                        item.buffName = GameTable.GetString(ref offset);
                        item.buffDescription = GameTable.GetString(ref offset);
                        item.buffType = GameTable.GetInt(ref offset);
                        item.buffAbility = GameTable.GetString(ref offset);
                        item.buffAbilityNumType = GameTable.GetInt(ref offset);
                        item.buffAbilityValue = GameTable.GetFloat(ref offset);
                        item.applyTime = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(BuffTable item) {
            BuffTable.table.Add(item);
        }
        
        /// <summary>
        /// Rows added through Add are discarded, because the next read rebuilds from the header
        /// data only.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static BuffTable Find(Predicate<BuffTable> match) {
            return table.Find(match);
        }
        
        public static List<BuffTable> FindAll(Predicate<BuffTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// The copy shares its string references, which are immutable, while its numeric fields are
        /// independent.
        /// </summary>
        public BuffTable DeepCopy() {
            return (BuffTable)this.MemberwiseClone();
        }

        /// <summary>
        /// Field names must match exactly; an unknown name reads as null, its writes are ignored,
        /// and a wrongly typed value makes SetValue throw.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(BuffTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(BuffTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Returns null when no row has the ID.
        /// </summary>
        public static BuffTable Get(int index) {
            return table.Find((BuffTable e) => e.ID == index);
        }
    }
}
