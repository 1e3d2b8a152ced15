/*
 * Caches the rune upgrade rows parsed from header slot 57 of GameTable on first access to table.
 * Each row is an int ID and grade, a float, then two ints. Static lookups and Add share that one
 * list, and Clear makes the next access parse the buffer again.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RuneUpgradeTable
    {
        public int ID;
        public int runeGrade;
        public float successProbability;
        public int needRunePowder;
        public int needMoney;

        private static List<RuneUpgradeTable> _table = null;
        public static List<RuneUpgradeTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RuneUpgradeTable>();
                    TableInfo info = GameTable.header.tables[57];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        RuneUpgradeTable item = new RuneUpgradeTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.runeGrade = GameTable.GetInt(ref index);
                        // This column uses GetFloat while the rest use GetInt; each reader must
                        // match its column's stored type, or this value and the ones after it come
                        // out wrong.
                        item.successProbability = GameTable.GetFloat(ref index);
                        item.needRunePowder = GameTable.GetInt(ref index);
                        item.needMoney = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RuneUpgradeTable item)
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

        public static RuneUpgradeTable Find(System.Predicate<RuneUpgradeTable> match)
        {
            // Gives the first row in load order for which match returns true; for example, Find(e
            // => e.runeGrade == 2) returns the earliest grade 2 row, or null if there is none.
            return table.Find(match);
        }

        public static List<RuneUpgradeTable> FindAll(System.Predicate<RuneUpgradeTable> match)
        {
            return table.FindAll(match);
        }

        public RuneUpgradeTable DeepCopy()
        {
            // All five fields are value types, so the clone is fully independent of the cached
            // row.
            return (RuneUpgradeTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RuneUpgradeTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RuneUpgradeTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RuneUpgradeTable Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
