/*
 * Renders one received-reward row: rank, local date, and up to two reward slots. Slots are filled
 * first from the reward data list, then from the drop item list. Slots left over are cleared and
 * hidden.
 */
using UnityEngine;

using System;

using Coma.Data;
using Coma.Data.OAD;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.Friend;
using Coma.Utility;
using Coma.Network;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpRewardReceiveListItem : MonoBehaviour
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("텍스트 : 순위")]
            public UILabel UILabel_Ranking;
            [Tooltip("텍스트 : 날짜")]
            public UILabel UILabel_Date;
            [Tooltip("보상 슬롯 (2개)")]
            public RewardSlot[] Array_RewardSlot;
        }

        /// <summary>
        /// Both SetData and Reset index this many slots, so Array_RewardSlot must have at least two
        /// entries.
        /// </summary>
        public const int REWARD_SLOT_COUNT = 2;

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        void Reset() 
        {
            uiElements.UILabel_Ranking.text = "-";
            uiElements.UILabel_Date.setText("-");

            for (int i = 0; i < 2; i++) 
            {
                uiElements.Array_RewardSlot[i].Reset();
                uiElements.Array_RewardSlot[i].gameObject.SetActive(false);
            }
        }

        public void SetData(RewardManager.RewardData rewardData)
        {
            if (rewardData == null)
            {
                Reset();
                return;
            }

            uiElements.UILabel_Ranking.text = rewardData.ranking.ToString();
            // The time is converted from UTC to the account's local time and shown as a date only.
            uiElements.UILabel_Date.setDateFormat(Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(rewardData.time));

            // Two separate cursors, one per list, so each slot takes the next unused entry from
            // the first list that still has entries.
            int rewardDataCount = 0;
            int dropItemDataCount = 0;
            int rewardDataListCount = rewardData.rewardDataList == null ? 0 : rewardData.rewardDataList.Count;
            int rewardDropItemListCount = rewardData.rewardDropItemList == null ? 0 : rewardData.rewardDropItemList.Count;

            // Example: 1 reward and 3 drops → slot 0 gets the reward and slot 1 gets drop 0. The
            // other two drops are not shown. With both lists empty, both slots are hidden.
            for (int i = 0; i < REWARD_SLOT_COUNT; i++)
            {
                if (rewardDataCount < rewardDataListCount)
                {
                    uiElements.Array_RewardSlot[i].gameObject.SetActive(true);
                    uiElements.Array_RewardSlot[i].SetReward(rewardData.rewardDataList[rewardDataCount]);
                    rewardDataCount++;
                }
                else if (dropItemDataCount < rewardDropItemListCount)
                {
                    uiElements.Array_RewardSlot[i].gameObject.SetActive(true);
                    uiElements.Array_RewardSlot[i].SetReward(rewardData.rewardDropItemList[dropItemDataCount]);
                    dropItemDataCount++;
                }
                else
                {
                    uiElements.Array_RewardSlot[i].Reset();
                    uiElements.Array_RewardSlot[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
