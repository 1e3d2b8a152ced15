/*
 * Stores one row per stage per account: GetUniqueKey returns sid, GetOwnerKey returns a_uid, and
 * multiple data is reported. GetValidData rejects sid 0, which is what the parameterless
 * constructor leaves behind. ResetDailyValue clears only the play and reset counts.
 */
using System;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_STAGE_INFO : DataClassRoot
    {
        public long a_uid { get; set; }
        public int sid { get; set; }
        public int clr_state { get; set; }          // 클리어 여부 : 0-클리어되지 않음 1-클리어
        public int clr_sec { get; set; }            // 클리어 시간
        public int dp_cnt { get; set; }             // 던전 플레이 횟수
        public int dpr_cnt { get; set; }            // 던전 리셋 횟수
        public DateTime utime { get; set; }         // 던전 데이터 업데이트 날짜 - 일일초기화용        

        public DC_STAGE_INFO() : this(0, 0) { }
        public DC_STAGE_INFO(long uid_, int sid_ = 0)
        {
            a_uid = uid_;
            sid = sid_;
            clr_state = 0;
            clr_sec = 0;
            dp_cnt = 0;
            dpr_cnt = 0;
            utime = DateTime.UtcNow;
        }
        /// <summary>
        /// clr_state and clr_sec are kept; only the daily counters go back to zero, and utime takes
        /// the caller's time rather than the current clock.
        /// </summary>
        public void ResetDailyValue(DateTime curUtcTime)
        {
            utime = curUtcTime;
            dp_cnt = 0;
            dpr_cnt = 0;
        }
        public override object GetUniqueKey() { return sid; }
        public override object GetOwnerKey() { return a_uid; }
        public override bool GetIsMultipleData() { return true; }
        public override bool GetValidData()
        {
            if (sid == 0)
                return false;

            return true;
        }
    }
}
