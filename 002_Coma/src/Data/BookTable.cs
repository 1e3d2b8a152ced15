/*
 * Turns rows from slot 7 of the GameTable header into objects and caches them in a static list on
 * the first read of table once a header exists. Each row has an ID, two strings, twelve chapter
 * IDs, two ints, a string and three pairs of star and reward ints, read in that order from one
 * shared cursor. All static helpers use the cached list, and Clear makes the next read parse
 * again. Rows can be copied or read and written field by field by name.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class BookTable
    {
        /// <summary>
        /// Lookup key for Get, which returns the first matching row when IDs repeat.
        /// </summary>
        public int ID;
        public string bookTitle;
        public string bookAtlas;
        /// <summary>
        /// The twelve chapter IDs are separate fields rather than an array, so code that walks
        /// them, for example through the indexer with names built as chapter1ID to chapter12ID, has
        /// to stay within 1 to 12.
        /// </summary>
        public int chapter1ID;
        public int chapter2ID;
        public int chapter3ID;
        public int chapter4ID;
        public int chapter5ID;
        public int chapter6ID;
        public int chapter7ID;
        public int chapter8ID;
        public int chapter9ID;
        public int chapter10ID;
        public int chapter11ID;
        public int chapter12ID;
        public int minLevel;
        public int clearStageID;
        public string clearDescription;
        public int complete1Stars;
        /// <summary>
        /// Each star count is stored next to its reward ID, so both values of a pair are read in
        /// turn, as in complete1Stars then completeReward1ID.
        /// </summary>
        public int completeReward1ID;
        public int complete2Stars;
        public int completeReward2ID;
        public int complete3Stars;
        public int completeReward3ID;
        
        private static List<BookTable> _table = null;     
        public static List<BookTable> table {
            get {
                // Parsing runs only with a header present and no cache; otherwise an existing
                // list, or null, is returned as is.
                if (GameTable.header != null && _table == null) {
                    _table = new List<BookTable>();
                    TableInfo info = GameTable.header.tables[7]; 
                    int offset = info.offset;
                    // Reads follow one by-ref cursor, so the order here must match the stored row:
                    // a string read in the wrong place would misalign all later columns, such as
                    // minLevel landing in clearStageID.
                    for (int i = 0; i < info.count; ++i)
                    {
                        BookTable item = new BookTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.bookTitle = GameTable.GetString(ref offset);
                        item.bookAtlas = GameTable.GetString(ref offset);
                        item.chapter1ID = GameTable.GetInt(ref offset);
                        item.chapter2ID = GameTable.GetInt(ref offset);
                        item.chapter3ID = GameTable.GetInt(ref offset);
                        item.chapter4ID = GameTable.GetInt(ref offset);
                        item.chapter5ID = GameTable.GetInt(ref offset);
                        item.chapter6ID = GameTable.GetInt(ref offset);
                        item.chapter7ID = GameTable.GetInt(ref offset);
                        item.chapter8ID = GameTable.GetInt(ref offset);
                        item.chapter9ID = GameTable.GetInt(ref offset);
                        item.chapter10ID = GameTable.GetInt(ref offset);
                        item.chapter11ID = GameTable.GetInt(ref offset);
                        item.chapter12ID = GameTable.GetInt(ref offset);
                        item.minLevel = GameTable.GetInt(ref offset);
                        item.clearStageID = GameTable.GetInt(ref offset);
                        item.clearDescription = GameTable.GetString(ref offset);
                        item.complete1Stars = GameTable.GetInt(ref offset);
                        item.completeReward1ID = GameTable.GetInt(ref offset);
                        item.complete2Stars = GameTable.GetInt(ref offset);
                        item.completeReward2ID = GameTable.GetInt(ref offset);
                        item.complete3Stars = GameTable.GetInt(ref offset);
                        item.completeReward3ID = GameTable.GetInt(ref offset);
                        _table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        public static void Add(BookTable item) {
            BookTable.table.Add(item);
        }
        
        /// <summary>
        /// The rebuild after Clear reads only the table data, so rows added through Add do not
        /// survive it.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static BookTable Find(Predicate<BookTable> match) {
            return table.Find(match);
        }
        
        public static List<BookTable> FindAll(Predicate<BookTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// The copy shares its three string references with the original, which is harmless because
        /// strings are immutable.
        /// </summary>
        public BookTable DeepCopy() {
            return (BookTable)this.MemberwiseClone();
        }

        /// <summary>
        /// An exact field name, such as chapter3ID, gives that field boxed; a wrong name returns
        /// null, and a write to it does nothing.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(BookTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(BookTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        public static BookTable Get(int index) {
            return table.Find((BookTable e) => e.ID == index);
        }
    }
}
