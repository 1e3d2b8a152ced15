using System;

namespace CommonDataClass
{
    /// <summary>
    /// One record per friend, keyed by f_uid and sorted by it.
    /// </summary>
    [Serializable]
    public sealed class DC_FRIEND : DataClassRoot
    {
        public long f_uid { get; set; }
        public long owner_uid { get; set; }
        public DateTime wp_time { get; set; }
        public DateTime fp_time { get; set; }

        // 생성자
        public DC_FRIEND(long auid_ = 0, long fuid_ = 0)
        {
            owner_uid	= auid_;
            f_uid		= fuid_;
            // Both times start one day in the past, so time checks treat them as a day old on a
            // new friendship.
            wp_time		= DateTime.UtcNow.AddDays(-1);
            fp_time		= DateTime.UtcNow.AddDays(-1);
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return f_uid; }


        /// <summary>
        /// 각 Data의 Owner Uid를 넘겨주세요.
        /// 각 Data Set의 인덱스로 사용됩니다.
        /// </summary>
        public override object GetOwnerKey() { return owner_uid; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return true; }

        /// <summary>
        /// Data를 Unique Key로 정렬할지 그렇지 않을지 정하는 flag
        /// 보통 시간순으로 정렬하는 경우엔 false로
        /// unique key가 정수형일 경우 대부분 true로 세팅
        /// </summary>
        /// <returns></returns>
        public override bool SortByUniqueKey() { return true; }
    }
}
