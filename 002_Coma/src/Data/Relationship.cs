/*
 * Loads the relationship rows from the shared GameTable buffer on first use and keeps them in one
 * static list. Reading table parses info.count records from header slot 49, each as four ints,
 * three strings and two ints. Every static helper goes through that property, so any of them can
 * trigger the load. Clear drops the list so the next access parses again.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class Relationship
    {
        public int ID;
        public int relationshipMaster01;
        public int relationshipMaster02;
        public int relationshipMaster03;
        public string relationshipDescription01;
        public string relationshipDescription02;
        public string relationshipDescription03;
        public int gradeCondition;
        public int levelCondition;

        /// <summary>
        /// Null until the first load and again after Clear. While GameTable.header is null, table
        /// keeps returning null, so Add, Find, FindAll and Get throw NullReferenceException until
        /// the header exists.
        /// </summary>
        private static List<Relationship> _table = null;
        public static List<Relationship> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<Relationship>();
                    TableInfo info = GameTable.header.tables[49];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        Relationship item = new Relationship();
                        // All nine reads share one cursor passed by reference, so their order must
                        // match the stored column order; swapping two lines shifts every later
                        // value in every row.
                        item.ID = GameTable.GetInt(ref index);
                        item.relationshipMaster01 = GameTable.GetInt(ref index);
                        item.relationshipMaster02 = GameTable.GetInt(ref index);
                        item.relationshipMaster03 = GameTable.GetInt(ref index);
                        item.relationshipDescription01 = GameTable.GetString(ref index);
                        item.relationshipDescription02 = GameTable.GetString(ref index);
                        item.relationshipDescription03 = GameTable.GetString(ref index);
                        item.gradeCondition = GameTable.GetInt(ref index);
                        item.levelCondition = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(Relationship item)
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

        public static Relationship Find(System.Predicate<Relationship> match)
        {
            return table.Find(match);
        }

        public static List<Relationship> FindAll(System.Predicate<Relationship> match)
        {
            return table.FindAll(match);
        }

        public Relationship DeepCopy()
        {
            return (Relationship)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(Relationship);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(Relationship);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static Relationship Get(int index)
        {
            // Matches on the ID field, not on list position: with IDs 5, 9, 9 loaded, Get(9)
            // returns the first row with ID 9 and Get(1) returns null.
            return table.Find(e => e.ID == index);
        }
    }
}
