using System.Collections.Generic;
using UnityEngine;
using Coma.OutGame;
using CommonDataClass;
using Coma.Data;
using Newtonsoft.Json.Linq;
using Coma.Data.Server;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 미션보상받기 직후
	/// </summary>
	public struct Mission_RewardResultOpen : EventData
	{
		/// <summary>
		/// 미션ID
		/// </summary>
		public int missionID;

		/// <summary>
		/// 서버로부터 받은 아이템
		/// </summary>
		public List<RewardDropItem> reward_drop_item;

		/// <summary>
		/// Ctor
		/// </summary>
		public Mission_RewardResultOpen(int missionID, JToken reward_drop_item)
		{
			this.missionID = missionID;
			// A null token leaves reward_drop_item null rather than an empty list; ToObject throws
			// if the token is not a list.
			this.reward_drop_item = reward_drop_item?.ToObject<List<RewardDropItem>>();
		}
	}
}
