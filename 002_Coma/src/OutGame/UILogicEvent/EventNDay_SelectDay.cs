using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// NDay에서 날짜를 선택했을 때, or 최초 화면 온 후에 initial 구성 마칠 때.
	/// </summary>
	public struct EventNDay_SelectDay : EventData
	{
		/// <summary>
		/// 선택한 Day 번호. 1이상
		/// </summary>
		public int day;

		/// <summary>
		/// Ctor
		/// </summary>
		public EventNDay_SelectDay(int day)
		{
			// Documented as 1 or more, but the value is not checked here.
			this.day = day;
		}
	}
}
