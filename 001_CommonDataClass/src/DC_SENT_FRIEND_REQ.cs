using System;

namespace CommonDataClass
{
    /// <summary>
    /// One record per target, keyed by t_uid within the owner's set, so a second request to the
    /// same target shares that key.
    /// </summary>
    [Serializable]
    public sealed class DC_SENT_FRIEND_REQ : DataClassRoot
    {
        public long t_uid { get; set; }
        public string t_n_name { get; set; }
        public int t_lv { get; set; }
        public long owner_uid { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_SENT_FRIEND_REQ(long auid_ = 0, long tuid_ = 0)
        {
            // owner_uid is the sender and t_uid is the recipient.
            owner_uid	= auid_;
            t_uid		= tuid_;
            t_n_name	= "";
            t_lv		= 0;
            utime		= DateTime.UtcNow;
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return t_uid; }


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
    }
}
