/*
 * Loads the rune slot rows, an ID and a level int each, from header slot 56 of GameTable into a
 * static list on first use of table, and serves lookups from it until Clear drops the list.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RuneSlotTable
    {
        public int ID;
        public int level;

        private static List<RuneSlotTable> _table = null;
        public static List<RuneSlotTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RuneSlotTable>();
                    TableInfo info = GameTable.header.tables[56];
                    int index = info.offset;
                    // Each pass reads the ID and then the level through the one shared cursor; the
                    // two reads must stay in this order to match the stored columns.
                    for (int i = 0; i < info.count; i++)
                    {
                        RuneSlotTable item = new RuneSlotTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.level = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RuneSlotTable item)
        {
            // The table property loads the rows before the append, so an added row goes after the
            // parsed ones. Calling Add while the header is null throws, since table is null.
            table.Add(item);
        }

        public static void Clear()
        {
            if (_table != null)
            {
                _table = null;
            }
        }

        public static RuneSlotTable Find(System.Predicate<RuneSlotTable> match)
        {
            return table.Find(match);
        }

        public static List<RuneSlotTable> FindAll(System.Predicate<RuneSlotTable> match)
        {
            return table.FindAll(match);
        }

        public RuneSlotTable DeepCopy()
        {
            return (RuneSlotTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                // Field values come back boxed, so this["level"] must be cast to int; setting it
                // with a string makes SetValue throw.
                System.Type myType = typeof(RuneSlotTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RuneSlotTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RuneSlotTable Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
