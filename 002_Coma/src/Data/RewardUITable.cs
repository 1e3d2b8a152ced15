/*
 * Parses the reward display rows, each an int ID, three strings and an int, from header slot 52 of
 * GameTable into a static list the first time table is read. Lookups and Add work on that cached
 * list, the indexer reads or writes single rows by field name, and Clear forces a fresh parse on
 * the next access.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RewardUITable
    {
        public int ID;
        public string rewardIcon;
        public string rewardName;
        public string rewardDescription;
        public int param01;

        private static List<RewardUITable> _table = null;
        public static List<RewardUITable> table
        {
            get
            {
                // While the header is null this block is skipped and null is returned, so every
                // helper below fails with NullReferenceException until the header is loaded.
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RewardUITable>();
                    TableInfo info = GameTable.header.tables[52];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        RewardUITable item = new RewardUITable();
                        item.ID = GameTable.GetInt(ref index);
                        item.rewardIcon = GameTable.GetString(ref index);
                        item.rewardName = GameTable.GetString(ref index);
                        item.rewardDescription = GameTable.GetString(ref index);
                        item.param01 = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RewardUITable item)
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

        public static RewardUITable Find(System.Predicate<RewardUITable> match)
        {
            return table.Find(match);
        }

        public static List<RewardUITable> FindAll(System.Predicate<RewardUITable> match)
        {
            return table.FindAll(match);
        }

        public RewardUITable DeepCopy()
        {
            // The clone copies the three string references and two ints; strings are immutable, so
            // editing the clone's fields leaves the cached row unchanged.
            return (RewardUITable)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RewardUITable);
                // Field names match exactly and case-sensitively: this["rewardName"] returns that
                // string, while this["RewardName"] returns null and a set with it is ignored.
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RewardUITable);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RewardUITable Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
