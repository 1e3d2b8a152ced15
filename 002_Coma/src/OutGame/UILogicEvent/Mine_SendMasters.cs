using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 추천 주인공에게 상자를 열어줄 때
	/// </summary>
	public struct Mine_SendMasters : EventData
	{
		/// <summary>
		/// 광산 플레이 시간
		/// </summary>
		public int playTime;

		/// <summary>
		/// Ctor
		/// </summary>
		public Mine_SendMasters(int playTime)
		{
			// Units of playTime are not fixed by this struct.
			this.playTime = playTime;
		}
	}
}
