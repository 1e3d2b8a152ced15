/*
 * Records one log entry for an account, with its level, registration time, result code, attack and
 * defence power, and an elo change. Entries are grouped under ownerAuid as the owner key and told
 * apart by auid, with the multiple-data flag set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_ACCOUNT_OAD_LOG : DataClassRoot
    {
        public Int64    ownerAuid   { get; set; }
        public Int64    auid        { get; set; }
        public int      level       { get; set; }
        public DateTime regDate     { get; set; }
        public int      resultCode  { get; set; }
        public int      attackPower { get; set; }
        public int      defencePower{ get; set; }
        public int      eloDelta    { get; set; }
        
        public DC_ACCOUNT_OAD_LOG() : this( 0, 0 ) { }
        /// <summary>
        /// regDate starts at DateTime.MinValue. eloDelta is not assigned here and keeps its default
        /// of 0.
        /// </summary>
        public DC_ACCOUNT_OAD_LOG( Int64 ownerAuid, Int64 auid )
        {
            this.ownerAuid  = ownerAuid;
            this.auid       = auid;
            this.level      = 0;
            this.regDate    = DateTime.MinValue;
            this.resultCode = 0;
            this.attackPower= 0;
            this.defencePower = 0;
        }

		public override object GetUniqueKey()		{ return auid; }
		public override object GetOwnerKey()		{ return ownerAuid; }
		public override bool GetIsMultipleData()	{ return true; }
    } ;
}
