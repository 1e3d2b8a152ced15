/*
 * Multiple-data package event setting keyed by event_id with an empty owner key. The constructor
 * sets cooltime to zero and detail to "[]", and leaves both dates at DateTime.MinValue.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING : DataClassRoot
	{
		public long event_id { get; set; }
		public DateTime startdate { get; set; }
		public DateTime enddate { get; set; }
		public int cooltime { get; set; }
		public string detail { get; set; }

		public DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING()
		{
			this.cooltime = 0;
			this.detail = "[]";
		}

		public override object GetUniqueKey()
		{
			return this.event_id;
		}

		public override object GetOwnerKey()
		{
			return "";
		}

		public override bool GetIsMultipleData()
		{
			return true;
		}
	}
}
