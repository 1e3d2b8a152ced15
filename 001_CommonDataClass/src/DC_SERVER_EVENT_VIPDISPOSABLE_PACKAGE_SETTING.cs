/*
 * Multiple-data package event setting keyed by event_id with an empty owner key. Only detail gets
 * a constructor default, "[]", so both dates start at DateTime.MinValue.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING : DataClassRoot
	{
		public long event_id { get; set; }
		public DateTime startdate { get; set; }
		public DateTime enddate { get; set; }
		public string detail { get; set; }

		public DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING()
		{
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
