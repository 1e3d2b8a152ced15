/*
 * Caches the reward rows, each an ID followed by five type and amount int pairs, read from header
 * slot 51 of GameTable on first access to table. The static helpers all route through table, so
 * each sees the same list and any of them can trigger the parse. Clear resets the list so the next
 * access reads the buffer again.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RewardTable
    {
        public int ID;
        public int reward01Type;
        public int reward01Num;
        public int reward02Type;
        public int reward02Num;
        public int reward03Type;
        public int reward03Num;
        public int reward04Type;
        public int reward04Num;
        public int reward05Type;
        public int reward05Num;

        private static List<RewardTable> _table = null;
        public static List<RewardTable> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RewardTable>();
                    TableInfo info = GameTable.header.tables[51];
                    // The cursor starts at this table's offset and is shared by all eleven reads
                    // per row, so the loop reads no row length and the reads must stay in stored
                    // column order.
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        RewardTable item = new RewardTable();
                        item.ID = GameTable.GetInt(ref index);
                        item.reward01Type = GameTable.GetInt(ref index);
                        item.reward01Num = GameTable.GetInt(ref index);
                        item.reward02Type = GameTable.GetInt(ref index);
                        item.reward02Num = GameTable.GetInt(ref index);
                        item.reward03Type = GameTable.GetInt(ref index);
                        item.reward03Num = GameTable.GetInt(ref index);
                        item.reward04Type = GameTable.GetInt(ref index);
                        item.reward04Num = GameTable.GetInt(ref index);
                        item.reward05Type = GameTable.GetInt(ref index);
                        item.reward05Num = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RewardTable item)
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

        public static RewardTable Find(System.Predicate<RewardTable> match)
        {
            // List.Find returns the first match in load order, or null when none matches. The row
            // returned is the cached object, so changing it changes the table.
            return table.Find(match);
        }

        public static List<RewardTable> FindAll(System.Predicate<RewardTable> match)
        {
            // Returns a new list holding the same row objects; it is empty, not null, when nothing
            // matches.
            return table.FindAll(match);
        }

        public RewardTable DeepCopy()
        {
            return (RewardTable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RewardTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RewardTable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RewardTable Get(int index)
        {
            // Matches on ID with a linear scan, so a missing ID gives null and the cost grows with
            // the row count.
            return table.Find(e => e.ID == index);
        }
    }
}
