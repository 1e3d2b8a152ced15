using System;

namespace CommonDataClass
{
    /// <summary>
    /// Keyed by from_uid, so one record per sender for each owner.
    /// </summary>
    [Serializable]
    public sealed class DC_RECV_FRIEND_REQ : DataClassRoot
    {
        public long from_uid { get; set; }
        public string from_n_name { get; set; }
        public int from_lv { get; set; }
        public long owner_uid { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_RECV_FRIEND_REQ(long auid_ = 0, long fuid_ = 0)
        {
            // owner_uid is the recipient and from_uid is the sender.
            owner_uid	= auid_;
            from_uid	= fuid_;
            from_n_name = "";
            from_lv		= 0;
            utime		= DateTime.UtcNow;
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return from_uid; }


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
