/*
 * Multiple-data fund event setting keyed by event_id with an empty owner key. The constructor
 * defaults detail and detail_buycount to "[]", buycount to zero and comment to empty. price, vip
 * and the dates keep their type defaults.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_OPEN_FUND_EVENT_SETTING : DataClassRoot
	{
		public long event_id { get; set; }
		public DateTime startdate { get; set; }
		public DateTime enddate { get; set; }
		public int price { get; set; }
		public int vip { get; set; }
		public string detail { get; set; }
		public string detail_buycount { get; set; }
		public int buycount { get; set; }
		public string comment	{ get; set; }

		public DC_SERVER_OPEN_FUND_EVENT_SETTING()
		{
			this.detail = "[]";
			this.detail_buycount = "[]";
			this.buycount = 0;
			this.comment = "";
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
