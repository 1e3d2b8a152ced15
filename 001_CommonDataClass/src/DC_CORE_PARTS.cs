/*
 * Tracks an amount of one core part kind, keyed by sid under owner_uid, with the multiple-data
 * flag set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_CORE_PARTS : DataClassRoot
    {
        public Int64 owner_uid      { get; set; }
        public Int32 sid            { get; set; }
        public Int32 amount         { get; set; }

        public DC_CORE_PARTS() : this ( ownerAuid_: 0, sid_: 0 ) { }
        /// <summary>
        /// Unlike the similar classes, both arguments are required here. The parameterless form
        /// passes 0 for each by name.
        /// </summary>
        public DC_CORE_PARTS( Int64 ownerAuid_, Int32 sid_ )
        {
            this.owner_uid	        = ownerAuid_;
            this.sid		        = sid_;

            this.amount             = 0;
        }

        /// <summary>
        /// Only owner and sid change here. amount keeps whatever value it already had.
        /// </summary>
        public void Initialize( Int64 ownerAuid_, Int32 sid_ )
        {
            this.owner_uid	= ownerAuid_;
            this.sid		= sid_;
        }

        public override object GetUniqueKey()		{ return sid; }
        public override object GetOwnerKey()		{ return owner_uid; }
        public override bool GetIsMultipleData()	{ return true; }
    }
}
