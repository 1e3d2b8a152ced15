/*
 * Multiple-data event setting keyed by event_id with an empty owner key. Only detail gets a
 * default, "[]". event_id and both dates keep their type defaults until they are assigned.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_EVENT_KEEPCONNECT_SETTING : DataClassRoot
	{
		public long event_id { get; set; }			// 이벤트 ID
		public DateTime startdate { get; set; }		// 시작 시간
		public DateTime enddate { get; set; }			// 종료 시간
		public string detail { get; set; }			// 보상 정보

		public DC_SERVER_EVENT_KEEPCONNECT_SETTING()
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
