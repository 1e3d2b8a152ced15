/*
 * Tracks an amount of one rune kind, keyed by sid under owner_uid, with the multiple-data flag
 * set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_RUNE : DataClassRoot
    {
        public Int64 owner_uid      { get; set; }
        public Int32 sid            { get; set; }
        public Int32 amount         { get; set; }

        /// <summary>
        /// Passes owner 0 and relies on the default sid of 0.
        /// </summary>
        public DC_RUNE() : this ( uid_: 0 ) { }
        public DC_RUNE( Int64 uid_, Int32 sid_ = 0 )
        {
            this.owner_uid      = uid_;
            this.sid            = sid_;

            this.amount         = 0;
        }

        /// <summary>
        /// Sets owner and sid only. amount keeps its current value, which is 0 right after
        /// construction.
        /// </summary>
        public void Initialize( Int64 ownerAuid_, Int32 sid_ )
        {
            this.owner_uid  = ownerAuid_;
            this.sid        = sid_;
        }

        public override object GetUniqueKey()       { return sid; }
        public override object GetOwnerKey()        { return owner_uid; }
        public override bool GetIsMultipleData()    { return true; }
    }
}
