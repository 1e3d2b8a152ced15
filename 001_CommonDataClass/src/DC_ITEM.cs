using System;

namespace CommonDataClass
{
    /// <summary>
    /// serializable
    /// </summary>
    [Serializable]
    public sealed class DC_ITEM : DataClassRoot
    {
        public long uid { get; set; } //DB에 들어가지 않는다.
        public long owner_uid { get; set; }
        public int sid { get; set; }
        public int amount { get; set; }
        public int lv { get; set; }
        public int u_lv { get; set; }
        public int eq_sid { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_ITEM() : this(0, 0) { }
        public DC_ITEM(long auid_, long iuid_ = 0)
        {
            // uid is not stored in the DB, so it has to be assigned when the record is loaded or
            // created.
            uid			= iuid_;
            owner_uid	= auid_;
            sid			= 0;
            amount		= 0;
            lv			= 1;
            u_lv		= 0;
            eq_sid      = 0;
            utime		= DateTime.UtcNow;
        }
        /// <summary>
        /// equippedUid_ is assigned to eq_sid as given. This does not touch
        /// DC_ITEM_INFO.eq_item_uids.
        /// </summary>
        public void Initialize(long iuid_, long ownerUid_, int sid_, int amount_, int level_, int upgradeLevel_, int equippedUid_)
        {
            uid     = iuid_;
            owner_uid = ownerUid_;
            sid     = sid_;

            amount = amount_;
            // An amount of zero or below is raised to 1, so an initialized item always holds at
            // least one.
            if (amount <= 0)
                amount = 1;

            lv      = level_;
            u_lv    = upgradeLevel_;
            eq_sid  = equippedUid_;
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
            // 기획은 아이템 값이 0인 경우는 지워줘야한다라고 말해서 지우는 처리를 하였음.
            if (sid == 0)
                return false;
            // Items with sid 0 are reported invalid, and the storage layer treats them as data to
            // drop.
            return true;
        }
    }
}
