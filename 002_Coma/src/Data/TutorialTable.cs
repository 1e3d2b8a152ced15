/*
 * Three-int master rows parsed from GameTable header slot 65 on the first read of table and cached
 * statically; the nested Id class adds a named TutorialStep constant. Find, FindAll, Get and Add
 * all read through table, so they share and may trigger that load.
 */
namespace Coma.Data {
    
    
    public sealed class TutorialTable {
        
        public int ID;
        
        public int startConditionParam;
        
        public int startRewardID;

        /// <summary>
        /// Step 0, the prologue stage, has no tutorial row of its own.
        /// </summary>
        public static class Id {
            /// <summary>
            /// Typed as TutorialStep rather than as a row ID.
            /// </summary>
            public const TutorialStep Invalid = TutorialStep.Prolog;
        }

        private static System.Collections.Generic.List<TutorialTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{TutorialTable}"></return>
        public static System.Collections.Generic.List<TutorialTable> table {
            get {
                // No parsing happens until GameTable.header is set, and before that table returns
                // null; once _table is filled the header is not consulted again until Clear.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<TutorialTable>();
                    TableInfo header = GameTable.header.tables[65];
                    // header.count rows are read back to back from header.offset; a count of 0
                    // leaves an empty list.
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        TutorialTable item = new TutorialTable();
                        // The three reads advance one shared offset by ref and must follow the
                        // stored field order.
                        item.ID = GameTable.GetInt(ref offset);
                        item.startConditionParam = GameTable.GetInt(ref offset);
                        item.startRewardID = GameTable.GetInt(ref offset);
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
        public static void Add(TutorialTable item) {
            // Loads first if needed; the row is kept only in memory and dropped by Clear.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // The next read of table rebuilds from the header; lists already returned keep
                // their rows.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="TutorialTable"></return>
        public static TutorialTable Find(System.Predicate<TutorialTable> match) {
            // Returns the first match, or null.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="TutorialTable"></return>
        public static System.Collections.Generic.List<TutorialTable> FindAll(System.Predicate<TutorialTable> match) {
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="TutorialTable"></return>
        public TutorialTable DeepCopy() {
            // All fields are ints, so the member-wise clone is a full, independent copy.
            return ((TutorialTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(TutorialTable);
                // Case-sensitive, public fields only: "startRewardID" resolves, "StartRewardID"
                // gives null.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(TutorialTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // A value such as a string throws inside SetValue; unknown names are skipped
                    // silently.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="TutorialTable"></return>
        public static TutorialTable Get(int index) {
            // Searches by ID; duplicates return the first row, and a missing ID returns null.
            return table.Find(delegate (TutorialTable e) {
                return (e.ID == index);
            });
        }
    }
}
