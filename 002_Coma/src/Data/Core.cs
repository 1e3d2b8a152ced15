/*
 * Lazily parses rows from slot 11 of the GameTable header into a cached static list once a header
 * is present, reading a mix of ints, strings and floats for each row from one moving cursor. The
 * static Add, Find, FindAll and Get members all go through that list, and Clear drops it so the
 * next access parses again. Rows can be copied memberwise or read and written field by field
 * through a reflection indexer keyed by field name.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class Core
    {
        /// <summary>
        /// Key matched by Get; uniqueness is not enforced, so the first row with a repeated ID is
        /// the one returned.
        /// </summary>
        public int ID;
        public string name;
        public int type;
        public string icon;
        public string actionIcon;
        public string description;
        public string conditions;
        public int groupID;
        public string actorprefab;
        public int itemAbilityID;
        public float abilityPenalty;
        /// <summary>
        /// The four activeParam values are read as floats, while activeParam1Type is read as an
        /// int.
        /// </summary>
        public int activeParam1Type;
        public float activeParam1;
        public float activeParam2;
        public float activeParam3;
        public float activeParam4;
        public int startGrade;
        public int endGrade;
        /// <summary>
        /// The three use slots store a type and a number as separate int pairs, read as type then
        /// number.
        /// </summary>
        public int use1Type;
        public int use1Num;
        public int use2Type;
        public int use2Num;
        public int use3Type;
        public int use3Num;
        public int combatPower;
        
        private static List<Core> _table = null;     
        public static List<Core> table {
            get {
                // Rows are parsed once per cache; with a null header and no cache, table is null,
                // so the header must be loaded before any static helper runs.
                if (GameTable.header != null && _table == null) {
                    _table = new List<Core>();
                    TableInfo info = GameTable.header.tables[11]; 
                    int offset = info.offset;
                    // Every read advances the same by-ref offset, so the order of the 25 reads
                    // below must match the stored layout exactly; a string read in place of an
                    // int, for example, would misalign every later column down to combatPower.
                    for (int i = 0; i < info.count; ++i)
                    {
                        Core item = new Core();
                        item.ID = GameTable.GetInt(ref offset);
                        item.name = GameTable.GetString(ref offset);
                        item.type = GameTable.GetInt(ref offset);
                        item.icon = GameTable.GetString(ref offset);
                        item.actionIcon = GameTable.GetString(ref offset);
                        item.description = GameTable.GetString(ref offset);
                        item.conditions = GameTable.GetString(ref offset);
                        item.groupID = GameTable.GetInt(ref offset);
                        item.actorprefab = GameTable.GetString(ref offset);
                        item.itemAbilityID = GameTable.GetInt(ref offset);
                        item.abilityPenalty = GameTable.GetFloat(ref offset);
                        item.activeParam1Type = GameTable.GetInt(ref offset);
                        item.activeParam1 = GameTable.GetFloat(ref offset);
                        item.activeParam2 = GameTable.GetFloat(ref offset);
                        item.activeParam3 = GameTable.GetFloat(ref offset);
                        item.activeParam4 = GameTable.GetFloat(ref offset);
                        item.startGrade = GameTable.GetInt(ref offset);
                        item.endGrade = GameTable.GetInt(ref offset);
                        item.use1Type = GameTable.GetInt(ref offset);
                        item.use1Num = GameTable.GetInt(ref offset);
                        item.use2Type = GameTable.GetInt(ref offset);
                        item.use2Num = GameTable.GetInt(ref offset);
                        item.use3Type = GameTable.GetInt(ref offset);
                        item.use3Num = GameTable.GetInt(ref offset);
                        item.combatPower = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(Core item) {
            Core.table.Add(item);
        }
        
        /// <summary>
        /// The rebuild after this reads only table data, so rows added with Add are lost.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        /// <summary>
        /// Returns the first row that satisfies the predicate, or null when none does; FindAll
        /// returns a new list, empty when nothing matches.
        /// </summary>
        public static Core Find(Predicate<Core> match) {
            return table.Find(match);
        }
        
        public static List<Core> FindAll(Predicate<Core> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// Strings are copied by reference, but since they are immutable only the numeric fields
        /// need a separate copy, and those are copied outright.
        /// </summary>
        public Core DeepCopy() {
            return (Core)this.MemberwiseClone();
        }

        /// <summary>
        /// Because Core has fields called name and type, this["name"] and this["type"] read those
        /// fields; an unknown name gives null, writes to it are ignored, and a wrongly typed value
        /// makes SetValue throw.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(Core);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(Core);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Returns null when no row carries the given ID.
        /// </summary>
        public static Core Get(int index) {
            return table.Find((Core e) => e.ID == index);
        }
    }
}
