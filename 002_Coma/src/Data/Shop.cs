/*
 * Parses the shop rows from header slot 58 of GameTable the first time table is read and keeps
 * them in a static list. Each row is three ints, four strings, five groups of type, number and
 * amount ints, and seven trailing ints, 29 reads in all from a shared cursor. Static lookups and
 * Add all go through table, and Clear discards the list. Single rows can be copied or read by
 * field name.
 */
namespace Coma.Data
{
    using System.Collections.Generic;

    public sealed class Shop
    {
        public int ID;
        public int shopID;
        public int shopOrder;
        public string name;
        public string description;
        public string bonusDescription;
        public string icon;
        public int paramType01;
        public int paramNum01;
        public int paramAmount01;
        public int paramType02;
        public int paramNum02;
        public int paramAmount02;
        public int paramType03;
        public int paramNum03;
        public int paramAmount03;
        public int paramType04;
        public int paramNum04;
        public int paramAmount04;
        public int paramType05;
        public int paramNum05;
        public int paramAmount05;
        public int priceID;
        public int purchaseCnt;
        public int accountCnt;
        public int subParamType;
        public int subParamNum;
        public int productType;
        public int vipExp;

        private static List<Shop> _table = null;
        public static List<Shop> table
        {
            get
            {
                if (GameTable.header != null && _table == null)
                {
                    _table = new List<Shop>();
                    // Uses this type's own entry in the header's table list: offset is where the
                    // first row begins and count is how many rows follow.
                    TableInfo info = GameTable.header.tables[58];
                    int index = info.offset;
                    for (int i = 0; i < info.count; i++)
                    {
                        Shop item = new Shop();
                        item.ID = GameTable.GetInt(ref index);
                        item.shopID = GameTable.GetInt(ref index);
                        item.shopOrder = GameTable.GetInt(ref index);
                        item.name = GameTable.GetString(ref index);
                        item.description = GameTable.GetString(ref index);
                        item.bonusDescription = GameTable.GetString(ref index);
                        item.icon = GameTable.GetString(ref index);
                        // The five parameter groups are read as type, number, amount for 01, then
                        // 02, and so on. Adding a column means inserting its read at the matching
                        // position, or every later field is misaligned.
                        item.paramType01 = GameTable.GetInt(ref index);
                        item.paramNum01 = GameTable.GetInt(ref index);
                        item.paramAmount01 = GameTable.GetInt(ref index);
                        item.paramType02 = GameTable.GetInt(ref index);
                        item.paramNum02 = GameTable.GetInt(ref index);
                        item.paramAmount02 = GameTable.GetInt(ref index);
                        item.paramType03 = GameTable.GetInt(ref index);
                        item.paramNum03 = GameTable.GetInt(ref index);
                        item.paramAmount03 = GameTable.GetInt(ref index);
                        item.paramType04 = GameTable.GetInt(ref index);
                        item.paramNum04 = GameTable.GetInt(ref index);
                        item.paramAmount04 = GameTable.GetInt(ref index);
                        item.paramType05 = GameTable.GetInt(ref index);
                        item.paramNum05 = GameTable.GetInt(ref index);
                        item.paramAmount05 = GameTable.GetInt(ref index);
                        item.priceID = GameTable.GetInt(ref index);
                        item.purchaseCnt = GameTable.GetInt(ref index);
                        item.accountCnt = GameTable.GetInt(ref index);
                        item.subParamType = GameTable.GetInt(ref index);
                        item.subParamNum = GameTable.GetInt(ref index);
                        item.productType = GameTable.GetInt(ref index);
                        item.vipExp = GameTable.GetInt(ref index);

                        _table.Add(item);
                    }
                }
                return _table;
            }
        }

        public static void Add(Shop item)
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

        public static Shop Find(System.Predicate<Shop> match)
        {
            // Shop has both ID and shopID, and Get matches ID only. Rows are found by shopID with
            // a predicate; for example, Find(e => e.shopID == 3) gives the first such row in load
            // order.
            return table.Find(match);
        }

        public static List<Shop> FindAll(System.Predicate<Shop> match)
        {
            // For a full shop listing, FindAll(e => e.shopID == s) returns that shop's rows in
            // load order. shopOrder is not applied, so callers must sort if they need that order.
            return table.FindAll(match);
        }

        public Shop DeepCopy()
        {
            // Copies the 25 ints and the four string references; strings are immutable, so editing
            // the copy never changes the cached row.
            return (Shop)this.MemberwiseClone();
        }

        public object this[string name]
        {
            get
            {
                System.Type myType = typeof(Shop);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    return info.GetValue(this);
                }
                return null;
            }
            set
            {
                System.Type myType = typeof(Shop);
                System.Reflection.FieldInfo info = myType.GetField(name);
                if (info != null)
                {
                    info.SetValue(this, value);
                }
            }
        }

        public static Shop Get(int index)
        {
            return table.Find(e => e.ID == index);
        }
    }
}
