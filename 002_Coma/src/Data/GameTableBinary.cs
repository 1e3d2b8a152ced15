/*
 * Turns one binary blob of game data, exposed through GameTable, into lists of typed row objects,
 * one class per table, each tied to a fixed slot in GameTable.header.tables (slots 36 through 48
 * here). Each class's static table property decodes its slot on first access after the header is
 * set. It walks a local offset through sequential GetInt, GetString, GetFloat and GetBool calls
 * and caches the rows in a private static list. Add, Find, FindAll and Get all go through that
 * property, so any of them can trigger the load, while Clear drops the cache so the next access
 * rereads from the current header. A reflection-based string indexer reads or writes a row's
 * public fields by name.
 */
namespace Coma.Data {

//
// Master
//
public sealed class Master {
	/// <summary>
	/// Row of table slot 36. The public fields are declared in the order the loader reads them, but
	/// only the read sequence in the table getter decides which value lands in which field.
	/// </summary>
	public int ID;
	public int sort;
	public string name;
	public int type;
	public string icon;
	public int groupID;
	public int recommendAbility;
	public int activeSkill01;
	public int activeSkill02;
	public int activeSkill03;
	public int passiveSkill;
	public int startGrade;
	public int maxGrade;
	public int costumeID;
	public string description;
	public string sound;
	public string itemTip;
	public int fiveStarCostumeID;
	public int tCPhysicalPwr;
	public int tCMagicalPwr;
	public int tCPhysicalDef;
	public int tCMagicalDef;
	public int tCHealth;
	public int tCRecovery;

	/// <summary>
	/// Cache of decoded rows. Null means not loaded yet or cleared, and it stays null for as long
	/// as GameTable.header is null.
	/// </summary>
	static System.Collections.Generic.List<Master> _table = null;
	public static System.Collections.Generic.List<Master> table {
		// Loads only when a header exists and nothing is cached. With no header and no cache the
		// getter returns null, so Add, Find, FindAll and Get then throw NullReferenceException.
		// Once any list is cached, even an empty one from a count of zero, it is returned
		// unchanged and later header changes are ignored until Clear.
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<Master>();
				TableInfo info = GameTable.header.tables[36];
				// Copies the table's start position into a local, so the header's stored offset is
				// never advanced; the Get readers move this local forward by ref.
				int offset = info.offset;
				// Rows are packed back to back: the offset left after one row's last read is where
				// the next row starts. Adding, removing or reordering a single read therefore
				// shifts every later field of every later row.
				for(int i = 0; i < info.count; i++) {
					var item = new Master();
					// Each row makes 24 reads: 19 GetInt and 5 GetString calls, with the strings
					// as the 3rd, 5th, 15th, 16th and 17th reads. The data for slot 36 must hold
					// exactly that pattern.
					item.ID = GameTable.GetInt(ref offset);
					item.sort = GameTable.GetInt(ref offset);
					item.name = GameTable.GetString(ref offset);
					item.type = GameTable.GetInt(ref offset);
					item.icon = GameTable.GetString(ref offset);
					item.groupID = GameTable.GetInt(ref offset);
					item.recommendAbility = GameTable.GetInt(ref offset);
					item.activeSkill01 = GameTable.GetInt(ref offset);
					item.activeSkill02 = GameTable.GetInt(ref offset);
					item.activeSkill03 = GameTable.GetInt(ref offset);
					item.passiveSkill = GameTable.GetInt(ref offset);
					item.startGrade = GameTable.GetInt(ref offset);
					item.maxGrade = GameTable.GetInt(ref offset);
					item.costumeID = GameTable.GetInt(ref offset);
					item.description = GameTable.GetString(ref offset);
					item.sound = GameTable.GetString(ref offset);
					item.itemTip = GameTable.GetString(ref offset);
					item.fiveStarCostumeID = GameTable.GetInt(ref offset);
					item.tCPhysicalPwr = GameTable.GetInt(ref offset);
					item.tCMagicalPwr = GameTable.GetInt(ref offset);
					item.tCPhysicalDef = GameTable.GetInt(ref offset);
					item.tCMagicalDef = GameTable.GetInt(ref offset);
					item.tCHealth = GameTable.GetInt(ref offset);
					item.tCRecovery = GameTable.GetInt(ref offset);
					// Rows keep file order, which is the order Find, FindAll and Get scan in.
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	/// <summary>
	/// Goes through the table property, so the slot is loaded first and the new row lands after all
	/// loaded rows. It lives only in the cached list and is lost on the next Clear.
	/// </summary>
	public static void Add(Master item) { table.Add(item); }
	/// <summary>
	/// Dropping the reference forces a full reread on the next access. Lists already returned by
	/// table keep their old rows, including any added ones.
	/// </summary>
	public static void Clear() { if(_table != null) { _table = null; } }
	/// <summary>
	/// List.Find scans from the start and returns the first match, or null when nothing matches.
	/// </summary>
	public static Master Find(System.Predicate<Master> match) { return table.Find(match); }
	/// <summary>
	/// The returned list is new, but it holds the cached row instances, so editing a field on one
	/// of them edits the table.
	/// </summary>
	public static System.Collections.Generic.List<Master> FindAll(System.Predicate<Master> match) { return table.FindAll(match); }
	/// <summary>
	/// MemberwiseClone copies every field. All fields here are ints or strings, and strings cannot
	/// change in place, so the copy can be edited without affecting the cached row.
	/// </summary>
	public Master DeepCopy() { return (Master)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		// Type.GetField matches the name case-sensitively among public fields and returns the
		// value boxed. An unknown name yields null, which looks the same as a string field holding
		// null; a null name makes GetField throw ArgumentNullException.
		get {
			var type = typeof(Master);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		// An unknown name is silently ignored. A value that cannot widen to the field's type makes
		// FieldInfo.SetValue throw ArgumentException, so an int field accepts a boxed int but not
		// a boxed long or a string.
		set {
			var type = typeof(Master);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// The argument is compared with ID, not used as a list position. Get(3) returns the first row
	/// whose ID is 3, or null, after a linear scan on every call.
	/// </summary>
	public static Master Get(int index) {return table.Find(e => e.ID == index);}
}


//
// MineTable
//
public sealed class MineTable {
	/// <summary>
	/// Row of slot 37, read as four ints per row. With a count of 3, the loader makes 12 GetInt
	/// calls.
	/// </summary>
	public int ID;
	public int playTime;
	public int immediateEndCost;
	public int rewardID;

	static System.Collections.Generic.List<MineTable> _table = null;
	public static System.Collections.Generic.List<MineTable> table {
		get {
			// Same lazy load as the other tables: it reads once per cache lifetime and returns
			// null while there is no header and no cache.
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<MineTable>();
				TableInfo info = GameTable.header.tables[37];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new MineTable();
					item.ID = GameTable.GetInt(ref offset);
					item.playTime = GameTable.GetInt(ref offset);
					item.immediateEndCost = GameTable.GetInt(ref offset);
					item.rewardID = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(MineTable item) { table.Add(item); }
	/// <summary>
	/// After Clear, a lookup with no header set gets a null list and throws instead of finding
	/// nothing.
	/// </summary>
	public static void Clear() { if(_table != null) { _table = null; } }
	public static MineTable Find(System.Predicate<MineTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<MineTable> FindAll(System.Predicate<MineTable> match) { return table.FindAll(match); }
	public MineTable DeepCopy() { return (MineTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(MineTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(MineTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// The first row with a matching ID wins, so a duplicate ID later in the data is never returned
	/// here.
	/// </summary>
	public static MineTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// MinmaxAbilityValues
//
public sealed class MinmaxAbilityValues {
	/// <summary>
	/// Row of slot 38. It is the only table here with float fields, read in the order int, string,
	/// float, float.
	/// </summary>
	public int ID;
	public string abilityType;
	public float minvalues;
	public float maxvalues;

	static System.Collections.Generic.List<MinmaxAbilityValues> _table = null;
	public static System.Collections.Generic.List<MinmaxAbilityValues> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<MinmaxAbilityValues>();
				// If any read in the int, string, float, float sequence is swapped for another
				// reader, every following row is decoded from the wrong position.
				TableInfo info = GameTable.header.tables[38];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new MinmaxAbilityValues();
					item.ID = GameTable.GetInt(ref offset);
					item.abilityType = GameTable.GetString(ref offset);
					item.minvalues = GameTable.GetFloat(ref offset);
					item.maxvalues = GameTable.GetFloat(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(MinmaxAbilityValues item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static MinmaxAbilityValues Find(System.Predicate<MinmaxAbilityValues> match) { return table.Find(match); }
	public static System.Collections.Generic.List<MinmaxAbilityValues> FindAll(System.Predicate<MinmaxAbilityValues> match) { return table.FindAll(match); }
	/// <summary>
	/// The clone copies both floats by value and shares the immutable abilityType string.
	/// </summary>
	public MinmaxAbilityValues DeepCopy() { return (MinmaxAbilityValues)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			// Reading minvalues through the indexer yields a boxed float, which must be unboxed as
			// float; casting the object straight to double throws InvalidCastException.
			var type = typeof(MinmaxAbilityValues);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			// Writing minvalues needs a float or a type that widens to it. A boxed double is not
			// narrowed, and the call throws.
			var type = typeof(MinmaxAbilityValues);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static MinmaxAbilityValues Get(int index) {return table.Find(e => e.ID == index);}
}


//
// MissionTable
//
public sealed class MissionTable {
	/// <summary>
	/// Row of slot 39, nine reads per row: two ints, two strings, then five ints.
	/// </summary>
	public int ID;
	public int type;
	public string missionName;
	public string missionDescription;
	public int achieveEventType;
	public int achieveParam1;
	public int achieveParam2;
	public int rewardID;
	public int shortcut;

	static System.Collections.Generic.List<MissionTable> _table = null;
	public static System.Collections.Generic.List<MissionTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<MissionTable>();
				TableInfo info = GameTable.header.tables[39];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new MissionTable();
					item.ID = GameTable.GetInt(ref offset);
					item.type = GameTable.GetInt(ref offset);
					item.missionName = GameTable.GetString(ref offset);
					item.missionDescription = GameTable.GetString(ref offset);
					item.achieveEventType = GameTable.GetInt(ref offset);
					item.achieveParam1 = GameTable.GetInt(ref offset);
					item.achieveParam2 = GameTable.GetInt(ref offset);
					item.rewardID = GameTable.GetInt(ref offset);
					item.shortcut = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(MissionTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	/// <summary>
	/// Matches come in file order, with rows from Add after every loaded row.
	/// </summary>
	public static MissionTable Find(System.Predicate<MissionTable> match) { return table.Find(match); }
	/// <summary>
	/// A null predicate makes List.FindAll throw ArgumentNullException. No match gives an empty
	/// list, not null.
	/// </summary>
	public static System.Collections.Generic.List<MissionTable> FindAll(System.Predicate<MissionTable> match) { return table.FindAll(match); }
	public MissionTable DeepCopy() { return (MissionTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(MissionTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(MissionTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static MissionTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadCardTable
//
public sealed class OadCardTable {
	/// <summary>
	/// Row of slot 40. It is the only table here with a bool field, read by GetBool as the ninth of
	/// twelve reads.
	/// </summary>
	public int ID;
	public int groupID;
	public string unitCardName;
	public string unitPrefab;
	public int starGrade;
	public string cardImage;
	public int statusID;
	public int sort;
	public bool isDefault;
	public string type;
	public string unitDescription;
	public string skillType;

	static System.Collections.Generic.List<OadCardTable> _table = null;
	public static System.Collections.Generic.List<OadCardTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadCardTable>();
				TableInfo info = GameTable.header.tables[40];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadCardTable();
					item.ID = GameTable.GetInt(ref offset);
					item.groupID = GameTable.GetInt(ref offset);
					item.unitCardName = GameTable.GetString(ref offset);
					item.unitPrefab = GameTable.GetString(ref offset);
					item.starGrade = GameTable.GetInt(ref offset);
					item.cardImage = GameTable.GetString(ref offset);
					item.statusID = GameTable.GetInt(ref offset);
					item.sort = GameTable.GetInt(ref offset);
					// The GetBool read sits between int and string reads, so the data must hold a
					// value in GetBool's encoding at exactly this point for later fields to line
					// up.
					item.isDefault = GameTable.GetBool(ref offset);
					item.type = GameTable.GetString(ref offset);
					item.unitDescription = GameTable.GetString(ref offset);
					item.skillType = GameTable.GetString(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadCardTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadCardTable Find(System.Predicate<OadCardTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<OadCardTable> FindAll(System.Predicate<OadCardTable> match) { return table.FindAll(match); }
	/// <summary>
	/// The clone copies isDefault and the ints, and shares the immutable strings.
	/// </summary>
	public OadCardTable DeepCopy() { return (OadCardTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadCardTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadCardTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static OadCardTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadCardUpgrade
//
public sealed class OadCardUpgrade {
	/// <summary>
	/// Row of slot 41, six ints per row. With a count of 10, the loader makes 60 GetInt calls.
	/// </summary>
	public int ID;
	public int groupID;
	public int upgradeLevel;
	public int needCard;
	public int paramType;
	public int paramNum;

	static System.Collections.Generic.List<OadCardUpgrade> _table = null;
	public static System.Collections.Generic.List<OadCardUpgrade> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadCardUpgrade>();
				TableInfo info = GameTable.header.tables[41];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadCardUpgrade();
					item.ID = GameTable.GetInt(ref offset);
					item.groupID = GameTable.GetInt(ref offset);
					item.upgradeLevel = GameTable.GetInt(ref offset);
					item.needCard = GameTable.GetInt(ref offset);
					item.paramType = GameTable.GetInt(ref offset);
					item.paramNum = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadCardUpgrade item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadCardUpgrade Find(System.Predicate<OadCardUpgrade> match) { return table.Find(match); }
	/// <summary>
	/// For example, FindAll(e =&gt; e.groupID == 2) returns every row of that group in file order,
	/// or an empty list when none exists.
	/// </summary>
	public static System.Collections.Generic.List<OadCardUpgrade> FindAll(System.Predicate<OadCardUpgrade> match) { return table.FindAll(match); }
	public OadCardUpgrade DeepCopy() { return (OadCardUpgrade)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadCardUpgrade);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadCardUpgrade);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static OadCardUpgrade Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadItem
//
public sealed class OadItem {
	/// <summary>
	/// Row of slot 42: two ints followed by three strings.
	/// </summary>
	public int ID;
	public int itemType;
	public string name;
	public string description;
	public string icon;

	static System.Collections.Generic.List<OadItem> _table = null;
	public static System.Collections.Generic.List<OadItem> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadItem>();
				// The three string reads are the last in each row, so a wrong string length ends
				// up shifting the ID read of the following row.
				TableInfo info = GameTable.header.tables[42];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadItem();
					item.ID = GameTable.GetInt(ref offset);
					item.itemType = GameTable.GetInt(ref offset);
					item.name = GameTable.GetString(ref offset);
					item.description = GameTable.GetString(ref offset);
					item.icon = GameTable.GetString(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadItem item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadItem Find(System.Predicate<OadItem> match) { return table.Find(match); }
	public static System.Collections.Generic.List<OadItem> FindAll(System.Predicate<OadItem> match) { return table.FindAll(match); }
	public OadItem DeepCopy() { return (OadItem)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadItem);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadItem);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static OadItem Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadMapTable
//
public sealed class OadMapTable {
	/// <summary>
	/// Row of slot 43, the widest row here: 26 reads, 20 GetInt and 6 GetString calls.
	/// </summary>
	public int ID;
	public int needClearStage;
	public string sceneName;
	public int mapIndex;
	public int sort;
	/// <summary>
	/// Three blocks of five ints follow, area1 then area2 then area3. Each block is read as
	/// PositionPoint, MasterMaxCount, MonsterMaxCost, TowerMaxCount, TowerMinCount, so the max
	/// count comes before the min count.
	/// </summary>
	public int area1PositionPoint;
	public int area1MasterMaxCount;
	public int area1MonsterMaxCost;
	public int area1TowerMaxCount;
	public int area1TowerMinCount;
	public int area2PositionPoint;
	public int area2MasterMaxCount;
	public int area2MonsterMaxCost;
	public int area2TowerMaxCount;
	public int area2TowerMinCount;
	public int area3PositionPoint;
	public int area3MasterMaxCount;
	public int area3MonsterMaxCost;
	public int area3TowerMaxCount;
	public int area3TowerMinCount;
	public int mapType;
	public string name;
	public string description;
	public string icon;
	public string mapPrefab;
	public string mapImage;

	static System.Collections.Generic.List<OadMapTable> _table = null;
	public static System.Collections.Generic.List<OadMapTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadMapTable>();
				// The sceneName string is read between needClearStage and mapIndex, and the five
				// trailing strings come after mapType. Any change to that interleaving must be
				// made in the data too.
				TableInfo info = GameTable.header.tables[43];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadMapTable();
					item.ID = GameTable.GetInt(ref offset);
					item.needClearStage = GameTable.GetInt(ref offset);
					item.sceneName = GameTable.GetString(ref offset);
					item.mapIndex = GameTable.GetInt(ref offset);
					item.sort = GameTable.GetInt(ref offset);
					item.area1PositionPoint = GameTable.GetInt(ref offset);
					item.area1MasterMaxCount = GameTable.GetInt(ref offset);
					item.area1MonsterMaxCost = GameTable.GetInt(ref offset);
					item.area1TowerMaxCount = GameTable.GetInt(ref offset);
					item.area1TowerMinCount = GameTable.GetInt(ref offset);
					item.area2PositionPoint = GameTable.GetInt(ref offset);
					item.area2MasterMaxCount = GameTable.GetInt(ref offset);
					item.area2MonsterMaxCost = GameTable.GetInt(ref offset);
					item.area2TowerMaxCount = GameTable.GetInt(ref offset);
					item.area2TowerMinCount = GameTable.GetInt(ref offset);
					item.area3PositionPoint = GameTable.GetInt(ref offset);
					item.area3MasterMaxCount = GameTable.GetInt(ref offset);
					item.area3MonsterMaxCost = GameTable.GetInt(ref offset);
					item.area3TowerMaxCount = GameTable.GetInt(ref offset);
					item.area3TowerMinCount = GameTable.GetInt(ref offset);
					item.mapType = GameTable.GetInt(ref offset);
					item.name = GameTable.GetString(ref offset);
					item.description = GameTable.GetString(ref offset);
					item.icon = GameTable.GetString(ref offset);
					item.mapPrefab = GameTable.GetString(ref offset);
					item.mapImage = GameTable.GetString(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadMapTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadMapTable Find(System.Predicate<OadMapTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<OadMapTable> FindAll(System.Predicate<OadMapTable> match) { return table.FindAll(match); }
	/// <summary>
	/// All fields are ints or strings, so the copy can be changed without touching the cached row.
	/// </summary>
	public OadMapTable DeepCopy() { return (OadMapTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadMapTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadMapTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	public static OadMapTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadMatchingCost
//
public sealed class OadMatchingCost {
	/// <summary>
	/// Row of slot 44, three ints per row.
	/// </summary>
	public int ID;
	public int resourceType;
	public int value;

	static System.Collections.Generic.List<OadMatchingCost> _table = null;
	public static System.Collections.Generic.List<OadMatchingCost> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadMatchingCost>();
				// A count of 0 produces an empty list that is cached like any other, so later
				// accesses return it without rereading until Clear.
				TableInfo info = GameTable.header.tables[44];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadMatchingCost();
					item.ID = GameTable.GetInt(ref offset);
					item.resourceType = GameTable.GetInt(ref offset);
					item.value = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadMatchingCost item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadMatchingCost Find(System.Predicate<OadMatchingCost> match) { return table.Find(match); }
	public static System.Collections.Generic.List<OadMatchingCost> FindAll(System.Predicate<OadMatchingCost> match) { return table.FindAll(match); }
	public OadMatchingCost DeepCopy() { return (OadMatchingCost)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadMatchingCost);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadMatchingCost);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// Returns null when no row has the given ID, so callers must check before reading value.
	/// </summary>
	public static OadMatchingCost Get(int index) {return table.Find(e => e.ID == index);}
}


//
// OadUnitCostTable
//
public sealed class OadUnitCostTable {
	/// <summary>
	/// Row of slot 45, read as int, string, int.
	/// </summary>
	public int ID;
	public string type;
	public int cost;

	static System.Collections.Generic.List<OadUnitCostTable> _table = null;
	public static System.Collections.Generic.List<OadUnitCostTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<OadUnitCostTable>();
				// The string read in the middle means the cost read depends on GetString consuming
				// exactly the string's stored bytes.
				TableInfo info = GameTable.header.tables[45];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new OadUnitCostTable();
					item.ID = GameTable.GetInt(ref offset);
					item.type = GameTable.GetString(ref offset);
					item.cost = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(OadUnitCostTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static OadUnitCostTable Find(System.Predicate<OadUnitCostTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<OadUnitCostTable> FindAll(System.Predicate<OadUnitCostTable> match) { return table.FindAll(match); }
	public OadUnitCostTable DeepCopy() { return (OadUnitCostTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(OadUnitCostTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(OadUnitCostTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// The ID is the lookup key; the type string is not searched, so finding a row by type needs
	/// Find with a predicate.
	/// </summary>
	public static OadUnitCostTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// PriceTable
//
public sealed class PriceTable {
	/// <summary>
	/// Row of slot 46: an ID, then two type-and-number pairs read in pair order.
	/// </summary>
	public int ID;
	public int price01Type;
	public int price01Num;
	public int price02Type;
	public int price02Num;

	static System.Collections.Generic.List<PriceTable> _table = null;
	public static System.Collections.Generic.List<PriceTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<PriceTable>();
				// Each pair is read as type first and then number, five GetInt calls per row in
				// all.
				TableInfo info = GameTable.header.tables[46];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new PriceTable();
					item.ID = GameTable.GetInt(ref offset);
					item.price01Type = GameTable.GetInt(ref offset);
					item.price01Num = GameTable.GetInt(ref offset);
					item.price02Type = GameTable.GetInt(ref offset);
					item.price02Num = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(PriceTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static PriceTable Find(System.Predicate<PriceTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<PriceTable> FindAll(System.Predicate<PriceTable> match) { return table.FindAll(match); }
	public PriceTable DeepCopy() { return (PriceTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(PriceTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(PriceTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// A linear scan on each call. Code that looks up many prices can hold onto the returned row
	/// instead of calling Get repeatedly.
	/// </summary>
	public static PriceTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// PropertyTable
//
public sealed class PropertyTable {
	/// <summary>
	/// Row of slot 47, six ints per row. priceID is read last.
	/// </summary>
	public int ID;
	public int gainLevel;
	public int itemSkillID01;
	public int itemSkillID02;
	public int itemSkillID03;
	public int priceID;

	static System.Collections.Generic.List<PropertyTable> _table = null;
	public static System.Collections.Generic.List<PropertyTable> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<PropertyTable>();
				// Reading stops after priceID, and the next row's ID read starts right after it.
				TableInfo info = GameTable.header.tables[47];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new PropertyTable();
					item.ID = GameTable.GetInt(ref offset);
					item.gainLevel = GameTable.GetInt(ref offset);
					item.itemSkillID01 = GameTable.GetInt(ref offset);
					item.itemSkillID02 = GameTable.GetInt(ref offset);
					item.itemSkillID03 = GameTable.GetInt(ref offset);
					item.priceID = GameTable.GetInt(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(PropertyTable item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static PropertyTable Find(System.Predicate<PropertyTable> match) { return table.Find(match); }
	public static System.Collections.Generic.List<PropertyTable> FindAll(System.Predicate<PropertyTable> match) { return table.FindAll(match); }
	public PropertyTable DeepCopy() { return (PropertyTable)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(PropertyTable);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(PropertyTable);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// The first row with the ID wins, and null comes back when none matches.
	/// </summary>
	public static PropertyTable Get(int index) {return table.Find(e => e.ID == index);}
}


//
// RecommendEquip
//
public sealed class RecommendEquip {
	/// <summary>
	/// Row of slot 48: an int, then two strings.
	/// </summary>
	public int ID;
	public string abilityName;
	/// <summary>
	/// This field differs from the class name only in case. The indexer is case-sensitive, so
	/// "recommendEquip" reaches the field while "RecommendEquip" returns null.
	/// </summary>
	public string recommendEquip;

	static System.Collections.Generic.List<RecommendEquip> _table = null;
	public static System.Collections.Generic.List<RecommendEquip> table {
		get {
			if(GameTable.header != null && _table == null) {
				_table = new System.Collections.Generic.List<RecommendEquip>();
				// Slot 48 is the last slot read here. Each row is one GetInt followed by two
				// GetString calls.
				TableInfo info = GameTable.header.tables[48];
				int offset = info.offset;
				for(int i = 0; i < info.count; i++) {
					var item = new RecommendEquip();
					item.ID = GameTable.GetInt(ref offset);
					item.abilityName = GameTable.GetString(ref offset);
					item.recommendEquip = GameTable.GetString(ref offset);
					_table.Add(item);
				}
			}
			return _table;
		}
	}
	public static void Add(RecommendEquip item) { table.Add(item); }
	public static void Clear() { if(_table != null) { _table = null; } }
	public static RecommendEquip Find(System.Predicate<RecommendEquip> match) { return table.Find(match); }
	public static System.Collections.Generic.List<RecommendEquip> FindAll(System.Predicate<RecommendEquip> match) { return table.FindAll(match); }
	public RecommendEquip DeepCopy() { return (RecommendEquip)MemberwiseClone(); }

	//
	// 動的フィールドアクセス
	//
	public object this[string name] {
		get {
			var type = typeof(RecommendEquip);
			var field = type.GetField(name);
			if(field != null) {
				return field.GetValue(this);
			}
			return null;
		}
		set {
			var type = typeof(RecommendEquip);
			var field = type.GetField(name);
			if(field != null) {
				field.SetValue(this, value);
			}
		}
	}

	/// <summary>
	/// Matches ID only; abilityName is not consulted, so searching by it needs Find with a
	/// predicate.
	/// </summary>
	public static RecommendEquip Get(int index) {return table.Find(e => e.ID == index);}
}
}
