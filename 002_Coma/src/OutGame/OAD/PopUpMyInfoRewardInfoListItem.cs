/*
 * Renders one reward bracket for a chosen day. It shows the rank range, or a "rest" label for
 * rankFrom 0, and fills the reward slots from that day's reward string. Slots with no reward are
 * reset and hidden.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Coma.Data;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.Friend;
using Coma.Utility;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoRewardInfoListItem : MonoBehaviour
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("순위")]
            public UILabel UILabel_Ranking;
            [Tooltip("보상 슬롯 (2개)")]
            public RewardSlot[] Array_RewardSlot;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// With no data, the rank shows "-" and every slot is cleared and hidden.
        /// </summary>
        void Reset() 
        {
            uiElements.UILabel_Ranking.setText("-");

            for (int i = 0, count = uiElements.Array_RewardSlot.Length; i < count; i++) 
            {
                uiElements.Array_RewardSlot[i].Reset();
                uiElements.Array_RewardSlot[i].gameObject.SetActive(false);
            }
        }

        public void SetData(DC_OAD_REWARD data, int day) 
        {
            if (data == null)
            {
                Reset();
                return;
            }

            // rankFrom 0 marks the catch-all bracket for all remaining ranks, the one sorted last
            // in the reward table.
            if (data.rankFrom == 0)
            {
                uiElements.UILabel_Ranking.localize("UI.OAD.MyInfo.Ranking.Rest");
            }
            else
            {
                // A one-rank bracket shows a single number. A range joins both ends: 4..4 → "4",
                // 4..10 → "4~10".
                if (data.rankFrom == data.rankTo)
                    uiElements.UILabel_Ranking.setText(data.rankFrom.ToString());
                else
                    uiElements.UILabel_Ranking.setText(string.Format("{0}~{1}", data.rankFrom, data.rankTo));
            }

            List<RewardData> rewardList = getRewardList(data, day);
            // A null result from parsing is treated as zero rewards.
            int rewardCount = rewardList == null ? 0 : rewardList.Count;

            // Slots past the reward count are cleared and hidden. Rewards past the number of slots
            // are not shown.
            for (int i = 0, count = uiElements.Array_RewardSlot.Length; i < count; i++) 
            {
                if (i < rewardCount)
                {
                    uiElements.Array_RewardSlot[i].gameObject.SetActive(true);
                    uiElements.Array_RewardSlot[i].SetReward(rewardList[i]);
                }
                else 
                {
                    uiElements.Array_RewardSlot[i].Reset();
                    uiElements.Array_RewardSlot[i].gameObject.SetActive(false);
                }
            }
        }

        private List<RewardData> getRewardList(DC_OAD_REWARD data, int day)
        {
            string targetData = null;
            // Days 0–6 map to the columns reward0–reward6, in DayOfWeek order. Any other day
            // leaves targetData null.
            switch (day)
            {
                case 0:
                    targetData = data.reward0;
                    break;
                case 1:
                    targetData = data.reward1;
                    break;
                case 2:
                    targetData = data.reward2;
                    break;
                case 3:
                    targetData = data.reward3;
                    break;
                case 4:
                    targetData = data.reward4;
                    break;
                case 5:
                    targetData = data.reward5;
                    break;
                case 6:
                    targetData = data.reward6;
                    break;
            }

            return SBBUIUtil.parseRewardString(targetData);
        }
    }
}
