/*
 * Links a nickname to the account that owns it, together with an update time. The name is the
 * unique key, and the owner key is always empty.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_NICKNAME : DataClassRoot
    {
		public string	name		{ get; set; }
		public Int64	owner_uid	{ get; set; }
        public DateTime utime       { get; set; }

        public DC_NICKNAME() : this ( "" ) { }
        public DC_NICKNAME( string name_ )
        {
			this.name		= name_;
			this.owner_uid	= 0;
			this.utime		= DateTime.UtcNow;
        }

        /// <summary>
        /// Replaces all three fields, so updateTime_ overwrites the UTC timestamp set by the
        /// constructor.
        /// </summary>
        public void Initialize( string nickname_, Int64 ownerAuid_, DateTime updateTime_ )
        {
            this.name       = nickname_;
            this.owner_uid  = ownerAuid_;
            this.utime      = updateTime_;
        }

		public override object GetUniqueKey()		{ return name; }
		public override object GetOwnerKey()		{ return ""; }
		public override bool GetIsMultipleData()	{ return true; }
    }
}
