/*
 * Loads the shortcut rows from header slot 59 of GameTable into a cached static list on first use
 * of table. Each row is an ID, a search type and param, then five pairs of shortcut and param
 * ints. All static members share the list, and Clear forces a reparse at the next access.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class Shortcut
    {
        public int ID;
        public int searchType;
        public int searchParam;
        public int shortcut1;
        public int shortcutParam1;
        public int shortcut2;
        public int shortcutParam2;
        public int shortcut3;
        public int shortcutParam3;
        public int shortcut4;
        public int shortcutParam4;
        public int shortcut5;
        public int shortcutParam5;

        private static List<Shortcut> _table = null;
        public static List<Shortcut> table
        {
            get
            {
                // If the header arrives later, the first access after that still loads, because
                // _table stays null until a load actually happens.
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<Shortcut>();
                    TableInfo info = GameTable.header.tables[59];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        Shortcut item = new Shortcut();
                        item.ID = GameTable.GetInt(ref index);
                        item.searchType = GameTable.GetInt(ref index);
                        item.searchParam = GameTable.GetInt(ref index);
                        // Pairs are read as the shortcut and then its param, from 1 through 5; the
                        // stored columns must follow the same interleaved order for values to land
                        // in the right field.
                        item.shortcut1 = GameTable.GetInt(ref index);
                        item.shortcutParam1 = GameTable.GetInt(ref index);
                        item.shortcut2 = GameTable.GetInt(ref index);
                        item.shortcutParam2 = GameTable.GetInt(ref index);
                        item.shortcut3 = GameTable.GetInt(ref index);
                        item.shortcutParam3 = GameTable.GetInt(ref index);
                        item.shortcut4 = GameTable.GetInt(ref index);
                        item.shortcutParam4 = GameTable.GetInt(ref index);
                        item.shortcut5 = GameTable.GetInt(ref index);
                        item.shortcutParam5 = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(Shortcut item)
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

        public static Shortcut Find(System.Predicate<Shortcut> match)
        {
            // To look up by search keys, use Find(e => e.searchType == t && e.searchParam == p);
            // it returns the first match in load order, or null.
            return table.Find(match);
        }

        public static List<Shortcut> FindAll(System.Predicate<Shortcut> match)
        {
            return table.FindAll(match);
        }

        public Shortcut DeepCopy()
        {
            return (Shortcut)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(Shortcut);
                // A name like "shortcut3" resolves to its field. "shortcut6" does not exist, so
                // the getter returns null and the setter leaves the row unchanged.
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(Shortcut);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static Shortcut Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
