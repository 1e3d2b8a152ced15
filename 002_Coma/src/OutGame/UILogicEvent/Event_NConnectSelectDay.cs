using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// NConnect에서 날짜를 선택했을 때, or 최초 화면 온 후에 initial 구성 마칠 때.
	/// </summary>
	public struct Event_NConnectSelectDay : EventData
	{
		/// <summary>
		/// 선택한 Day 번호. 1이상
		/// </summary>
		public int day;

		/// <summary>
		/// Ctor
		/// </summary>
		public Event_NConnectSelectDay(int day)
		{
			// Documented as 1 or more, but the value is not checked here.
			this.day = day;
		}
	}
}
