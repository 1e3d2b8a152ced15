using System;

namespace CommonDataClass
{
    public sealed class DC_MINE_JEWEL_INFO : DataClassRoot
    {
        /// <summary>
        /// One row per account keyed by owner_uid.
        /// </summary>
        public long owner_uid { get; set; }        // n_uid
        public int jewel_level { get; set; }       // jewelLevel
        public string mine_info { get; set; }      // mineInfo

        public DateTime qc_cm_time { get; set; } // 퀵채굴 캐시 횟수 날짜, quickDigCashAmountDate
        public int qc_cm_amount { get; set; }  // 퀵채굴 캐시 횟수, quickDigCashAmount

        public DC_MINE_JEWEL_INFO(long uid = 0)
        {
            owner_uid = uid;
            // Jewel level starts at 1, not 0.
            jewel_level = 1;
            mine_info = "{}";

            // Set a day back so the quick dig cash count for today starts fresh on the first use.
            qc_cm_time = DateTime.UtcNow.AddDays(-1); // 퀵채굴 캐시 횟수 날짜, quickDigCashAmountDate
            qc_cm_amount = 0;   // 퀵채굴 캐시 횟수, quickDigCashAmount
        }



        public override object GetUniqueKey() { return owner_uid; }        // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
