/*
 * Multiple-data event setting keyed by event_id with an empty owner key. detail starts as "[]",
 * while event_id, startdate and day keep their type defaults until set.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_EVENT_NCONNECT_SETTING : DataClassRoot
	{
		public long event_id { get; set; }		// 이벤트 ID
		public DateTime startdate { get; set; }	// 시작일 시간
		public int day { get; set; }			// 일 수
		public string detail { get; set; }		// 보상 정보

		public DC_SERVER_EVENT_NCONNECT_SETTING()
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
