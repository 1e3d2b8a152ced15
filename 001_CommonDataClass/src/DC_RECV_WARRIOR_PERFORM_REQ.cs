using System;

namespace CommonDataClass
{
    /// <summary>
    /// Keyed by its own uid, so one owner can hold several requests from the same f_uid.
    /// </summary>
    [Serializable]
    public sealed class DC_RECV_WARRIOR_PERFORM_REQ : DataClassRoot
    {
        public long uid { get; set; }
        public long f_uid { get; set; }
        public long owner_uid { get; set; }
        public int type { get; set; }
        public int chr_sid { get; set; }
        public int confirm { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_RECV_WARRIOR_PERFORM_REQ(long auid_ = 0, long uid_ = 0)
        {
            // f_uid, type and chr_sid start at 0, so a freshly made request reports invalid until
            // chr_sid is set.
            uid			= uid_;
            owner_uid	= auid_;
            f_uid		= 0;
            type		= 0;
            chr_sid		= 0;
            confirm		= 0;
            utime		= DateTime.UtcNow;
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return uid; }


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
        /// Data가 유죄인지 무죄인지
        /// 유죄인 경우 true
        /// 무죄인 경우 (무시해야될 데이터) false
        /// 무시해야될 데이터는 추후 기회가 된다면 User Context에 보관하도록 합시다.
        /// </summary>
        /// <returns></returns>
        public override bool GetValidData()
        {
            // chr_sid 0 marks the request invalid, and the storage layer skips it.
            if(chr_sid == 0)
                return false;
            return true;
        }
    }
}
