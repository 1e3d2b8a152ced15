using System;

namespace CommonDataClass
{
    /// <summary>
    /// One record per owner and sid. uids holds the item uids for that sid as a single string.
    /// </summary>
    [Serializable]
    public sealed class DC_ITEM_INDEX : DataClassRoot
    {
        public long owner_uid { get; set; }
        public int sid { get; set; }
        public string uids { get; set; }
        
        // 생성자
        public DC_ITEM_INDEX(long uid_ = 0, int sid_ = 0)
        {
            uids            = "";
            owner_uid       = uid_;
            sid             = sid_;
        }
        public void Initialize(long uid, int sid_, string uids_)
        {
            owner_uid   = uid;
            sid         = sid_;

            uids        = uids_;        
        }





        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return sid; }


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
            // sid 0 marks the record as invalid, the same rule as DC_ITEM.
            if (sid == 0)
                return false;
            return true;
        }
    }
}
