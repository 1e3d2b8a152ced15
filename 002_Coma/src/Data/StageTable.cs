/*
 * Rows of a 26-field master table, decoded lazily from GameTable header slot 63 the first time
 * table is read and kept in a static list. Add, Find, FindAll and Get all go through table, so any
 * of them can trigger the load; Clear discards the list so the next access decodes again.
 */
namespace Coma.Data {
    
    
    public sealed class StageTable {
        
        public int ID;
        
        public int bookID;
        
        public string stageTitle;
        
        public string description;
        
        public int modeType;
        
        public string mapName;
        
        public int stageQuestID01;
        
        public int stageQuestID02;
        
        public int stageQuestID03;
        
        public string stageImage;
        
        public string bgImage;
        
        public int recommendLevel;
        
        public int consumeActionPoint;
        
        public int autoClearActionPoint;
        
        public int challengeNum;
        
        public int timeLimit;
        
        public string storyFileName;
        
        public string storyOpening;
        
        public string storyEnding;
        
        public int iconType;
        
        public string bossImage1;
        
        public string bossImage2;
        
        public string bossImage3;
        
        public string rewardType;
        
        public int rewardID;
        
        public int rewardID2;

        /// <summary>
        /// Static cache shared by every caller; null until the first load and again after Clear.
        /// </summary>
        private static System.Collections.Generic.List<StageTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{StageTable}"></return>
        public static System.Collections.Generic.List<StageTable> table {
            get {
                // Loads only when the header exists and nothing is cached; otherwise returns the
                // current _table, which is null if the header was never available.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<StageTable>();
                    TableInfo header = GameTable.header.tables[63];
                    // Rows are read back to back from this offset, header.count of them; a count
                    // of 0 leaves an empty, non-null list.
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        StageTable item = new StageTable();
                        // All 26 reads advance one shared offset by ref, so their order must match
                        // the stored field order; moving one line would misalign every field read
                        // after it.
                        item.ID = GameTable.GetInt(ref offset);
                        item.bookID = GameTable.GetInt(ref offset);
                        item.stageTitle = GameTable.GetString(ref offset);
                        item.description = GameTable.GetString(ref offset);
                        item.modeType = GameTable.GetInt(ref offset);
                        item.mapName = GameTable.GetString(ref offset);
                        item.stageQuestID01 = GameTable.GetInt(ref offset);
                        item.stageQuestID02 = GameTable.GetInt(ref offset);
                        item.stageQuestID03 = GameTable.GetInt(ref offset);
                        item.stageImage = GameTable.GetString(ref offset);
                        item.bgImage = GameTable.GetString(ref offset);
                        item.recommendLevel = GameTable.GetInt(ref offset);
                        item.consumeActionPoint = GameTable.GetInt(ref offset);
                        item.autoClearActionPoint = GameTable.GetInt(ref offset);
                        item.challengeNum = GameTable.GetInt(ref offset);
                        item.timeLimit = GameTable.GetInt(ref offset);
                        item.storyFileName = GameTable.GetString(ref offset);
                        item.storyOpening = GameTable.GetString(ref offset);
                        item.storyEnding = GameTable.GetString(ref offset);
                        item.iconType = GameTable.GetInt(ref offset);
                        item.bossImage1 = GameTable.GetString(ref offset);
                        item.bossImage2 = GameTable.GetString(ref offset);
                        item.bossImage3 = GameTable.GetString(ref offset);
                        item.rewardType = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        item.rewardID2 = GameTable.GetInt(ref offset);
						_table.Add(item);
                    }
                }
                return _table;
            }
        }
        
        ///<summary>
        /// リストにアイテムを設定する
        ///</summary>
        ///<param name="item">追加する値</param>
        public static void Add(StageTable item) {
            // Loads the table first if needed, then appends; the row lives only in this cached
            // list and is gone after Clear.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Dropping the reference does not empty lists already returned by table; those
                // keep their rows.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="StageTable"></return>
        public static StageTable Find(System.Predicate<StageTable> match) {
            // Returns the first match in list order, or null when none matches.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="StageTable"></return>
        public static System.Collections.Generic.List<StageTable> FindAll(System.Predicate<StageTable> match) {
            // Always a new list, empty when nothing matches; its rows are the same objects as in
            // the cache.
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="StageTable"></return>
        public StageTable DeepCopy() {
            // MemberwiseClone copies every field; the fields are ints and immutable strings, so
            // edits to the copy never reach the cached row.
            return ((StageTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(StageTable);
                // Lookup is by exact, case-sensitive public field name: "stageTitle" works, while
                // "StageTitle" and "_table" give null.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // Int fields come back boxed, so callers must unbox them as int.
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(StageTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // An unknown name is ignored silently; a value of the wrong type, such as a
                    // string for bookID, makes SetValue throw.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="StageTable"></return>
        public static StageTable Get(int index) {
            // Linear search on ID, not position: Get(3) finds the row whose ID is 3 wherever it
            // is, the first such row if IDs repeat, or null if there is none.
            return table.Find(delegate (StageTable e) {
                return (e.ID == index);
            });
        }
    }
}
