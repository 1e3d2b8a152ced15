/*
 * Holds one record keyed by the numeric auid, which is returned as both the unique key and the
 * owner key, and it reports itself as single rather than multiple data. The constructor gives
 * every property a non-null default.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_ACCOUNT_AUTH_INFO : DataClassRoot
	{
		public string		aname { get; set; }		// aname
		public string		l_type { get; set; }	// l_type
		public long			auid { get; set; }		// auid
		public string		dtoken { get; set; }	// dtoken
		public int			pp_ver { get; set; }	// pp_ver
		public DateTime		atime { get; set; }		// atime
		public string		del { get; set; }		// del
		public DateTime		dtime { get; set; }		// dtime
		public string		sg_account_info { get; set; }	// sg_account_info

		public DC_ACCOUNT_AUTH_INFO(long uid=0)
		{
			this.aname = string.Empty;
			this.l_type = string.Empty;
			this.auid = uid;
			this.dtoken = string.Empty;
			this.pp_ver = 0;
			// Both timestamps default to the Unix epoch instead of the current time, with
			// DateTimeKind left as Unspecified.
			this.atime = new DateTime( 1970,1,1 );
			this.del = "O";
			this.dtime = new DateTime( 1970,1,1 );
			this.sg_account_info = "{}";
		}

		public override object GetUniqueKey()
		{
			return auid;
		}

		public override object GetOwnerKey()
		{
			return auid;
		}

		public override bool GetIsMultipleData()
		{
			return false;
		}
	}
}
