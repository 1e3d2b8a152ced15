/*
 * Counts one kind of part, identified by sid, held by one owner. owner_uid is the owner key and
 * sid is the unique key, and the multiple-data flag is set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_CHAR_PARTS : DataClassRoot
    {
        public Int64 owner_uid      { get; set; }
        public Int32 sid            { get; set; }
        public Int32 amount         { get; set; }

        /// <summary>
        /// Chains with a named argument, which gives owner 0 and, through the default, sid 0.
        /// amount always starts at 0.
        /// </summary>
        public DC_CHAR_PARTS() : this ( uid_: 0 ) { }
        public DC_CHAR_PARTS( Int64 uid_, Int32 sid_ = 0 )
        {
            this.owner_uid      = uid_;
            this.sid            = sid_;

            this.amount         = 0;
        }

        public void Initialize( Int64 ownerAuid_, Int32 sid_, Int32 amount_ )
        {
            this.owner_uid  = ownerAuid_;
            this.sid        = sid_;
            this.amount     = amount_;
        }

        public override object GetUniqueKey()       { return sid; }
        public override object GetOwnerKey()        { return owner_uid; }
        public override bool GetIsMultipleData()    { return true; }
    }
}
