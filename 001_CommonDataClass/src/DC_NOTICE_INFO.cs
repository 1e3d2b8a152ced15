/*
 * Holds one maintenance notice and three event notices, each with its own start and end time, plus
 * an update time. Both keys are empty strings and the record reports single data, so it is one
 * shared row that belongs to no account. Clone builds a separate instance holding the same values,
 * so the copy's properties can be reassigned without touching the source.
 */
using System;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_NOTICE_INFO : DataClassRoot
    {
        public string maintenance_notice { get; set; }
        public DateTime mn_start_time { get; set; }
        public DateTime mn_end_time { get; set; }
        public string event_notice1 { get; set; }
        public DateTime en1_start_time { get; set; }
        public DateTime en1_end_time { get; set; }
        public string event_notice2 { get; set; }
        public DateTime en2_start_time { get; set; }
        public DateTime en2_end_time { get; set; }
        public string event_notice3 { get; set; }
        public DateTime en3_start_time { get; set; }
        public DateTime en3_end_time { get; set; }
        public DateTime utime { get; set; }

        public DC_NOTICE_INFO()
        {
            maintenance_notice = "";
            // Every window starts and ends one day before creation, so a new instance has each
            // window already over, with a start equal to its end.
            mn_start_time = DateTime.UtcNow.AddDays(-1);
            mn_end_time = DateTime.UtcNow.AddDays(-1);
            event_notice1 = "";
            en1_start_time = DateTime.UtcNow.AddDays(-1);
            en1_end_time = DateTime.UtcNow.AddDays(-1);
            event_notice2 = "";
            en2_start_time = DateTime.UtcNow.AddDays(-1);
            en2_end_time = DateTime.UtcNow.AddDays(-1);
            event_notice3 = "";
            en3_start_time = DateTime.UtcNow.AddDays(-1);
            en3_end_time = DateTime.UtcNow.AddDays(-1);
            utime = DateTime.UtcNow;
        }

        public DC_NOTICE_INFO Clone()
        {
            // The constructor runs before the initializer, so its default times are computed and
            // then replaced by this instance's values for every property. DateTime values are
            // copied, and strings are immutable, so the two objects stay independent.
            DC_NOTICE_INFO info = new DC_NOTICE_INFO()
            {
                maintenance_notice = this.maintenance_notice,
                mn_start_time = this.mn_start_time,
                mn_end_time = this.mn_end_time,
                event_notice1 = this.event_notice1,
                en1_start_time = this.en1_start_time,
                en1_end_time = this.en1_end_time,
                event_notice2 = this.event_notice2,
                en2_start_time = this.en2_start_time,
                en2_end_time = this.en2_end_time,
                event_notice3 = this.event_notice3,
                en3_start_time = this.en3_start_time,
                en3_end_time = this.en3_end_time,
                utime = this.utime              
            };

            return info;
        }
        /// <summary>
        /// Both keys are the empty string, the value used here when a table has no key.
        /// </summary>
        public override object GetUniqueKey() { return ""; } // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return ""; }
        public override bool GetIsMultipleData() { return false; }
    }
}
