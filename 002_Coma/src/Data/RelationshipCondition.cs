/*
 * Parses the relationship condition rows, ten ints each, from header slot 50 of GameTable the
 * first time table is read, then serves lookups from that cached list. Add, Find, FindAll and Get
 * all reach the rows through table, so whichever runs first pays for the parse. Clear only forgets
 * the list, and the buffer is parsed again on the next access.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class RelationshipCondition
    {
        public int ID;
        public int condition01;
        public int condition02;
        public int condition03;
        public int itemAbilityID01;
        public int itemAbilityID02;
        public int itemAbilityID03;
        public int combatPower01;
        public int combatPower02;
        public int combatPower03;

        private static List<RelationshipCondition> _table = null;
        public static List<RelationshipCondition> table
        {
            get
            {
                // Both checks are needed. The header must be loaded to know where the rows start,
                // and a non-null _table means the rows are already parsed, so a second access
                // returns the same list without rereading.
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<RelationshipCondition>();
                    TableInfo info = GameTable.header.tables[50];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        RelationshipCondition item = new RelationshipCondition();
                        item.ID = GameTable.GetInt(ref index);
                        item.condition01 = GameTable.GetInt(ref index);
                        item.condition02 = GameTable.GetInt(ref index);
                        item.condition03 = GameTable.GetInt(ref index);
                        item.itemAbilityID01 = GameTable.GetInt(ref index);
                        item.itemAbilityID02 = GameTable.GetInt(ref index);
                        item.itemAbilityID03 = GameTable.GetInt(ref index);
                        item.combatPower01 = GameTable.GetInt(ref index);
                        item.combatPower02 = GameTable.GetInt(ref index);
                        item.combatPower03 = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(RelationshipCondition item)
        {
            // Appends to the cached list, loading it first if needed. A later Clear drops added
            // rows, because reloading copies only what is in the header.
            table.Add(item);
        }

        public static void Clear()
        {
            if (_table != null)
            {
                _table = null;
            }
        }

        public static RelationshipCondition Find(System.Predicate<RelationshipCondition> match)
        {
            return table.Find(match);
        }

        public static List<RelationshipCondition> FindAll(System.Predicate<RelationshipCondition> match)
        {
            return table.FindAll(match);
        }

        public RelationshipCondition DeepCopy()
        {
            // MemberwiseClone copies each field value; every field here is an int, so the clone
            // can be changed without affecting the cached row.
            return (RelationshipCondition)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                // Looks up a public field by its exact name. An unknown name makes the getter
                // return null and the setter do nothing, while a value of the wrong type makes
                // SetValue throw.
                System.Type myType = typeof(RelationshipCondition);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(RelationshipCondition);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static RelationshipCondition Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
