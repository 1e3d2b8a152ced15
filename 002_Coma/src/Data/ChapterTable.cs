/*
 * Reads rows from slot 9 of the GameTable header into a static list the first time table is
 * accessed with a header loaded. Each row is an ID, two strings, six stage IDs and three pairs of
 * star and reward ints, all read in order from one shared cursor. The static helpers work on the
 * cached list, and Clear forces a reparse on the next access. Field-by-name access and a
 * memberwise copy are available per row.
 */
using System.Collections.Generic;
using System;

namespace Coma.Data
{
    public sealed class ChapterTable
    {
        /// <summary>
        /// Get returns the earliest row with this ID; duplicates are not rejected.
        /// </summary>
        public int ID;
        public string chapterTitle;
        public string chapterImage;
        /// <summary>
        /// The six stage IDs are separate fields, so name-based access through the indexer only
        /// covers stage1ID to stage6ID.
        /// </summary>
        public int stage1ID;
        public int stage2ID;
        public int stage3ID;
        public int stage4ID;
        public int stage5ID;
        public int stage6ID;
        /// <summary>
        /// Each star count comes right before its reward ID in the stored row.
        /// </summary>
        public int complete1Stars;
        public int completeReward1ID;
        public int complete2Stars;
        public int completeReward2ID;
        public int complete3Stars;
        public int completeReward3ID;
        
        private static List<ChapterTable> _table = null;     
        public static List<ChapterTable> table {
            get {
                // Nothing is parsed until a header exists; until then, with no cache, table is
                // null.
                if (GameTable.header != null && _table == null) {
                    _table = new List<ChapterTable>();
                    TableInfo info = GameTable.header.tables[9]; 
                    int offset = info.offset;
                    // Because offset is shared by ref, the two string reads must stay right after
                    // ID for the thirteen ints that follow to line up.
                    for (int i = 0; i < info.count; ++i)
                    {
                        ChapterTable item = new ChapterTable();
                        item.ID = GameTable.GetInt(ref offset);
                        item.chapterTitle = GameTable.GetString(ref offset);
                        item.chapterImage = GameTable.GetString(ref offset);
                        item.stage1ID = GameTable.GetInt(ref offset);
                        item.stage2ID = GameTable.GetInt(ref offset);
                        item.stage3ID = GameTable.GetInt(ref offset);
                        item.stage4ID = GameTable.GetInt(ref offset);
                        item.stage5ID = GameTable.GetInt(ref offset);
                        item.stage6ID = GameTable.GetInt(ref offset);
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
        
        public static void Add(ChapterTable item) {
            ChapterTable.table.Add(item);
        }
        
        /// <summary>
        /// Any rows added with Add are gone after this, as a rebuild reads only the header data.
        /// </summary>
        public static void Clear() {
            if (_table != null) {
                _table = null;
            }
        }
        
        public static ChapterTable Find(Predicate<ChapterTable> match) {
            return table.Find(match);
        }
        
        public static List<ChapterTable> FindAll(Predicate<ChapterTable> match) {
            return table.FindAll(match);
        }

        /// <summary>
        /// The two string fields are shared with the original, but strings are immutable; the int
        /// fields are copied outright.
        /// </summary>
        public ChapterTable DeepCopy() {
            return (ChapterTable)this.MemberwiseClone();
        }

        /// <summary>
        /// A name that is not a public field gives null, and writes to such names are skipped.
        /// </summary>
        public object this[string name] {
            get {
                System.Type type = typeof(ChapterTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    return f.GetValue(this);
                } else {
                    return null;
                }
            }
            set {
                System.Type type = typeof(ChapterTable);
                System.Reflection.FieldInfo f = type.GetField(name);
                if (f != null) {
                    f.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Linear lookup by ID that returns null when nothing matches.
        /// </summary>
        public static ChapterTable Get(int index) {
            return table.Find((ChapterTable e) => e.ID == index);
        }
    }
}
