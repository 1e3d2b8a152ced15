/*
 * Event data for the item acquisition popup, built through static factories that each set dataType
 * to tell the receiver which other fields are filled. Rewards, popup types, mission IDs and drop
 * items arrive as plain lists or JSON tokens, and fields a factory leaves out keep their defaults.
 */
using System;
using System.Collections.Generic;
using Coma.Data.Server;
using Coma.Utility;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 아이템 획득 팝업을 여는 이벤트
	/// </summary>
	public struct ItemAcquire_Open : EventData
	{
		public DataType dataType;

		public int missionID;

		public List<RewardData> reward;

		public List<RewardDropItem> reward_drop_item;

		public ItemAcquirePopup.Type popupType;

		public static ItemAcquire_Open createInstanceCash(int cash)
		{
			RewardData cash_data = new RewardData();
			cash_data.resourceType = CommonDataClass.GameResourceType.CASH_MONEY;
			cash_data.resourceNum = cash;
			List<RewardData> reward = new List<RewardData>();
			reward.Add(cash_data);

			// Cash becomes a single CASH_MONEY reward with no drop items and takes the
			// ResourceAndDropItem path; for example, cash 300 gives one entry with resourceNum
			// 300.
			return createInstanceResourceAndDropItem(reward, null);
		}

		public static ItemAcquire_Open createInstanceResourceAndDropItem(List<RewardData> reward, JToken reward_drop_item)
		{
			// A null token leaves reward_drop_item null rather than an empty list.
			return new ItemAcquire_Open()
			{
				dataType = DataType.ResourceAndDropItem,
				reward = reward,
				reward_drop_item = reward_drop_item?.ToObject<List<RewardDropItem>>(),
			};
		}

		public static ItemAcquire_Open createInstancePopupTypeAndDropItem(ItemAcquirePopup.Type type, JToken reward_drop_item)
		{
			return new ItemAcquire_Open()
			{
				dataType = DataType.PopupTypeAndDropItem,
				popupType = type,
				reward_drop_item = reward_drop_item?.ToObject<List<RewardDropItem>>(),
			};
		}

		public static ItemAcquire_Open createInstanceMission(int missionID, List<RewardDropItem> reward_drop_item)
		{
			return new ItemAcquire_Open()
			{
				dataType = DataType.Mission,
				missionID = missionID,
				reward_drop_item = reward_drop_item,
			};
		}


		public static ItemAcquire_Open createInstanceFromJObject(Newtonsoft.Json.Linq.JObject result, int goodsSID = 0, int count = 1)
		{
			List<RewardData> reward;
			List<RewardDropItem> reward_drop_item;

			// SBBUIUtil.parseRewardsData parses result and fills both lists through out
			// parameters; goodsSID and count are passed on unchanged.
			SBBUIUtil.parseRewardsData(result, out reward, out reward_drop_item, goodsSID, count);

			return new ItemAcquire_Open()
			{
				dataType = DataType.ResourceAndDropItem,
				reward = reward,
				reward_drop_item = reward_drop_item,
			};
		}

		public enum DataType
		{
			None,

			ResourceAndDropItem,

			PopupTypeAndDropItem,

			Mission,
		}
	}
}
