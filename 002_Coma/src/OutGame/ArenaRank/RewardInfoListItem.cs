/*
 * Fills one reward tier row from the reward data row index+1. It shows the rank range or the grade
 * the tier covers, then scans the tier's reward entries for ranking coins and cash amounts. All
 * labels are cleared first, so a missing row leaves the item blank.
 */
using UnityEngine;
using Coma.Data;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class RewardInfoListItem : MonoBehaviour
	{
		[Tooltip("순위")] public UILabel __UI_Label_Ranking;
		[Tooltip("랭킹 코인")] public UILabel __UI_Label_RankingCoin;
		[Tooltip("페리")] public UILabel __UI_Label_Cash;


		public void setIndex(int index)
		{
			// The ranking label is optional; every use of it is null-checked.
			if (__UI_Label_Ranking != null)
			{
				ZENMETORTextUtil.localize(__UI_Label_Ranking, null);
			}
			
			__UI_Label_RankingCoin.text = string.Empty;
			__UI_Label_Cash.text = string.Empty;

			// 보상 정보
			ArenaRankReward rewardInformation = Data.ArenaRankReward.Get(index + 1);
			if (rewardInformation == null)
			{
				return;
			}

			if (__UI_Label_Ranking != null)
			{
				if (rewardInformation.rankType == 1)
				{
					// The upper bound is exclusive. Min 1 with max 2 shows a single rank 1, and
					// min 4 with max 11 shows the range 4 to 10.
					if (rewardInformation.rankParamMin == rewardInformation.rankParamMax - 1)
					{
						ZENMETORTextUtil.localize(__UI_Label_Ranking, "UI.ArenaRank.Ranking", rewardInformation.rankParamMin);
					}
					else
					{
						ZENMETORTextUtil.localize(__UI_Label_Ranking, "UI.ArenaRank.RewardInfo.RankingRange",
							rewardInformation.rankParamMin, rewardInformation.rankParamMax - 1);
					}
				}
				else if (rewardInformation.rankType == 2)
				{
					// For grade-based tiers, rankParamMin is used as the grade row ID.
					ArenaRankGrade grade = ArenaRankGrade.Get(rewardInformation.rankParamMin);
					if (grade != null)
					{
						ZENMETORTextUtil.localize(__UI_Label_Ranking, string.Format("UI.ArenaRank.Grade{0}", grade.grade));
					}
				}
			}
			
			int rewardID = rewardInformation.rewardID;
			RewardTable reward = RewardTable.Get(rewardID);
			if (reward != null)
			{
				// Reads reward01 to reward05 by column name. If two columns have the same type,
				// the later one wins.
				for (int i = 0; i < 5; ++i)
				{
					string columnType = string.Format("reward0{0}Type", i + 1);
					string columnNum = string.Format("reward0{0}Num", i + 1);

					if ((int)reward[columnType] == (int)CommonDataClass.GameResourceType.RANKINGWAR_POINT)
					{
						__UI_Label_RankingCoin.text = reward[columnNum].ToString();
					}
					else if ((int)reward[columnType] == (int)CommonDataClass.GameResourceType.CASH_MONEY)
					{
						__UI_Label_Cash.text = reward[columnNum].ToString();
					}
				}
			}
		}
	}
}
