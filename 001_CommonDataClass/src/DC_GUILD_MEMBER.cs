using System;

namespace CommonDataClass
{
    /// <summary>
    /// One row per member, keyed by auid and grouped under guilduid as the owner key, so a guild
    /// holds many rows.
    /// </summary>
    [Serializable]
    public sealed class DC_GUILD_MEMBER : DataClassRoot
    {
        public long guilduid { get; set; }
        public long auid { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public int contribute { get; set; }
        public System.DateTime regdate { get; set; }
        
        public DC_GUILD_MEMBER() : this(0L) 
        {}

        public DC_GUILD_MEMBER(long auid_)
        {
            guilduid = 0L;
            auid = auid_;
            name = "";
            level = 0;
            contribute = 0;
            // regdate is set when the object is built, not when guilduid is assigned.
            regdate = DateTime.UtcNow;
        }

        //data class 멤버 함수들
        //unique key로 사용될 값을 반환
        public override object GetUniqueKey() { return auid; }

        //barchart id로 사용될 값을 반환
        public override object GetOwnerKey() { return guilduid; }

        //여러개의 레코드가 DB에 저장될수 있으면 true, 딱한개만 저장될수 있으면 false
        public override bool GetIsMultipleData() { return true; }
    }
}
