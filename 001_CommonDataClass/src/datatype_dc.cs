/*
 * Defines a character event enum, three DataClassRoot records and small transcend request shapes.
 * Each record's constructor fills every field with a default, and its overrides report a unique
 * key, an owner key and a true multiple-data flag. TranscendStatUp keeps per-stat point counts in
 * a list. Get_Point reads one stat's count clamped at zero, while Get_UsePoint adds up every count
 * as stored, so the two can disagree when a count is negative.
 */
using System;
using System.Collections.Generic;


namespace CommonDataClass
{
    public enum CharEventType
    {
        NONE = 0,
        CREATE,
        UPGRADE,
        LEVEL_UP,
        TRANSCEND_UP,
        TRANSCEND_STAT_DISTRIBUTE,
        MAX_VALUE
    };


    /// <summary>
    /// Payment record keyed by payload and owned by aname, so several payments can belong to one
    /// owner.
    /// </summary>
    public sealed class DC_CASH_PAYMENT_INFO : DataClassRoot
    {
        public string aname { get; set; }
        public string payload { get; set; }
        public string l_type { get; set; }
        public string sname { get; set; }
        public string cid { get; set; }
        public string srvid { get; set; }
        public string oid { get; set; }
        public string pname { get; set; }
        public string pid { get; set; }
        public int pstate { get; set; }
        public DateTime ptime { get; set; }
        public int rid { get; set; }
        public int gstate { get; set; }
        public DateTime gtime { get; set; }
        public DateTime regdate { get; set; }
        public long auid { get; set; }

        public DC_CASH_PAYMENT_INFO(string name = "", string pload = "")
        {
            aname = name;
            payload = pload;
            l_type = string.Empty;
            sname = string.Empty;
            srvid = string.Empty;
            cid = string.Empty;
            oid = string.Empty;
            pname = string.Empty;
            pid = string.Empty;
            // pstate and gstate both start at 100, matching the constant named in the trailing
            // comments; the three timestamps start at 1970-01-01 instead of DateTime.MinValue.
            pstate = 100; // PayMentResponseData.PURCHASE_STATE_INIT;
            ptime = new DateTime(1970, 1, 1);
            rid = 0;
            gstate = 100; // PayMentResponseData.PURCHASE_STATE_INIT;
            gtime = new DateTime(1970, 1, 1);
            regdate = new DateTime(1970, 1, 1);
            auid = 0;
        }

        /// <summary>
        /// Two records built with the same pload string report equal unique keys.
        /// </summary>
        public override object GetUniqueKey() { return payload; }

        public override object GetOwnerKey() { return aname; }

        public override bool GetIsMultipleData()
        {
            return true;
        }
    };

    public sealed class DC_KAKAO_INFO : DataClassRoot
    {
        public string aname { get; set; }
        public int lv { get; set; }
        public DateTime lalgin { get; set; }
        public int sgid { get; set; }
        public string nickname { get; set; }
        public int totfspointcnt { get; set; }
        public int finvitationcnt { get; set; }
        public int daylimitfinvitationcnt { get; set; }
        public DateTime fddate { get; set; }
        public string fspoint { get; set; }
        public string finvitationreward { get; set; }

        public DC_KAKAO_INFO(string name = "")
        {
            aname = name;
            lv = 1;
            lalgin = new DateTime(1970, 1, 1);
            // sgid starts at -1 and lv at 1, unlike the other numeric fields, which start at 0.
            sgid = -1;
            nickname = string.Empty;
            totfspointcnt = 0;
            finvitationcnt = 0;
            daylimitfinvitationcnt = 0;
            fddate = new DateTime(1970, 1, 1);
            // Both text fields start as the two characters {} rather than an empty string.
            fspoint = "{}";
            finvitationreward = "{}";
        }

        public override object GetUniqueKey() { return aname; }

        public override object GetOwnerKey() { return aname; }

        public override bool GetIsMultipleData()
        {
            return true;
        }
    };

    public sealed class DC_IMAGEPOPUP : DataClassRoot
    {
        public Int64 key { get; set; }
        public Int64 group { get; set; }
        public Int16 type { get; set; }
        public string countryCode { get; set; }
        public DateTime startdate { get; set; }
        public DateTime enddate { get; set; }
        public string imagelink { get; set; }
        public string btlink { get; set; }

        public DC_IMAGEPOPUP(Int64 argkey = 0)
        {
            key = argkey;
            group = 0;
            type = 0;
            countryCode = "";
            // Both dates take the current UTC time at construction, so a new popup's window has
            // zero length until they are set.
            startdate = DateTime.UtcNow;
            enddate = DateTime.UtcNow;
            imagelink = "";
            btlink = "";
        }

        public override object GetUniqueKey() { return key; }

        /// <summary>
        /// Every popup reports the same empty owner key.
        /// </summary>
        public override object GetOwnerKey() { return ""; }

        public override bool GetIsMultipleData()
        {
            return true;
        }
    };

    public class TranscendMasterId
    {
        public int sid;

        public TranscendMasterId()
        {
        }
    }

    public class TranscendReq
    {
        public int sid;
        public int amount;

        public TranscendReq()
        {
        }
    }

    public class TranscendStatUp
    {
        public class StatInfo
        {
            public short stattype;
            public short count;

            public StatInfo()
            {
            }
        }

        public int sid;
        /// <summary>
        /// Initialised at declaration, so the list is empty rather than null until reassigned.
        /// </summary>
        public List<StatInfo> statInfoList = new List<StatInfo>();

        public TranscendStatUp()
        {
        }

        /// <summary>
        /// Find returns only the first entry whose stattype matches, so later duplicates are
        /// ignored. A missing stat yields 0, and a negative count is clamped to 0: an entry with
        /// count -3 returns 0.
        /// </summary>
        public short Get_Point(TranscendStatType type)
        {
            var info = statInfoList.Find(x => x.stattype == (short)type);
            short point = info != null ? info.count : (short)0;

            if (point < 0)
            {
                point = 0;
            }
            return point;
        }

        /// <summary>
        /// The sum is taken as an int without clamping, and duplicate entries all count. Counts 5
        /// and -3 give 2 here, while Get_Point would report 5 and 0.
        /// </summary>
        public int Get_UsePoint()
        {
            int usedpoint = 0;

            foreach (var info in statInfoList)
            {
                usedpoint += info.count;
            }

            return usedpoint;
        }
    }
}
