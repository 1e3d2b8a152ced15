/*
 * Five-int master rows decoded from GameTable header slot 66 when table is first read, then held
 * in a static list that Find, FindAll and Get search and Add extends until Clear resets it.
 */
namespace Coma.Data {
    
    
    public sealed class UnexpectedMission {
        
        public int ID;
        
        public int resourceType;
        
        public int countValue;
        
        public int mapID;
        
        public int percentage;

        /// <summary>
        /// Null before the first load and after Clear.
        /// </summary>
        private static System.Collections.Generic.List<UnexpectedMission> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{UnexpectedMission}"></return>
        public static System.Collections.Generic.List<UnexpectedMission> table {
            get {
                // Requires GameTable.header; without it nothing is parsed and the getter hands
                // back _table, null if never loaded. Once filled, later header changes are not
                // seen until Clear.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<UnexpectedMission>();
                    TableInfo header = GameTable.header.tables[66];
                    // Rows start at header.offset and follow each other; header.count of them are
                    // read.
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        UnexpectedMission item = new UnexpectedMission();
                        // Five ints are read through one offset passed by ref, in stored order;
                        // reordering them would put values in the wrong fields.
                        item.ID = GameTable.GetInt(ref offset);
                        item.resourceType = GameTable.GetInt(ref offset);
                        item.countValue = GameTable.GetInt(ref offset);
                        item.mapID = GameTable.GetInt(ref offset);
                        item.percentage = GameTable.GetInt(ref offset);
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
        public static void Add(UnexpectedMission item) {
            // Goes through table, so the first Add loads the stored rows before appending.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Lists returned earlier keep their rows; table builds a fresh list on the next
                // access.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="UnexpectedMission"></return>
        public static UnexpectedMission Find(System.Predicate<UnexpectedMission> match) {
            // First match in load order, or null if none.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="UnexpectedMission"></return>
        public static System.Collections.Generic.List<UnexpectedMission> FindAll(System.Predicate<UnexpectedMission> match) {
            // A new list per call, empty when nothing matches.
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="UnexpectedMission"></return>
        public UnexpectedMission DeepCopy() {
            // Every field is an int, so the member-wise copy shares nothing with the original.
            return ((UnexpectedMission)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(UnexpectedMission);
                // Only exact, case-sensitive public field names resolve: "percentage" works,
                // "Percentage" returns null.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(UnexpectedMission);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // A string for percentage throws in SetValue; unknown names are skipped.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="UnexpectedMission"></return>
        public static UnexpectedMission Get(int index) {
            // Looks up by ID rather than index: Get(10) returns the row with ID 10, the earliest
            // if several share it, or null.
            return table.Find(delegate (UnexpectedMission e) {
                return (e.ID == index);
            });
        }
    }
}
