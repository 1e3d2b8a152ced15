/*
 * Loads the slang filter rows, an ID and one string each, from header slot 61 of GameTable into a
 * static list the first time table is read. All lookups are served from that list until Clear
 * drops it.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class SlangFilterTable
    {
        public int ID;
        public string slangFilter;

        private static List<SlangFilterTable> _table = null;
        public static List<SlangFilterTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<SlangFilterTable>();
                    TableInfo info = GameTable.header.tables[61];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        SlangFilterTable item = new SlangFilterTable();
                        item.ID = GameTable.GetInt(ref index);
                        // The string is read right after the ID on the same cursor, so these two
                        // reads must keep this order to match each stored row.
                        item.slangFilter = GameTable.GetString(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(SlangFilterTable item)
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

        public static SlangFilterTable Find(System.Predicate<SlangFilterTable> match)
        {
            return table.Find(match);
        }

        public static List<SlangFilterTable> FindAll(System.Predicate<SlangFilterTable> match)
        {
            // To collect every filter string, FindAll(e => true) returns a new list of all rows; a
            // predicate that matches nothing returns an empty list.
            return table.FindAll(match);
        }

        public SlangFilterTable DeepCopy()
        {
            return (SlangFilterTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                // Only "ID" and "slangFilter" resolve; any other name gives null on get and no
                // change on set.
                System.Type myType = typeof(SlangFilterTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(SlangFilterTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static SlangFilterTable Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
