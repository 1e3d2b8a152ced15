/*
 * Caches the rune disassemble rows, five ints each, parsed from header slot 55 of GameTable when
 * table is first read. Every static helper uses table and so shares one list, and Clear resets it
 * to force a reparse on the next access.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RuneDisassembleTable
    {
        public int ID;
        public int runeGrade;
        public int minRunePowder;
        public int maxRunePowder;
        public int needMoney;

        private static List<RuneDisassembleTable> _table = null;
        public static List<RuneDisassembleTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RuneDisassembleTable>();
                    TableInfo info = GameTable.header.tables[55];
                    int index = info.offset;
                    // Rows are read back to back from one cursor with no separator handling, so
                    // the column order here must match the order in the buffer.
                    for (int i = 0; i < info.count; i++)
                    {
                        RuneDisassembleTable item = new RuneDisassembleTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.runeGrade = GameTable.GetInt(ref index);
                        item.minRunePowder = GameTable.GetInt(ref index);
                        item.maxRunePowder = GameTable.GetInt(ref index);
                        item.needMoney = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RuneDisassembleTable item)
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

        public static RuneDisassembleTable Find(System.Predicate<RuneDisassembleTable> match)
        {
            return table.Find(match);
        }

        public static List<RuneDisassembleTable> FindAll(System.Predicate<RuneDisassembleTable> match)
        {
            // To list every row of one grade, FindAll(e => e.runeGrade == g) works, since Get
            // matches on ID only. The result is a new list, empty when no row has that grade.
            return table.FindAll(match);
        }

        public RuneDisassembleTable DeepCopy()
        {
            // The clone has its own copies of all five ints, so changing minRunePowder or
            // needMoney on it does not touch the cached row.
            return (RuneDisassembleTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RuneDisassembleTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RuneDisassembleTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RuneDisassembleTable Get(int index)
        {
            // Returns null, not an exception, when no row has the given ID.
            return table.Find(e => e.ID == index);
        }
    }
}
