/*
 * Keeps per-class registries for data classes. The constructor fills a reflection cache holding
 * each name in _classTypeNames with its Type and public properties. Format-version, field-list,
 * property-name and property-type tables stay empty until callers fill them through the Set
 * methods. For an unknown class some getters return null, while GetCurDataClassFormatVersion,
 * GetClassType and GetClassProperties throw instead. CreateObjectByName turns a class name into a
 * new instance through a fixed switch, GetObjectInfo reads the bare type name and the three key
 * values back from any instance, and Instance creates one shared object lazily.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
namespace CommonDataClass
{
    /// <summary>
    /// 게임 데이터 정보들을 클라에서 Object 를 통해 직접적으로 꺼내 사용하던것을 DataClassRoot 클래스를
    /// 통해서 변환 처리하기 위한 클래스
    /// </summary>
    public class GameDataClassUtil
    {
        /// <summary>
        /// Writes through the indexer, so a repeated call for the same class replaces the earlier
        /// version and keeps the last one.
        /// </summary>
        public void SetCurDataClassFormatVersion(string className, int version)
        {
            _curClassFormatVersionDic[className] = version;
        }

        /// <summary>
        /// Throws KeyNotFoundException when no version was ever set for the class, unlike the
        /// getters below that return null.
        /// </summary>
        public int GetCurDataClassFormatVersion(string className)
        {
            return _curClassFormatVersionDic[className];
        }

        /// <summary>
        /// Both dictionaries use Add, so registering the same class name twice throws
        /// ArgumentException and a null name throws ArgumentNullException. The caller's set and map
        /// are stored by reference, so later edits the caller makes to them show up in every
        /// lookup.
        /// </summary>
        public void SetDataClassProperty(string className, HashSet<string> nameset, Dictionary<string, Type> typedic)
        {
            _classPropertyNameDic.Add(className, nameset);
            _classPropertyTypeDic.Add(className, typedic);
        }

        /// <summary>
        /// Returns false both when the class was never registered and when the class lacks the
        /// property, so the two cases look the same.
        /// </summary>
        public bool CheckDataClassContainsPropertyName(string className, string pname)
        {
            HashSet<string> set;
            if (_classPropertyNameDic.TryGetValue(className, out set))
            {
                if (set.Contains(pname))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored set itself, so a caller that changes it changes the registry. Returns
        /// null for an unregistered class.
        /// </summary>
        public HashSet<string> GetDataClassPropertySet(string className)
        {
            HashSet<string> set;
            if (_classPropertyNameDic.TryGetValue(className, out set))
            {
                return set;
            }
            return null;
        }

        /// <summary>
        /// Returns null when either the class or the property is unknown, so callers cannot tell
        /// which lookup failed.
        /// </summary>
        public Type GetDataClassPropertyType(string className, string propertyName)
        {
            Dictionary<string, Type> set;
            Type type;
            if (_classPropertyTypeDic.TryGetValue(className, out set))
            {
                if (set.TryGetValue(propertyName, out type))
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Each key of readlist is a format version written as decimal text, and each value is a
        /// comma-separated field list. For example, the entry "2" to "a,b,c" stores version 2 with
        /// the list a, b, c.
        /// </summary>
        public void SetDataClassFormat(string className, Dictionary<string, string> readlist)
        {
            foreach (KeyValuePair<string, string> pair in readlist)
            {
                // Convert.ToInt32 throws FormatException on a non-numeric key. Entries already
                // handled earlier in the loop stay stored, because nothing is undone.
                int formatVersion = Convert.ToInt32(pair.Key);
                string proplist = pair.Value;
                // Split neither drops empty entries nor trims, so "a,,b" gives three fields
                // including an empty one, and "a, b" keeps the leading space on " b".
                string[] splitlist = proplist.Split(',');
                List<string> flist = new List<string>();
                foreach (string s in splitlist)
                {
                    flist.Add(s);
                }
                // Versions accumulate per class across calls, and Add throws ArgumentException
                // when the same version is loaded twice for one class.
                if (_classFormatDic.ContainsKey(className))
                {
                    Dictionary<int, List<string>> set = _classFormatDic[className];
                    set.Add(formatVersion, flist);
                }
                else
                {
                    Dictionary<int, List<string>> set = new Dictionary<int, List<string>>();
                    set.Add(formatVersion, flist);
                    _classFormatDic.Add(className, set);
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, or null when either the class or the version is absent.
        /// </summary>
        public List<string> GetDataClassFormat(string className, int fversion)
        {
            if (_classFormatDic.ContainsKey(className))
            {
                Dictionary<int, List<string>> set = _classFormatDic[className];

                if (set.ContainsKey(fversion))
                    return set[fversion];
            }
            return null;
        }

        /// <summary>
        /// The string switch matches ordinally and is case-sensitive, so "dc_char" fails where
        /// "DC_CHAR" succeeds. The switch is kept apart from _classTypeNames, so a class listed
        /// there but missing here still throws, and a new data class needs an entry in both.
        /// </summary>
        public DataClassRoot CreateObjectByName(string name)
        {
            DataClassRoot data = null;
            switch (name)
            {
                case "DC_HISTORY_INFO":
                    data = new DC_HISTORY_INFO();
                    break;
                case "DC_MINE_JEWEL_INFO":
                    data = new DC_MINE_JEWEL_INFO();
                    break;
                case "DC_ROAD_OF_TEST_INFO":
                    data = new DC_ROAD_OF_TEST_INFO();
                    break;
                case "DC_CLIENT_REDIRECT_INFO":
                    data = new DC_CLIENT_REDIRECT_INFO();
                    break;
                case "DC_SERVER_OPEN_NDAY_EVENT_SETTING":
                    data = new DC_SERVER_OPEN_NDAY_EVENT_SETTING();
                    break;
                case "DC_TUTORIAL_INFO":
                    data = new DC_TUTORIAL_INFO();
                    break;
                case "DC_NOTICE_INFO":
                    data = new DC_NOTICE_INFO();
                    break;
                case "DC_PAST_PROCESS_INFO":
                    data = new DC_PAST_PROCESS_INFO();
                    break;
                case "DC_ACCESS_INFO":
                    data = new DC_ACCESS_INFO();
                    break;
                case "DC_GLOBAL_ACCOUNT_INFO":
                    data = new DC_GLOBAL_ACCOUNT_INFO();
                    break;
                case "DC_LOGIN_INFO":
                    data = new DC_LOGIN_INFO();
                    break;
                case "DC_NEWCNT_INFO":
                    data = new DC_NEWCNT_INFO();
                    break;
                case "DC_ACCOUNT_INFO":
                    data = new DC_ACCOUNT_INFO();
                    break;
                case "DC_RANKING_WAR_INFO":
                    data = new DC_RANKING_WAR_INFO();
                    break;
				case "DC_NICKNAME":
					data = new DC_NICKNAME();
					break;
				case "DC_SIMPLE_ACCOUNT":
					data = new DC_SIMPLE_ACCOUNT();
					break;
				case "DC_AUID_ACCESS_TOKEN":
					data = new DC_AUID_ACCESS_TOKEN();
					break;
				case "DC_CHAR":
                    data = new DC_CHAR();
                    break;
                case "DC_CHAR_PARTS":
                    data = new DC_CHAR_PARTS();
                    break;
                case "DC_ENCRYPTION_KEY":
                    data = new DC_ENCRYPTION_KEY();
                    break;
                case "DC_ITEM_INFO":
                    data = new DC_ITEM_INFO();
                    break;
                case "DC_ITEM":
                    data = new DC_ITEM();
                    break;
                case "DC_ITEM_INDEX":
                    data = new DC_ITEM_INDEX();
                    break;
                case "DC_MAIL":
                    data = new DC_MAIL();
                    break;
                case "DC_MAIL_SETTING":
                    data = new DC_MAIL_SETTING();
                    break;
                case "DC_RUNE":
                    data = new DC_RUNE();
                    break;
                case "DC_CORE":
                    data = new DC_CORE();
                    break;
                case "DC_CORE_PARTS":
                    data = new DC_CORE_PARTS();
                    break;
                case "DC_SERVER_GROUP_INFO":
                    data = new DC_SERVER_GROUP_INFO();
                    break;
                case "DC_STAGE_INFO":
                    data = new DC_STAGE_INFO();
                    break;
                case "DC_ABYSS_NEST_INFO":
                    data = new DC_ABYSS_NEST_INFO();
                    break;
                case "DC_CHAOS_FOREST_INFO":
                    data = new DC_CHAOS_FOREST_INFO();
                    break;
                case "DC_SENT_FRIEND_REQ":
                    data = new DC_SENT_FRIEND_REQ();
                    break;
                case "DC_RECV_FRIEND_REQ":
                    data = new DC_RECV_FRIEND_REQ();
                    break;
                case "DC_FRIEND":
                    data = new DC_FRIEND();
                    break;
                case "DC_FRIEND_INFO":
                    data = new DC_FRIEND_INFO();
                    break;
                case "DC_WARRIOR_PERFORM_INFO":
                    data = new DC_WARRIOR_PERFORM_INFO();
                    break;
                case "DC_RECV_WARRIOR_PERFORM_REQ":
                    data = new DC_RECV_WARRIOR_PERFORM_REQ();
                    break;
                case "DC_ATTENDANCE_INFO":
                    data = new DC_ATTENDANCE_INFO();
                    break;
                case "DC_MISSION_INFO":
                    data = new DC_MISSION_INFO();
                    break;
                case "DC_ANTI_HACK":
                    data = new DC_ANTI_HACK();
                    break;
                case "DC_PUBLISHER_INFO":
                    data = new DC_PUBLISHER_INFO();
                    break;
                case "DC_COMBATPOWER":
                    data = new DC_COMBATPOWER();
                    break;
                case "DC_CHAPTER_INFO":
                    data = new DC_CHAPTER_INFO();
                    break;
                case "DC_EVENT_LEVELUP_SETTING":
                    data = new DC_EVENT_LEVELUP_SETTING();
                    break;
                case "DC_EVENT_RECORD":
                    data = new DC_EVENT_RECORD();
                    break;
                case "DC_EVENT_LOTTERY_SETTING":
                    data = new DC_EVENT_LOTTERY_SETTING();
                    break;
                case "DC_EVENT_GUNSHOOT_SETTING":
                    data = new DC_EVENT_GUNSHOOT_SETTING();
                    break;
                case "DC_SERVER_OPEN_FUND_EVENT_SETTING":
                    data = new DC_SERVER_OPEN_FUND_EVENT_SETTING();
                    break;
                case "DC_SERVER_EVENT_NCONNECT_SETTING":
                    data = new DC_SERVER_EVENT_NCONNECT_SETTING();
                    break;
                case "DC_SERVER_EVENT_KEEPCONNECT_SETTING":
                    data = new DC_SERVER_EVENT_KEEPCONNECT_SETTING();
                    break;
                case "DC_SERVER_EVENT_FIRST_CHARGE_SETTING":
                    data = new DC_SERVER_EVENT_FIRST_CHARGE_SETTING();
                    break;
                case "DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING":
                    data = new DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING();
                    break;
                case "DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING":
                    data = new DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING();
                    break;
                case "DC_NOTICE_BOARD":
                    data = new DC_NOTICE_BOARD();
                    break;
                case "DC_ACCOUNT_LINKAGE_INFO":
                    data = new DC_ACCOUNT_LINKAGE_INFO();
                    break;
				case "DC_ACCOUNT_AUTH_INFO":
					data = new DC_ACCOUNT_AUTH_INFO();
					break;
				case "DC_GUILD":
					data = new DC_GUILD();
					break;
				case "DC_GUILD_MEMBER":
					data = new DC_GUILD_MEMBER();
					break;
				case "DC_GUILD_NAME":
					data = new DC_GUILD_NAME();
					break;
				case "DC_ACCOUNT_GUILD":
					data = new DC_ACCOUNT_GUILD();
					break;
				case "DC_ACCOUNT_GUILD_JOIN_REQ":
					data = new DC_ACCOUNT_GUILD_JOIN_REQ();
					break;
				case "DC_GUILD_JOIN_REQ":
					data = new DC_GUILD_JOIN_REQ();
					break;
				case "DC_GUILD_LOG":
					data = new DC_GUILD_LOG();
					break;
				case "DC_CASH_PAYMENT_ORDERID_TO_PAYLOAD":
					data = new DC_CASH_PAYMENT_ORDERID_TO_PAYLOAD();
					break;
				case "DC_CASH_PAYMENT_INFO":
					data = new DC_CASH_PAYMENT_INFO();
					break;
				case "DC_KAKAO_INFO":
					data = new DC_KAKAO_INFO();
					break;
				case "DC_IMAGEPOPUP":
					data = new DC_IMAGEPOPUP();
					break;
				case "DC_EVENT_HOTSALE_SETTING":
					data = new DC_EVENT_HOTSALE_SETTING();
					break;
				case "DC_EVENT_PERICHARGECONSUME_SETTING":
					data = new DC_EVENT_PERICHARGECONSUME_SETTING();
					break;
				case "DC_ACCOUNT_OAD":
					data = new DC_ACCOUNT_OAD();
					break;
				case "DC_ACCOUNT_OAD_SHOP":
					data = new DC_ACCOUNT_OAD_SHOP();
					break;
				case "DC_ACCOUNT_OAD_LOG":
					data = new DC_ACCOUNT_OAD_LOG();
					break;
				case "DC_ACCOUNT_OAD_PLACEMENT":
					data = new DC_ACCOUNT_OAD_PLACEMENT();
					break;
				case "DC_ACCOUNT_OAD_BATTLETARGET":
					data = new DC_ACCOUNT_OAD_BATTLETARGET();
					break;
				case "DC_OAD_REWARD":
					data = new DC_OAD_REWARD();
					break;
				case "DC_ACCOUNT_OAD_LAST_MATCHING":
					data = new DC_ACCOUNT_OAD_LAST_MATCHING();
					break;
				case "DC_STAGE_MASTER_SLOT_INFO":
					data = new DC_STAGE_MASTER_SLOT_INFO();
					break;
				default:
                    // Throws a plain System.Exception whose message contains the unknown name, so
                    // callers cannot catch a narrower exception type.
                    throw (new Exception(string.Format("Exception: {0} {1}", "", name)));
            }
            return data;
        }

        /// <summary>
        /// No exception escapes: any failure, such as a null obj or a key method that throws, sets
        /// every out value to null or false and returns false.
        /// </summary>
        public bool GetObjectInfo(DataClassRoot obj, out string typeName, out object uniqueKey, out object ownerKey, out bool isMultipleData)
        {
            try
            {
                typeName = obj.GetType().ToString();
                // ToString on the Type gives the namespace-qualified name, and cutting after the
                // last dot leaves the bare class name, for example CommonDataClass.DC_CHAR becomes
                // DC_CHAR. With no dot present, LastIndexOf returns -1 and the whole string is
                // kept.
                typeName = typeName.Substring(typeName.LastIndexOf(".") + 1);
                uniqueKey = obj.GetUniqueKey();
                ownerKey = obj.GetOwnerKey();
                isMultipleData = obj.GetIsMultipleData();
                return true;
            }
            catch
            {
                typeName = null;
                uniqueKey = null;
                ownerKey = null;
                isMultipleData = false;
                return false;
            }
        }


        /// <summary>
        /// Name-to-Type cache written only by the constructor and read by GetClassType.
        /// </summary>
        private Dictionary<string, Type> _classTypeDic = new Dictionary<string, Type>();
        /// <summary>
        /// Property arrays per class, filled alongside _classTypeDic and read by
        /// GetClassProperties, which hands out the cached array itself.
        /// </summary>
        private Dictionary<string, PropertyInfo[]> _classPropertyInfoDic = new Dictionary<string, PropertyInfo[]>();
        /// <summary>
        /// Current format version per class, written by SetCurDataClassFormatVersion.
        /// </summary>
        private Dictionary<string, int> _curClassFormatVersionDic = new Dictionary<string, int>();
        /// <summary>
        /// Maps a class name to format versions, each with its ordered field list, built by
        /// SetDataClassFormat.
        /// </summary>
        private Dictionary<string, Dictionary<int, List<string>>> _classFormatDic = new Dictionary<string, Dictionary<int, List<string>>>();
        /// <summary>
        /// Property-name set per class, written together with _classPropertyTypeDic by
        /// SetDataClassProperty.
        /// </summary>
        private Dictionary<string, HashSet<string>> _classPropertyNameDic = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Property-name-to-Type map per class, paired with _classPropertyNameDic.
        /// </summary>
        private Dictionary<string, Dictionary<string, Type>> _classPropertyTypeDic
            = new Dictionary<string, Dictionary<string, Type>>();

        /// <summary>
        /// Drives the constructor's reflection cache. The list is public and mutable, but edits
        /// after construction do not reach the dictionaries already filled.
        /// </summary>
        public List<String> _classTypeNames = new List<string>()
        {
            "DC_HISTORY_INFO",
            "DC_NOTICE_INFO",
            "DC_GLOBAL_ACCOUNT_INFO",
            "DC_ACCESS_INFO",
            "DC_NICKNAME",
            "DC_AUID_ACCESS_TOKEN",
            "DC_ENCRYPTION_KEY",
            "DC_SERVER_GROUP_INFO",
            "DC_MAIL_SETTING",
            "DC_EVENT_LEVELUP_SETTING",
            "DC_EVENT_LOTTERY_SETTING",
            "DC_EVENT_GUNSHOOT_SETTING",
            "DC_LOGIN_INFO",
            "DC_NEWCNT_INFO",
            "DC_ACCOUNT_INFO",
            "DC_RANKING_WAR_INFO",
            "DC_SIMPLE_ACCOUNT",
            "DC_CHAR",
            "DC_CHAR_PARTS",
            "DC_ITEM_INFO",
            "DC_ITEM",
            "DC_ITEM_INDEX",
            "DC_MAIL",
            "DC_RUNE",
            "DC_CORE",
            "DC_CORE_PARTS",
            "DC_STAGE_INFO",
            "DC_ABYSS_NEST_INFO",
            "DC_CHAOS_FOREST_INFO",
            "DC_SENT_FRIEND_REQ",
            "DC_RECV_FRIEND_REQ",
            "DC_FRIEND",
            "DC_FRIEND_INFO",
            "DC_WARRIOR_PERFORM_INFO",
            "DC_RECV_WARRIOR_PERFORM_REQ",
            "DC_ATTENDANCE_INFO",
            "DC_MISSION_INFO",
            "DC_PAST_PROCESS_INFO",
            "DC_ANTI_HACK",
            "DC_PUBLISHER_INFO",
            "DC_COMBATPOWER",
            "DC_CHAPTER_INFO",
            "DC_EVENT_RECORD",
            "DC_TUTORIAL_INFO",
            "DC_SERVER_OPEN_NDAY_EVENT_SETTING",
            "DC_SERVER_OPEN_FUND_EVENT_SETTING",
            "DC_SERVER_EVENT_NCONNECT_SETTING",
            "DC_SERVER_EVENT_KEEPCONNECT_SETTING",
            "DC_SERVER_EVENT_FIRST_CHARGE_SETTING",
            "DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING",
            "DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING",
            "DC_NOTICE_BOARD",
            "DC_CLIENT_REDIRECT_INFO",

            "DC_ACCOUNT_LINKAGE_INFO",
			"DC_ACCOUNT_AUTH_INFO",
			"DC_ACCOUNT_GUILD",
			"DC_ACCOUNT_GUILD_JOIN_REQ",
			"DC_GUILD",
			"DC_GUILD_MEMBER",
			"DC_GUILD_NAME",
			"DC_GUILD_JOIN_REQ",
			"DC_GUILD_LOG",
			"DC_ROAD_OF_TEST_INFO",
			"DC_CASH_PAYMENT_ORDERID_TO_PAYLOAD",
			"DC_CASH_PAYMENT_INFO",
			"DC_MINE_JEWEL_INFO",
			"DC_KAKAO_INFO",
			"DC_IMAGEPOPUP",
			"DC_EVENT_HOTSALE_SETTING",
			"DC_EVENT_PERICHARGECONSUME_SETTING",
			"DC_ACCOUNT_OAD",
			"DC_ACCOUNT_OAD_SHOP",
			"DC_ACCOUNT_OAD_LOG",
			"DC_ACCOUNT_OAD_PLACEMENT",
			"DC_ACCOUNT_OAD_BATTLETARGET",
			"DC_OAD_REWARD",
			"DC_ACCOUNT_OAD_LAST_MATCHING",
			"DC_STAGE_MASTER_SLOT_INFO"
		};

        /// <summary>
        /// The constructor is public, so code can build extra instances besides Instance. Each one
        /// repeats the reflection work and starts with empty tables for the Set methods.
        /// </summary>
        public GameDataClassUtil()
        {
            foreach (string cname in _classTypeNames)
            {
                // Type.GetType with this assembly-qualified name returns null when no such type is
                // found, and the next line then throws NullReferenceException. Every listed name
                // must therefore resolve, or construction fails.
                Type type = System.Type.GetType(string.Format("CommonDataClass.{0},CommonDataClass", cname));
                _classTypeDic[cname] = type;
                // GetProperties returns the public properties, and caching the array once per
                // class lets later lookups skip reflection.
                _classPropertyInfoDic[cname] = type.GetProperties();
            }
        }

        /// <summary>
        /// Returns null for a null name but throws a plain Exception for a name that is not in the
        /// cache.
        /// </summary>
        public Type GetClassType(string className)
        {
            if (className == null)
                return null;
            if (_classTypeDic.ContainsKey(className))
            {
                return _classTypeDic[className];
            }
            throw (new Exception(string.Format("Exception: {0} {1}", "", className)));
        }
        /// <summary>
        /// Same contract as GetClassType. The returned array is the cached one, so writing into it
        /// changes what later callers receive.
        /// </summary>
        public PropertyInfo[] GetClassProperties(string className)
        {
            if (className == null)
                return null;
            if (_classPropertyInfoDic.ContainsKey(className))
            {
                return _classPropertyInfoDic[className];
            }
            throw (new Exception(string.Format("Exception: {0} {1}", "", className)));
        }

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the instance exists, and
        /// the inner test inside the lock stops two racing threads from each building one.
        /// </summary>
        public static GameDataClassUtil Instance
        {
            get
            {
                if (_singletonInstance == null)
                {
                    lock (_singletonLock)
                    {
                        if (_singletonInstance == null)
                        {
                            // Builds into a local first and publishes only after the constructor
                            // finishes. Through the volatile field, other threads never see a
                            // half-built object, and if the constructor throws, the field stays
                            // null and the next access tries again.
                            GameDataClassUtil newUtil = new GameDataClassUtil();
                            _singletonInstance = newUtil;
                        }
                    }
                }
                return _singletonInstance;
            }
        }
        /// <summary>
        /// Lock object used only by Instance to guard the creation step.
        /// </summary>
        private static object _singletonLock = new object();
        private static volatile GameDataClassUtil _singletonInstance = null;
    }
}
