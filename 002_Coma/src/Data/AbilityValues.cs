/*
 * Turns rows of a binary game data table into objects on first use of the static table list,
 * reading them from GameTable at the position recorded in slot 0 of the header. The list is
 * cached, and Add, Find, FindAll and Get all work on that one shared list until Clear drops it and
 * the next read parses it again. Each row can also be read or written field by field through a
 * name-keyed indexer, or copied with DeepCopy.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class AbilityValues
    {
        /// <summary>
        /// Key that Get compares against; nothing here keeps IDs unique, so if two rows both have
        /// ID 5, Get(5) returns the one earlier in the list.
        /// </summary>
        public int ID;
        public int groupID;
        public int level;
        public int hP;
        public int physicalDamage;
        public int magicalDamage;
        public int physicalArmor;
        public int magicalArmor;
        public int hPRegeneration;
        public float criticalAttackPer;
        public float attackPenetrationPer;
        public float criticalDamagePer;
        public float damageReductionPer;
        public float criticalImmunePer;
        public float attackDamagePer;
        public int trueDamage;
        
        /// <summary>
        /// Cache behind table: null means not parsed yet, or dropped by Clear.
        /// </summary>
        private static List<AbilityValues> _table = null;     
        public static List<AbilityValues> table {
            get {
                // Parsing happens only when a header is loaded and nothing is cached; with no
                // header and no cache the getter returns null, so every static helper here needs
                // the header set before first use.
                if (GameTable.header != null && _table == null) {
                    _table = new List<AbilityValues>();
                    TableInfo info = GameTable.header.tables[0]; 
                    int offset = info.offset;
                    // One pass reads one row from a cursor shared by ref, so the reads must follow
                    // the stored column order: nine ints, six floats, then one int; a read out of
                    // order would shift every later field.
                    for (int i = 0; i < info.count; ++i)
                    {
                        AbilityValues item = new AbilityValues();
                        item.ID = GameTable.GetInt(ref offset);
                        item.groupID = GameTable.GetInt(ref offset);
                        item.level = GameTable.GetInt(ref offset);
                        item.hP = GameTable.GetInt(ref offset);
                        item.physicalDamage = GameTable.GetInt(ref offset);
                        item.magicalDamage = GameTable.GetInt(ref offset);
                        item.physicalArmor = GameTable.GetInt(ref offset);
                        item.magicalArmor = GameTable.GetInt(ref offset);
                        item.hPRegeneration = GameTable.GetInt(ref offset);
                        item.criticalAttackPer = GameTable.GetFloat(ref offset);
                        item.attackPenetrationPer = GameTable.GetFloat(ref offset);
                        item.criticalDamagePer = GameTable.GetFloat(ref offset);
                        item.damageReductionPer = GameTable.GetFloat(ref offset);
                        item.criticalImmunePer = GameTable.GetFloat(ref offset);
                        item.attackDamagePer = GameTable.GetFloat(ref offset);
                        item.trueDamage = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(AbilityValues item) {
            AbilityValues.table.Add(item);
        }
        
        /// <summary>
        /// Items added through Add are lost as well, since the next read of table rebuilds the list
        /// from the header alone.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static AbilityValues Find(Predicate<AbilityValues> match) {
            return table.Find(match);
        }
        
        public static List<AbilityValues> FindAll(Predicate<AbilityValues> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// MemberwiseClone copies each field, and every field here is an int or float, so changing
        /// the copy leaves the original row untouched.
        /// </summary>
        public AbilityValues DeepCopy() {
            return (AbilityValues)this.MemberwiseClone();
        }

        /// <summary>
        /// Resolves a public field by exact, case-sensitive name at run time; unknown names read as
        /// null and writes to them are dropped, while a value of the wrong type makes
        /// FieldInfo.SetValue throw.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(AbilityValues);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(AbilityValues);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Linear search through the cached list that returns the first row whose ID equals index,
        /// or null when none does.
        /// </summary>
        public static AbilityValues Get(int index) {
            return table.Find((AbilityValues e) => e.ID == index);
        }
    }
}
