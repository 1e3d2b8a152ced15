/*
 * Four-field master rows (two ints, two strings) decoded from GameTable header slot 67 on the
 * first read of table and shared by all static members through a static list; instance members
 * copy a row or reach its fields by name.
 */
namespace Coma.Data {
    
    
    public sealed class VillageThemeTable {
        
        public int ID;
        
        public int clearStageID;
        
        public string villageThemaName;
        
        public string villageThemeprefab;

        private static System.Collections.Generic.List<VillageThemeTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{VillageThemeTable}"></return>
        public static System.Collections.Generic.List<VillageThemeTable> table {
            get {
                // Loads at most once until the next Clear, and only when GameTable.header is set;
                // otherwise _table is returned unchanged.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<VillageThemeTable>();
                    TableInfo header = GameTable.header.tables[67];
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        VillageThemeTable item = new VillageThemeTable();
                        // The reads share one offset by ref, so the ints and strings must be read
                        // in exactly this order.
                        item.ID = GameTable.GetInt(ref offset);
                        item.clearStageID = GameTable.GetInt(ref offset);
                        item.villageThemaName = GameTable.GetString(ref offset);
                        item.villageThemeprefab = GameTable.GetString(ref offset);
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
        public static void Add(VillageThemeTable item) {
            // The added row sits only in the cached list and is lost when Clear runs.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Drops the cache so the next table access parses the header again; lists returned
                // before keep their rows.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="VillageThemeTable"></return>
        public static VillageThemeTable Find(System.Predicate<VillageThemeTable> match) {
            // First match in list order, or null.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="VillageThemeTable"></return>
        public static System.Collections.Generic.List<VillageThemeTable> FindAll(System.Predicate<VillageThemeTable> match) {
            // Returns a new list, empty if nothing matches.
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="VillageThemeTable"></return>
        public VillageThemeTable DeepCopy() {
            // Ints and immutable strings only, so the member-wise clone is independent of the
            // cached row.
            return ((VillageThemeTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(VillageThemeTable);
                // Names are matched exactly against public fields: "clearStageID" resolves,
                // "ClearStageID" returns null.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(VillageThemeTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // A wrong value type, such as a string for clearStageID, makes SetValue throw;
                    // unknown names are ignored.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="VillageThemeTable"></return>
        public static VillageThemeTable Get(int index) {
            // Matches by ID, not position; the first row with that ID wins, or null if it is
            // absent.
            return table.Find(delegate (VillageThemeTable e) {
                return (e.ID == index);
            });
        }
    }
}
