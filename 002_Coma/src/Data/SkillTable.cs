/*
 * Reads the skill rows, an int ID, three strings and two ints each, from header slot 60 of
 * GameTable on first access to table, and caches them in a static list. Lookups and Add use that
 * list, and Clear resets it so the next access parses again.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class SkillTable
    {
        public int ID;
        public string skillIconName;
        public string skillName;
        public string skillDescription;
        public int type;
        public int coolTime;

        private static List<SkillTable> _table = null;
        public static List<SkillTable> table
        {
            get
            {
                // Parses at most once between Clear calls: later accesses return the same list
                // object, including rows appended through Add.
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<SkillTable>();
                    TableInfo info = GameTable.header.tables[60];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        SkillTable item = new SkillTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.skillIconName = GameTable.GetString(ref index);
                        item.skillName = GameTable.GetString(ref index);
                        item.skillDescription = GameTable.GetString(ref index);
                        item.type = GameTable.GetInt(ref index);
                        item.coolTime = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(SkillTable item)
        {
            // Add does not check for duplicate IDs. An added row whose ID already exists is never
            // returned by Get, which stops at the first match.
            table.Add(item);
        }

        public static void Clear()
        {
            if (_table != null)
            {
                _table = null;
            }
        }

        public static SkillTable Find(System.Predicate<SkillTable> match)
        {
            return table.Find(match);
        }

        public static List<SkillTable> FindAll(System.Predicate<SkillTable> match)
        {
            return table.FindAll(match);
        }

        public SkillTable DeepCopy()
        {
            // Produces a separate row object with the same icon, name and description strings and
            // the same ints.
            return (SkillTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(SkillTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(SkillTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static SkillTable Get(int index)
        {
            // Get(id) is a linear search by ID and returns null when no skill has that ID.
            return table.Find(e => e.ID == index);
        }
    }
}
