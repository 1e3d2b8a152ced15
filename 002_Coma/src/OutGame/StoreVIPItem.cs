/*
 * Fills one VIP row of the store: the level badge, the description and the cash needed. It then
 * adds up to five reward slots from the level's reward entry and lays them out in a grid.
 */
using UnityEngine;

using Coma;
using Coma.Data;
using Coma.Utility;
using Coma.Game.GUI;

using CommonDataClass;

namespace Coma.OutGame
{
	public class StoreVIPItem : MonoBehaviour
	{
		public GameObject rewardPrefab;

		public GameObject titleHeader;
		public Transform condition;
		public Vector3 conditionCYPosition;

		public void SetVIPItem(int sid)
		{
			VipTable table = VipTable.Get(sid);
			if (table == null)
			{
				return;
			}

			transform.SetChildSpriteName("vip/title", string.Format("VipText{0}", table.vipLevel));
			transform.localize("vip/description", table.description);
			transform.localize("Label", "UI.VIP.NeedNext", table.vipLevel, table.achieveCash);

			UIGrid grid = transform.FindComponent<UIGrid>("grid");
			if (grid == null)
			{
				return;
			}

			// 리워드 표시
			grid.transform.RemoveAllChild();

			// Without a reward prefab, the grid stays empty after being cleared.
			if (rewardPrefab == null)
			{
				// 아이템이 추가되면 보여줄 수 있음.
				return;
			}

			RewardTable reward = RewardTable.Get(table.rewardID);
			// When there is no reward entry, the header is hidden and the condition block moves to
			// conditionCYPosition.
			if (reward == null)
			{
				titleHeader.SetActive(false);
				condition.transform.localPosition = conditionCYPosition;
				return;
			}

			titleHeader.SetActive(true);

			int count = 0;
			// The reward entry holds five fixed type and amount pairs. A type of 0 marks an unused
			// pair, which gets no slot.
			for (int i = 0; i < 5; i++)
			{
				int rewardType = 0;
				int rewardNum = 0;

				if (i == 0)
				{
					rewardType	= reward.reward01Type;
					rewardNum	= reward.reward01Num;
				}
				else if (i == 1)
				{
					rewardType	= reward.reward02Type;
					rewardNum	= reward.reward02Num;
				}
				else if (i == 2)
				{
					rewardType	= reward.reward03Type;
					rewardNum	= reward.reward03Num;
				}
				else if (i == 3)
				{
					rewardType	= reward.reward04Type;
					rewardNum	= reward.reward04Num;
				}
				else if (i == 4)
				{
					rewardType	= reward.reward05Type;
					rewardNum	= reward.reward05Num;
				}

				if (rewardType != 0)
				{
					GameObject objSlot = NGUITools.AddChild(grid.gameObject, rewardPrefab);
					if (objSlot != null)
					{
						objSlot.GetComponent<RewardSlot>().SetReward(rewardType.ToEnum<CommonDataClass.GameResourceType>(), rewardNum, 1);
						objSlot.GetComponent<RewardSlot>().SetScale(0.6f);
						count++;
					}
				}
			}
			// The grid's line width equals the number of slots made, so all rewards sit on one
			// line. For example, if only pairs 1 and 3 are set, the line holds 2; with none it
			// falls back to 5.
			grid.maxPerLine = (count > 0) ? count : 5;
			grid.Reposition();
		}
	}
}
