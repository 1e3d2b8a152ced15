/*
 * Holds a record keyed by the aname string, which serves as both unique and owner key, with
 * single-data semantics. The constructor sets aname and a zero auid, and ctime stays at
 * DateTime.MinValue.
 */
using System;

namespace CommonDataClass
{
    public sealed class DC_ACCOUNT_LINKAGE_INFO : DataClassRoot
    {
		public string	aname { get; set; }		// aname
		public long		auid { get; set; }		// auid
		public DateTime	ctime { get; set; }		// ctime

        public DC_ACCOUNT_LINKAGE_INFO(string name="")
        {
			this.aname = name;
			this.auid = 0;
        }

        public override object GetUniqueKey()
        {
            return aname;
        }

        public override object GetOwnerKey()
        {
            return aname;
        }

        public override bool GetIsMultipleData()
        {
            return false;
        }
    }
}
