using System;

namespace CommonDataClass
{
	/// <summary>
	/// Global rows keyed by event_id; reward starts as an empty string, not "[]".
	/// </summary>
	public sealed class DC_SERVER_EVENT_FIRST_CHARGE_SETTING : DataClassRoot
	{
		public DC_SERVER_EVENT_FIRST_CHARGE_SETTING()
		{
			// Empty strings rather than null, so readers see no link and no reward.
			this.bglink = "";
			this.reward = "";
		}

		public long event_id { get; set; }			// 이벤트 ID
		public DateTime startdate { get; set; }			// 시작일 시간
		public DateTime enddate { get; set; }			// 종료일 시간
		public string bglink { get; set; }		// 이벤트 페이지 배경 이미지 링크
		public string reward { get; set; }		// 보상 정보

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
