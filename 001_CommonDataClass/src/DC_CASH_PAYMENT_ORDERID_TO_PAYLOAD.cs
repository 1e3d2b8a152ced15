/*
 * Maps a cash payment order id to its payload string. The order id is both the unique key and the
 * owner key, the multiple-data flag is false, and the payload starts empty.
 */
namespace CommonDataClass
{
    public sealed class DC_CASH_PAYMENT_ORDERID_TO_PAYLOAD : DataClassRoot
    {
        public string   oid     { get; set; }
        public string   payload { get; set; }
        public DC_CASH_PAYMENT_ORDERID_TO_PAYLOAD( string orderid = "")
        {
            this.oid            = orderid;
            this.payload        = string.Empty;
        }
        public override object GetUniqueKey() { return oid; }
        public override object GetOwnerKey() { return oid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
