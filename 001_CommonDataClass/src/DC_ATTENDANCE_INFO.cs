using System;

namespace CommonDataClass
{
    /// <summary>
    /// One record per owner.
    /// </summary>
    public sealed class DC_ATTENDANCE_INFO : DataClassRoot
    {
        public long owner_uid { get; set; }
        public int reward_get { get; set; }
        public int mon_cnt { get; set; }
        public int mon_pay_cnt { get; set; }
        public int cont_cnt { get; set; }
        public int accum_cnt { get; set; }
        public int pay_mon { get; set; }
        public string pay_state { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_ATTENDANCE_INFO(long uid_ = 0)
        {
            owner_uid = uid_;
            reward_get = 0;
            mon_cnt = 0;
            // mon_pay_cnt starts at 1, not 0 like the other counters.
            mon_pay_cnt = 1;
            cont_cnt = 0;
            accum_cnt = 0;
            pay_mon = System.DateTime.UtcNow.Month;
            // pay_state starts as 31 '0' characters.
            pay_state = "0000000000000000000000000000000";
            // utime starts two days in the past, so the first login is not seen as the same day or
            // the day after the last check.
            utime = System.DateTime.UtcNow.AddDays(-2);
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
