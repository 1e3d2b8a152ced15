/*
 * Master rows of 18 fields, 17 ints and one string, decoded from GameTable header slot 68 on the
 * first read of table into a static list. Every static member goes through table, so any of them
 * can trigger the load, and Clear makes the next access decode again.
 */
namespace Coma.Data {
    
    
    public sealed class VipTable {
        
        public int ID;
        
        public int vipLevel;
        
        public int achieveCash;
        
        public string description;
        
        public int rewardID;
        
        public int gachaTimeDown;
        
        public int actionPointTimeDown;
        
        public int actionPointUP;
        
        public int ticketUPTreasureHunter;
        
        public int ticketUPChaosForest;
        
        public int standByMasterUPAbyssNest;
        
        public int standByMasterUPRoadOfTest;
        
        public int slotUPWarriorPerform;
        
        public int ticketUPRankingWar;
        
        public int vSChangeRankingWar;
        
        public int slotUPRune;
        
        public int changeCountCharacterParts;
        
        public int mineCompleteTime;

        /// <summary>
        /// Cache shared by all callers; null before loading and after Clear.
        /// </summary>
        private static System.Collections.Generic.List<VipTable> _table = null;
        
        #region Method
        
        ///<summary>
        /// 読み込んだマスターのリストを取得できる
        ///</summary>
        ///<return cref="System.Collections.Generic.List{VipTable}"></return>
        public static System.Collections.Generic.List<VipTable> table {
            get {
                // No decoding happens until GameTable.header is set, and until then the getter
                // returns null; after a load the header is not read again until Clear.
                if (((GameTable.header != null) 
                            && (_table == null))) {
                    _table = new System.Collections.Generic.List<VipTable>();
                    TableInfo header = GameTable.header.tables[68];
                    // header.count rows follow one another from header.offset; a count of 0 leaves
                    // an empty list rather than null.
                    int offset = header.offset;
                    int i = 0;
                    for (; (i < header.count); i = (i + 1)) {
                        VipTable item = new VipTable();
                        // All 18 reads advance the same offset by ref; the only string,
                        // description, sits fourth, and moving any read would misalign every field
                        // after it.
                        item.ID = GameTable.GetInt(ref offset);
                        item.vipLevel = GameTable.GetInt(ref offset);
                        item.achieveCash = GameTable.GetInt(ref offset);
                        item.description = GameTable.GetString(ref offset);
                        item.rewardID = GameTable.GetInt(ref offset);
                        item.gachaTimeDown = GameTable.GetInt(ref offset);
                        item.actionPointTimeDown = GameTable.GetInt(ref offset);
                        item.actionPointUP = GameTable.GetInt(ref offset);
                        item.ticketUPTreasureHunter = GameTable.GetInt(ref offset);
                        item.ticketUPChaosForest = GameTable.GetInt(ref offset);
                        item.standByMasterUPAbyssNest = GameTable.GetInt(ref offset);
                        item.standByMasterUPRoadOfTest = GameTable.GetInt(ref offset);
                        item.slotUPWarriorPerform = GameTable.GetInt(ref offset);
                        item.ticketUPRankingWar = GameTable.GetInt(ref offset);
                        item.vSChangeRankingWar = GameTable.GetInt(ref offset);
                        item.slotUPRune = GameTable.GetInt(ref offset);
                        item.changeCountCharacterParts = GameTable.GetInt(ref offset);
                        item.mineCompleteTime = GameTable.GetInt(ref offset);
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
        public static void Add(VipTable item) {
            // Loads the rows first if needed; the new row is kept only in memory and Clear
            // discards it.
            table.Add(item);
        }
        
        ///<summary>
        /// リストをクリアする
        ///</summary>
        public static void Clear() {
            if ((_table != null)) {
                // Existing references to the old list stay valid and keep their rows.
                _table = null;
            }
        }

        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="VipTable"></return>
        public static VipTable Find(System.Predicate<VipTable> match) {
            // Returns the first match in load order, or null.
            return table.Find(match);
        }
        
        ///<summary>
        /// 特定の条件で検索する
        ///</summary>
        ///<param name="match">条件</param>
        ///<return cref="VipTable"></return>
        public static System.Collections.Generic.List<VipTable> FindAll(System.Predicate<VipTable> match) {
            // Always a new list, possibly empty; its rows are the cached objects themselves, so
            // editing them changes the cache.
            return table.FindAll(match);
        }

        ///<summary>
        /// 全フィールド値のコピーを行うメソッド
        ///</summary>
        ///<return cref="VipTable"></return>
        public VipTable DeepCopy() {
            // With only ints and one immutable string, the member-wise clone can be edited without
            // touching the cached row.
            return ((VipTable)(base.MemberwiseClone()));
        }
        
        ///<summary>
        /// インデクサでアクセスが出来る
        ///</summary>
        ///<param name="name">フィールド名を入れる</param>
        public object this[string name] {
            get {
                System.Type type = typeof(VipTable);
                // Case-sensitive public field lookup: "vipLevel" resolves, while "VipLevel" and
                // "_table" give null.
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // Int fields come back boxed and must be unboxed as int.
                    return info.GetValue(this);
                }
                return null;
            }
            set {
                System.Type type = typeof(VipTable);
                System.Reflection.FieldInfo info = type.GetField(name);
                if ((info != null)) {
                    // A string for an int field such as achieveCash throws in SetValue; unknown
                    // names are skipped.
                    info.SetValue(this, value);
                }
            }
        }
        #endregion
        
        ///<summary>
        /// 引数の値に対応する行のデータを取得する
        ///</summary>
        ///<return cref="VipTable"></return>
        public static VipTable Get(int index) {
            // Finds by ID, not by position or vipLevel; the first row with that ID wins, and a
            // missing ID gives null.
            return table.Find(delegate (VipTable e) {
                return (e.ID == index);
            });
        }
    }
}
