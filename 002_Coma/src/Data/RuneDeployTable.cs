/*
 * Reads the rune deploy rows from header slot 54 of GameTable the first time table is accessed and
 * caches them in a static list. Each row is an ID, two strings and six item ID ints, read in that
 * column order from a shared cursor. Static lookups and Add go through table, and Clear discards
 * the cache so the next access parses again.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RuneDeployTable
    {
        public int ID;
        public string runeGroupName;
        public string runeGroupDescription;
        public int runeItemIDNormal;
        public int runeItemIDMagic;
        public int runeItemIDRare;
        public int runeItemIDEpic;
        public int runeItemIDUnique;
        public int runeItemIDLegend;

        private static List<RuneDeployTable> _table = null;
        public static List<RuneDeployTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    // _table is assigned before the loop, so if a read throws partway through, the
                    // partly filled list stays cached and later accesses return it without
                    // retrying.
                    _table = new List<RuneDeployTable>();
                    TableInfo info = GameTable.header.tables[54];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        RuneDeployTable item = new RuneDeployTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.runeGroupName = GameTable.GetString(ref index);
                        item.runeGroupDescription = GameTable.GetString(ref index);
                        item.runeItemIDNormal = GameTable.GetInt(ref index);
                        item.runeItemIDMagic = GameTable.GetInt(ref index);
                        item.runeItemIDRare = GameTable.GetInt(ref index);
                        item.runeItemIDEpic = GameTable.GetInt(ref index);
                        item.runeItemIDUnique = GameTable.GetInt(ref index);
                        item.runeItemIDLegend = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RuneDeployTable item)
        {
            table.Add(item);
        }

        public static void Clear()
        {
            if (_table != null)
            {
                _table = null;
            }
        }

        public static RuneDeployTable Find(System.Predicate<RuneDeployTable> match)
        {
            // Returns the cached row itself, not a copy; call DeepCopy on the result before
            // editing it if the table must stay unchanged.
            return table.Find(match);
        }

        public static List<RuneDeployTable> FindAll(System.Predicate<RuneDeployTable> match)
        {
            return table.FindAll(match);
        }

        public RuneDeployTable DeepCopy()
        {
            return (RuneDeployTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RuneDeployTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RuneDeployTable);
                // GetField's default lookup also sees public static fields, but this class has
                // none, so only the nine row fields can be read or set by name.
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RuneDeployTable Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
