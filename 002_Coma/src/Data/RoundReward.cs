/*
 * Loads round reward rows, four ints each, from header slot 53 of GameTable into a cached static
 * list on first use of table. All static members share that list, so Add, Find, FindAll and Get
 * see the same rows, and Clear makes the next access reparse the buffer.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RoundReward
    {
        public int ID;
        public int roundRewardID;
        public int round;
        public int rewardID;

        private static List<RoundReward> _table = null;
        public static List<RoundReward> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RoundReward>();
                    TableInfo info = GameTable.header.tables[53];
                    int index = info.offset;
                    // Runs info.count times. A count of zero leaves an empty but non-null list, so
                    // later accesses do not retry the load.
                    for (int i = 0; i < info.count; i++)
                    {
                        RoundReward item = new RoundReward();
                        item.ID = GameTable.GetInt(ref index);
                        item.roundRewardID = GameTable.GetInt(ref index);
                        item.round = GameTable.GetInt(ref index);
                        item.rewardID = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RoundReward item)
        {
            table.Add(item);
        }

        public static void Clear()
        {
            if (_table != null)
            {
                // Only the reference is dropped. Lists already handed to callers keep their rows,
                // but new accesses get a freshly parsed list.
                _table = null;
            }
        }

        public static RoundReward Find(System.Predicate<RoundReward> match)
        {
            return table.Find(match);
        }

        public static List<RoundReward> FindAll(System.Predicate<RoundReward> match)
        {
            return table.FindAll(match);
        }

        public RoundReward DeepCopy()
        {
            return (RoundReward)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(RoundReward);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RoundReward);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RoundReward Get(int index)
        {
            // Compares the argument with ID, not with roundRewardID or round; finding rows by
            // those fields needs Find or FindAll with a predicate.
            return table.Find(e => e.ID == index);
        }
    }
}
