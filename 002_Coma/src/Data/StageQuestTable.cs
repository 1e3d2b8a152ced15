/*
 * Master rows decoded lazily from GameTable's binary data: the first read of table parses every
 * row of header slot 62 into a static list, which Add, Find, FindAll and Get share until Clear
 * drops it. Get matches on the ID field, and the string indexer reaches fields by name through
 * reflection.
 */
namespace Coma.Data {
    
    
    public sealed class StageQuestTable {
        
        public int ID;
        
        public string description;
        
        public bool startValue;
        
        public string eventName;
        
        public string command;
        
        public int achieveParameter;
        
        public int value;
        
        public int achieveOperator;

        private static System.Collections.Generic.List<StageQuestTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{StageQuestTable}"></return>
        public static System.Collections.Generic.List<StageQuestTable> table {
            get {
                // Parses at most once per load; while GameTable.header is null nothing is read and
                // the getter returns _table as is, null if it was never filled.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<StageQuestTable>();
                    TableInfo header = GameTable.header.tables[62];
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        StageQuestTable item = new StageQuestTable();
                        // Every read takes the same offset by ref, so these eight reads must stay
                        // in the stored field order.
                        item.ID = GameTable.GetInt(ref offset);
                        item.description = GameTable.GetString(ref offset);
                        item.startValue = GameTable.GetBool(ref offset);
                        item.eventName = GameTable.GetString(ref offset);
                        item.command = GameTable.GetString(ref offset);
                        item.achieveParameter = GameTable.GetInt(ref offset);
                        item.value = GameTable.GetInt(ref offset);
                        item.achieveOperator = GameTable.GetInt(ref offset);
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
        public static void Add(StageQuestTable item) {
            // Reading table first triggers the load; the added row exists only in the cached list
            // and vanishes on Clear.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Only the reference is dropped: lists already handed out keep their rows, and the
                // next table access parses the header again.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="StageQuestTable"></return>
        public static StageQuestTable Find(System.Predicate<StageQuestTable> match) {
            // First match in load order, or null if none.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="StageQuestTable"></return>
        public static System.Collections.Generic.List<StageQuestTable> FindAll(System.Predicate<StageQuestTable> match) {
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="StageQuestTable"></return>
        public StageQuestTable DeepCopy() {
            // MemberwiseClone copies each field; with only ints, a bool and immutable strings,
            // nothing is left shared that could change.
            return ((StageQuestTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(StageQuestTable);
                // GetField is case-sensitive and finds only public fields, so an unknown or
                // private name yields null on get and is ignored on set.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(StageQuestTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // SetValue throws when value does not fit the field type, such as a string
                    // given for ID.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="StageQuestTable"></return>
        public static StageQuestTable Get(int index) {
            // Searches by the ID field, not list position: Get(5) returns the row whose ID is 5
            // wherever it sits, the first one if IDs repeat, or null.
            return table.Find(delegate (StageQuestTable e) {
                return (e.ID == index);
            });
        }
    }
}
