/*
 * Event data that hands an attendance reward list and its reward type to the popup that shows
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Coma.OutGame;
using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 출석보상을 보는 팝업을 여는 이벤트
	/// </summary>
	public struct Attendance_RewardResultOpen : EventData
	{
		/// <summary>
		/// Stored by reference, so the caller's list is not copied.
		/// </summary>
		public List<RewardDropItem> rewardList;

		public Attendance.RewardType rewardType;

		/// <summary>
		/// Ctor
		/// </summary>
		public Attendance_RewardResultOpen(List<RewardDropItem> rewardList, Attendance.RewardType rewardType)
		{
			this.rewardList = rewardList;
			this.rewardType = rewardType;
		}

	}
}
