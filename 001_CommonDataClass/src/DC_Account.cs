/*
 * Defines serializable account records that extend DataClassRoot. Each record reports a unique
 * key, an owner key, and whether one or many records may be stored. DC_SIMPLE_ACCOUNT copies
 * account fields and builds a slash-separated summary string of the user level and three team
 * slots. DC_COMBATPOWER keeps per-slot and other combat power values and restamps utime on every
 * change. The remaining records hold their content as string fields that start as "[]" or "{}"
 * text, with Clear methods where the constructor and a later reset must give the same defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_SIMPLE_ACCOUNT : DataClassRoot
    {
        public string name { get; set; }
        public long owner_uid { get; set; }
        public string profile { get; set; }
        public int cbt_pow { get; set; }
        public int tcl { get; set; }
        public int tss { get; set; }
        public long score { get; set; }
        public string info { get; set; }
        public System.DateTime utime { get; set; }

        /// <summary>
        /// Chains to the keyed constructor with 0, so both constructors share one set of defaults.
        /// </summary>
        public DC_SIMPLE_ACCOUNT() : this(0)
        {
        }

        public DC_SIMPLE_ACCOUNT(long auid_)
        {
            // tcl and tss are not set here and keep 0; an empty info is what Initialize treats as
            // no summary having been built yet.
            name = "";
            owner_uid = auid_;
            profile = "";
            cbt_pow = 0;
            info = "";
            // A new record starts with a score of 1500 rather than 0.
            score = 1500L;
            utime = DateTime.UtcNow;
        }

        /// <summary>
        /// The owner key is an empty string and multiple records are allowed, so records are told
        /// apart only by owner_uid.
        /// </summary>
        public override object GetUniqueKey() { return owner_uid; }

        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }


        /// <summary>
        /// Copies the account fields, then writes info as "level/slot1/slot2/slot3", where each
        /// slot is "sid,lv,star_grade" for the character whose key matches a team slot in chardic.
        /// </summary>
        public void Initialize(DC_ACCOUNT_INFO acci, Dictionary<int, DC_CHAR> chardic)
        {
            this.name = acci.n_name;
            this.owner_uid = acci.uid;
            this.profile = acci.profile;
            this.cbt_pow = acci.cbt_pow;
            this.tcl = acci.tot_chr_lv;
            this.tss = acci.tot_sg_str;

            DC_CHAR dcchar;
            // This check decides between updating the existing summary and building a new one, so
            // the two branches differ in how they fill a missing slot.
            if (info.Length > 0) // 인포가 있다는 것은 이미 데이터가 들어가 있다는 것이다
            {
                // The existing info must have at least four slash-separated parts, or reading
                // strs[3] throws IndexOutOfRangeException; strs[0], the old level, is discarded.
                var strs = info.Split('/');

                //기존 레벨 정보를 가져온 다음 변경된 데이터로 갱신한다.
                var slot1_info = strs[1];
                var slot2_info = strs[2];
                var slot3_info = strs[3];
                // A slot whose character is not in chardic, or any slot when chardic is null,
                // keeps its previous text here instead of being reset to zeros.
                if (chardic != null && chardic.ContainsKey(acci.team_slot1))
                {
                    dcchar = (DC_CHAR)chardic[acci.team_slot1];
                    slot1_info = string.Format("{0},{1},{2}", dcchar.sid, dcchar.lv, dcchar.star_grade);
                }
                if (chardic != null && chardic.ContainsKey(acci.team_slot2))
                {
                    dcchar = (DC_CHAR)chardic[acci.team_slot2];
                    slot2_info = string.Format("{0},{1},{2}", dcchar.sid, dcchar.lv, dcchar.star_grade);
                }
                if (chardic != null && chardic.ContainsKey(acci.team_slot3))
                {
                    dcchar = (DC_CHAR)chardic[acci.team_slot3];
                    slot3_info = string.Format("{0},{1},{2}", dcchar.sid, dcchar.lv, dcchar.star_grade);
                }
                // Example: acci.lv 12, slot1 character sid 101 lv 30 star 5, slots 2 and 3 missing
                // with old text "0,0,0" gives "12/101,30,5/0,0,0/0,0,0".
                info = string.Format("{0}/{1}/{2}/{3}", acci.lv.ToString(), slot1_info, slot2_info, slot3_info);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(acci.lv.ToString() + "/"); //유저 레벨
                if (chardic == null)
                {
                    // With no dictionary, all three slots are zero, giving "lv/0,0,0/0,0,0/0,0,0".
                    sb.Append(string.Format("{0},{1},{2}/{3},{4},{5}/{6},{7},{8}", 0, 0, 0, 0, 0, 0, 0, 0, 0));
                }
                else
                {
                    if (chardic.ContainsKey(acci.team_slot1))
                    {
                        dcchar = (DC_CHAR)chardic[acci.team_slot1];
                        sb.Append(string.Format("{0},{1},{2}/", dcchar.sid, dcchar.lv, dcchar.star_grade));
                    }
                    else
                    {
                        // On a first build, a slot with no matching character is filled with
                        // "0,0,0", so info always has four parts.
                        sb.Append(string.Format("{0},{1},{2}/", 0, 0, 0));
                    }

                    if (chardic.ContainsKey(acci.team_slot2))
                    {
                        dcchar = (DC_CHAR)chardic[acci.team_slot2];
                        sb.Append(string.Format("{0},{1},{2}/", dcchar.sid, dcchar.lv, dcchar.star_grade));
                    }
                    else
                    {
                        sb.Append(string.Format("{0},{1},{2}/", 0, 0, 0));
                    }

                    if (chardic.ContainsKey(acci.team_slot3))
                    {
                        dcchar = (DC_CHAR)chardic[acci.team_slot3];
                        // The third slot has no trailing slash, which keeps the same four-part
                        // layout that the update branch splits on.
                        sb.Append(string.Format("{0},{1},{2}", dcchar.sid, dcchar.lv, dcchar.star_grade));
                    }
                    else
                    {
                        sb.Append(string.Format("{0},{1},{2}", 0, 0, 0));
                    }
                }
                info = sb.ToString();
            }

            // utime is refreshed on every call, whichever branch ran.
            this.utime = DateTime.UtcNow;
        }

        /// <summary>
        /// Unlike the dictionary overload, this overwrites info whether or not it was empty. It
        /// places charinfo after the level exactly as given, without checking that it has three
        /// slots.
        /// </summary>
        public void Initialize(DC_ACCOUNT_INFO acci, string charinfo)
        {
            this.name = acci.n_name;
            this.owner_uid = acci.uid;
            this.profile = acci.profile;
            this.cbt_pow = acci.cbt_pow;
            this.tcl = acci.tot_chr_lv;
            this.tss = acci.tot_sg_str;

            info = string.Format("{0}/{1}", acci.lv, charinfo);

            this.utime = DateTime.UtcNow;
        }
    }

    [Serializable]
    public sealed class DC_AUID_ACCESS_TOKEN : DataClassRoot
    {
        public long a_uid { get; set; }
        public string atoken { get; set; }

        /// <summary>
        /// Chains with zero, leaving an empty token.
        /// </summary>
        public DC_AUID_ACCESS_TOKEN() : this(0x00) { }

        public DC_AUID_ACCESS_TOKEN(long uid)
        {
            a_uid = uid;
            atoken = "";
        }

        /// <summary>
        /// Overwrites both the uid and the token, so the key can change after construction.
        /// </summary>
        public void Intialize(long auid_, string accessToken_)
        {
            a_uid = auid_;
            atoken = accessToken_;
        }

        /// <summary>
        /// The unique key and the owner key are both a_uid, and only one record is allowed.
        /// </summary>
        public override object GetUniqueKey() { return a_uid; }

        public override object GetOwnerKey() { return a_uid; }

        public override bool GetIsMultipleData() { return false; }
    }

    [Serializable]
    public sealed class DC_COMBATPOWER : DataClassRoot
    {
        public long owner_uid { get; set; }
        public int t_s1_cp { get; set; }
        public int t_s2_cp { get; set; }
        public int t_s3_cp { get; set; }
        public int rune_cp { get; set; }
        public int pro_cp { get; set; }
        public int core_cp { get; set; }
        public System.DateTime utime { get; set; }

        /// <summary>
        /// Chains with 0L, so every power value starts at 0 and utime is set to the current UTC
        /// time.
        /// </summary>
        public DC_COMBATPOWER() : this(0L) { }

        public DC_COMBATPOWER(long uid)
        {
            owner_uid = uid;
            t_s1_cp = 0;
            t_s2_cp = 0;
            t_s3_cp = 0;
            rune_cp = 0;
            pro_cp = 0;
            core_cp = 0;
            utime = DateTime.UtcNow;
        }

        public override object GetUniqueKey() { return owner_uid; }

        public override object GetOwnerKey() { return owner_uid; }

        public override bool GetIsMultipleData() { return false; }

        /// <summary>
        /// Replaces all six power values and the owner in one step and restamps utime once.
        /// </summary>
        public void Initialize(long uid, int s1, int s2, int s3, int rune, int pro, int core)
        {
            owner_uid = uid;
            t_s1_cp = s1;
            t_s2_cp = s2;
            t_s3_cp = s3;
            rune_cp = rune;
            pro_cp = pro;
            core_cp = core;
            utime = DateTime.UtcNow;
        }

        /// <summary>
        /// Index 1, 2 or 3 selects the matching team-slot field; for example, index 2 with cp 900
        /// sets t_s2_cp to 900 and returns true. Any other index returns false and leaves both the
        /// values and utime unchanged.
        /// </summary>
        public bool SetMasterCombatPower(int index, int cp)
        {
            switch (index)
            {
                case 1:
                    t_s1_cp = cp;
                    break;
                case 2:
                    t_s2_cp = cp;
                    break;
                case 3:
                    t_s3_cp = cp;
                    break;

                default:
                    return false;
            }
            utime = DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// Each single-value setter also updates utime, so utime tracks the latest change to any
        /// field.
        /// </summary>
        public void SetRuneCombatPower(int cp)
        {
            rune_cp = cp;
            utime = DateTime.UtcNow;
        }

        public void SetPropertyCombatPower(int cp)
        {
            pro_cp = cp;
            utime = DateTime.UtcNow;
        }

        public void SetCoreCombatPower(int cp)
        {
            core_cp = cp;
            utime = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// 아바타 디펜스 상점 관련
    /// </summary>
    [Serializable]
    public sealed class DC_ACCOUNT_OAD_SHOP : DataClassRoot
    {
        public DC_ACCOUNT_OAD_SHOP() : this(0L) { }

        /// <summary>
        /// regDate starts at DateTime.MinValue, not at the current time as in the records above.
        /// </summary>
        public DC_ACCOUNT_OAD_SHOP(long auid)
        {
            this.auid = auid;
            shopRandomOadCard = "[]";
            regDate = DateTime.MinValue;
        }

        /// <summary>
        /// 상점 랜덤 카드
        /// </summary>
        public string shopRandomOadCard { get; set; }

        /// <summary>
        /// 갱신 시간
        /// </summary>
        public DateTime regDate { get; set; }

        /// <summary>
        /// 키 역할
        /// </summary>
        public long auid { get; set; }

        public override object GetUniqueKey() { return auid; }

        /// <summary>
        /// Like the other defence records, it has an empty owner key, allows multiple records, and
        /// is keyed by auid alone.
        /// </summary>
        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }
    }

    /// <summary>
    /// 아바타 디펜스 유저 데이턱ㅌ
    /// </summary>
    [Serializable]
    public sealed class DC_ACCOUNT_OAD : DataClassRoot
    {
        public DC_ACCOUNT_OAD() : this(0L) { }

        /// <summary>
        /// Collection-like fields start as "[]" and the battle settings start as "{}", so none of
        /// them is null after construction.
        /// </summary>
        public DC_ACCOUNT_OAD(long auid)
        {
            this.auid = auid;
            oadCard = "[]";
            oadItem = "[]";
            oadBattleInfoList = "[]";
            oadBattle = "{}";
            oadBuyHistory = "[]";
        }

        /// <summary>
        /// 키 역할
        /// </summary>
        public long auid { get; set; }

        /// <summary>
        /// 카드
        /// </summary>
        public string oadCard { get; set; }

        /// <summary>
        /// 인벤토리
        /// </summary>
        public string oadItem { get; set; }

        /// <summary>
        /// 전투 방식
        /// </summary>
        public string oadBattleInfoList { get; set; }

        /// <summary>
        /// 전투 설정 정보
        /// </summary>
        public string oadBattle { get; set; }


        /// <summary>
        /// 구입 기록
        /// </summary>
        public string oadBuyHistory { get; set; }

        public override object GetUniqueKey() { return auid; }

        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }
    }

    [Serializable]
    public sealed class DC_ACCOUNT_OAD_LAST_MATCHING : DataClassRoot
    {
        public DC_ACCOUNT_OAD_LAST_MATCHING() : this(0L) { }

        /// <summary>
        /// Calling Clear from the constructor makes a new record identical to one that was later
        /// cleared.
        /// </summary>
        public DC_ACCOUNT_OAD_LAST_MATCHING(long auid)
        {
            this.auid = auid;
            Clear();
        }

        public long auid { get; set; }

        /// <summary>
        /// 배틀키
        /// </summary>
        public string battleKey { get; set; }

        /// <summary>
        /// 매칭 어카운트 기록, 리스트에 없는 것만 추가하는 방식
        /// </summary>
        public string lastAuid { get; set; }

        /// <summary>
        /// 매칭 기록
        /// </summary>
        public string lastMatching { get; set; }

        /// <summary>
        /// 초기화 일시
        /// </summary>
        public DateTime regDate { get; set; }

        /// <summary>
        /// Clear resets everything except auid, so a cleared record keeps its key.
        /// </summary>
        public void Clear()
        {
            battleKey = "";
            // lastAuid resets to "[]" while lastMatching resets to an empty string, so the two
            // fields have different empty forms.
            lastAuid = "[]";
            lastMatching = "";
            regDate = DateTime.MinValue;
        }

        public override object GetUniqueKey() { return auid; }

        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }
    }

    [Serializable]
    public sealed class DC_ACCOUNT_OAD_BATTLETARGET : DataClassRoot
    {
        public DC_ACCOUNT_OAD_BATTLETARGET() : this(0L) { }

        /// <summary>
        /// Also defers to Clear, so a new record has target 0, an empty battle key and regDate at
        /// DateTime.MinValue.
        /// </summary>
        public DC_ACCOUNT_OAD_BATTLETARGET(long auid)
        {
            this.auid = auid;
            Clear();
        }

        public long auid { get; set; }

        /// <summary>
        /// 상대 AUID
        /// </summary>
        public long targetAuid { get; set; }
        /// <summary>
        /// 배틀키
        /// </summary>
        public string currentBattleKey { get; set; }

        /// <summary>
        /// 초기화 일시
        /// </summary>
        public DateTime regDate { get; set; }

        /// <summary>
        /// Resets the target and battle key but leaves auid, the record's key, in place.
        /// </summary>
        public void Clear()
        {
            targetAuid = 0L;
            currentBattleKey = "";
            regDate = DateTime.MinValue;
        }

        public override object GetUniqueKey() { return auid; }

        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }
    }

    /// <summary>
    /// 아바타 디펜스 유저 데이턱ㅌ
    /// </summary>
    [Serializable]
    public sealed class DC_ACCOUNT_OAD_PLACEMENT : DataClassRoot
    {
        public DC_ACCOUNT_OAD_PLACEMENT() : this(0L) { }

        /// <summary>
        /// A new placement record has map "[]" and map ID 0.
        /// </summary>
        public DC_ACCOUNT_OAD_PLACEMENT(long auid)
        {
            this.auid = auid;
            map = "[]";
            currentMapId = 0;
        }

        /// <summary>
        /// 키 역할
        /// </summary>
        public long auid { get; set; }

        /// <summary>
        /// 현재 맵 ID
        /// </summary>
        public int currentMapId { get; set; }

        /// <summary>
        /// 맵과 배치 정보
        /// </summary>
        public string map { get; set; }

        public override object GetUniqueKey() { return auid; }

        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData() { return true; }
    }

    [Serializable]
    public sealed class DC_ACCOUNT_GUILD : DataClassRoot
    {
        /// <summary>
        /// Chains with 0, so the key and owner are both 0 until they are set.
        /// </summary>
        public DC_ACCOUNT_GUILD() : this(0) { }

        public DC_ACCOUNT_GUILD(long auid)
        {
            // key and owner_uid both start as the account id, but they are separate properties and
            // can be changed independently later.
            key = auid;
            owner_uid = auid;
            // guilduid starts at 0L; joindate is set when the object is built, not when a guild is
            // joined.
            guilduid = 0L;
            joindate = DateTime.UtcNow;
        }

        public long key { get; set; }
        public long owner_uid { get; set; }
        public long guilduid { get; set; }
        public DateTime joindate { get; set; }

        //data class 멤버 함수들
        //unique key로 사용될 값을 반환
        public override object GetUniqueKey() { return key; }

        //barchart id로 사용될 값을 반환
        public override object GetOwnerKey() { return owner_uid; }

        //여러개의 레코드가 DB에 저장될수 있으면 true, 딱한개만 저장될수 있으면 false
        public override bool GetIsMultipleData() { return false; }

    }
}
