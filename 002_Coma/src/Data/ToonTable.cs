/*
 * Rows of a three-field master table (two ints and a string), parsed from GameTable header slot 64
 * on the first read of table and cached in a static list that every other static member uses until
 * Clear.
 */
namespace Coma.Data {
    
    
    public sealed class ToonTable {
        
        public int ID;
        
        public int stageID;
        
        public string toon;

        private static System.Collections.Generic.List<ToonTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{ToonTable}"></return>
        public static System.Collections.Generic.List<ToonTable> table {
            get {
                // While GameTable.header is null no parsing happens and table returns _table
                // unchanged, which is null before any load.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<ToonTable>();
                    TableInfo header = GameTable.header.tables[64];
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        ToonTable item = new ToonTable();
                        // The three reads share one offset by ref and must stay in the stored
                        // field order.
                        item.ID = GameTable.GetInt(ref offset);
                        item.stageID = GameTable.GetInt(ref offset);
                        item.toon = GameTable.GetString(ref offset);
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
        public static void Add(ToonTable item) {
            // Triggers the load if needed, then appends to the cached list only; Clear discards
            // the addition.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Callers holding an earlier list keep it; the next read of table parses the rows
                // again.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="ToonTable"></return>
        public static ToonTable Find(System.Predicate<ToonTable> match) {
            // First match in list order, or null.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="ToonTable"></return>
        public static System.Collections.Generic.List<ToonTable> FindAll(System.Predicate<ToonTable> match) {
            // A new list on each call, empty if nothing matches.
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="ToonTable"></return>
        public ToonTable DeepCopy() {
            // Fields are two ints and an immutable string, so the member-wise clone is independent
            // of the original.
            return ((ToonTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(ToonTable);
                // Case-sensitive lookup of public fields only: unknown names give null here and
                // are ignored by the setter.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(ToonTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // Throws if value does not match the field type, for example a string assigned
                    // to stageID.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="ToonTable"></return>
        public static ToonTable Get(int index) {
            // Matches on ID, not index; the first row with that ID wins and a missing ID gives
            // null.
            return table.Find(delegate (ToonTable e) {
                return (e.ID == index);
            });
        }
    }
}
