/*
 * Holds one owner's single record of three slot groups, each with a slot value, two uids, a type
 * and a time, plus three mt slots with their own times and a stage key string. The constructor
 * zeroes the six per-slot uids and the three types, stamps every time with the current UTC moment
 * and sets the stage key to empty, so a new record has no null fields. owner_uid serves as both
 * unique and owner key, and the record is not multi-data.
 */
using System;

namespace CommonDataClass
{
    [Serializable]
	public sealed class DC_WARRIOR_PERFORM_INFO : DataClassRoot
	{
        public long owner_uid { get; set; }
        public int slot1 { get; set; }
        public long f1_uid { get; set; }
        public long rq1_uid { get; set; }
        public int s1_type { get; set; }
        public DateTime s1_time { get; set; }
        public int slot2 { get; set; }
        public long f2_uid { get; set; }
        public long rq2_uid { get; set; }
        public int s2_type { get; set; }
        public DateTime s2_time { get; set; }
        public int slot3 { get; set; }
        public long f3_uid { get; set; }
        public long rq3_uid { get; set; }
        public int s3_type { get; set; }
        public DateTime s3_time { get; set; }
        public int mt_slot1 { get; set; }
        public DateTime mt1_time { get; set; }
        public int mt_slot2 { get; set; }
        public DateTime mt2_time { get; set; }
        public int mt_slot3 { get; set; }
        public DateTime mt3_time { get; set; }
        public string mt_stageKey { get; set; }

		// 생성자
		public DC_WARRIOR_PERFORM_INFO(long uid_ = 0)
		{
			owner_uid   = uid_;
		    slot1       = 0;
		    f1_uid      = 0;
		    rq1_uid     = 0;
		    s1_type     = 0;
		    s1_time     = DateTime.UtcNow;
		    // slot2 alone starts at -1 while slot1 and slot3 start at 0, so a fresh record does
		    // not have three identical slot values.
		    slot2       = -1;
		    f2_uid      = 0;
		    rq2_uid     = 0;
		    s2_type     = 0;
		    s2_time     = DateTime.UtcNow;
		    slot3       = 0;
		    f3_uid      = 0;
		    rq3_uid     = 0;
		    s3_type     = 0;
		    s3_time     = DateTime.UtcNow;
            mt_slot1    = 0;
            mt1_time    = DateTime.UtcNow;
            mt_slot2    = 0;
            mt2_time    = DateTime.UtcNow;
            mt_slot3    = 0;
            mt3_time    = DateTime.UtcNow;
            // Empty rather than null, so string operations on it work on a new record.
            mt_stageKey = "";
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return owner_uid; }


        /// <summary>
        /// 각 Data의 Owner Uid를 넘겨주세요.
        /// 각 Data Set의 인덱스로 사용됩니다.
        /// </summary>
        public override object GetOwnerKey() { return owner_uid; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return false; }
    }
}
