namespace CommonDataClass
{
    /// <summary>
    /// One row per account: unique key and owner key are both a_uid.
    /// </summary>
    public sealed class DC_HISTORY_INFO : DataClassRoot
    {        
        public long a_uid { get; set; }                                 // 계정 uid        
        public int fixed_charge { get; set; }                           // 과금금액(없을경우 0) - IOS
        public int fixed_charge_lt { get; set; }                        // 누적 과금 금액(없을경우 0) - IOS
        public string shop_purchase { get; set; }                       // 상점에서 구매한 아이템

        public DC_HISTORY_INFO(long uid_ = 0)
        {   
            a_uid = uid_;
            fixed_charge = 0;
            fixed_charge_lt = 0;
            // Starts as an empty JSON object, not an empty string, so it can be parsed without a
            // special case.
            shop_purchase = "{}";            
        }

        public override object GetUniqueKey() { return a_uid; }            // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return a_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
