/*
 * Draws one reward tier of the cash charge event: its title, up to five reward slots, and one of
 * three states. The state is reward already received, threshold reached with a claim button, or a
 * progress bar toward the threshold. The parent list calls setData with a tier, or reset to clear
 * the row. The tier kept in data is what the claim button sends, together with the current event's
 * id. Progress compares the player's charged amount, taken from the event's own data, against the
 * tier's conditionPeri.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CommonDataClass;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.Network;
using Coma.Utility;

namespace Coma.OutGame.Event
{
    public class ContentCashChargeListItem : MonoBehaviour
    {
        /// <summary>
        /// Number of reward slots walked by reset and setData; rewardSlotArray needs at least this
        /// many entries.
        /// </summary>
        private const int REWARD_COUNT = 5;

        [Serializable]
        public struct UIElements
        {
            [Tooltip("제목")]
            public UILabel Label_Title;

            [Tooltip("진행 상태 전체")]
            public GameObject GameObject_Progress;

            [Tooltip("설명 텍스트")]
            public UILabel Label_Info;

            [Tooltip("진행 상태")]
            public UILabel Label_Progress;

            [Tooltip("진행 상태 막대")]
            public UISprite UISprite_Progress;

            [Tooltip("보상 슬롯 (5개)")]
            public RewardSlot[] rewardSlotArray;

            [Tooltip("완료 표시")]
            public GameObject GameObject_Completed;

            [Tooltip("보상 받기 버튼")]
            public UIButton Button_Reward;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// Tier currently shown; null after reset, which makes the claim button do nothing.
        /// </summary>
        private PeriChargeConsumeEventProperty data = null;

        protected void Awake()
        {
            // Only the starting state; reset and setData decide afterwards whether the button is
            // visible.
            uiElements.Button_Reward.gameObject.SetActive(true);

            ZENMETORTextUtil.localizeButton(uiElements.Button_Reward, "UI.Common.RewardGet");
            ZENMETORTextUtil.localize(uiElements.Label_Info, "UI.Event.CashCharge.GraphInfo");

            EventDelegate.Set(
            uiElements.Button_Reward.onClick,
            delegate ()
            {
                // Guards against clicks on a row that was cleared by reset.
                if (null == data)
                {
                    return;
                }

                // The tier is identified by its key under the current event's id; no callback is
                // passed.
                EventUILogic.RequestEventPeriChargeGet(EventGlobals.allEventData.cashChargeEvent.getEvent().event_id, data.key, null);
            });
        }

        /// <summary>
        /// Returns the row to an empty state, with every slot, the claim button, the progress group
        /// and the completed mark hidden.
        /// </summary>
        public void reset()
        {
            data = null;

            ZENMETORTextUtil.localize(uiElements.Label_Title);

            for (int i = 0; i < REWARD_COUNT; ++i)
            {
                uiElements.rewardSlotArray[i].Reset();
                uiElements.rewardSlotArray[i].gameObject.SetActive(false);
            }
            uiElements.GameObject_Completed.SetActive(false);
            uiElements.Button_Reward.gameObject.SetActive(false);
            uiElements.GameObject_Progress.SetActive(false);
            uiElements.Label_Progress.text = string.Empty;
            uiElements.UISprite_Progress.fillAmount = 0.0f;
        }

        public void setData(PeriChargeConsumeEventProperty data)
        {
            // A null tier is treated the same as reset.
            if (null == data)
            {
                reset();
                return;
            }
            else
            {
                this.data = data;
            }

            // The title is filled in with the tier's threshold.
            ZENMETORTextUtil.localize(uiElements.Label_Title, "UI.Event.CashCharge.ItemName", data.conditionPeri);

            // 보상
            List<RewardData> rewardList = SBBUIUtil.parseRewardString(data.reward);
            // A null parse result counts as zero rewards, which hides every slot.
            int rewardCount = (null == rewardList) ? (0) : (rewardList.Count);
            for (int i = 0; i < REWARD_COUNT; ++i)
            {
                // Rewards past the fifth are not shown. Unused slots are reset and hidden, so a
                // row reused for a tier with fewer rewards drops the old ones.
                if (i < rewardCount)
                {
                    uiElements.rewardSlotArray[i].gameObject.SetActive(true);
                    uiElements.rewardSlotArray[i].SetReward(rewardList[i]);
                }
                else
                {
                    uiElements.rewardSlotArray[i].Reset();
                    uiElements.rewardSlotArray[i].gameObject.SetActive(false);
                }
            }

            // The received check comes first, so a claimed tier shows as completed even when its
            // threshold is also met.
            bool isComplete = EventGlobals.allEventData.cashChargeEvent.isRewardReceived(data.key);
            if (isComplete)
            {
                // 완료. 모든 보상을 받은 상태.

                uiElements.GameObject_Completed.SetActive(true);
                uiElements.Button_Reward.gameObject.SetActive(false);
                uiElements.GameObject_Progress.SetActive(false);
                uiElements.Label_Progress.text = string.Empty;
                uiElements.UISprite_Progress.fillAmount = 0.0f;
            }
            else
            {
                uiElements.GameObject_Completed.SetActive(false);

                // The player's running charge total for this event, compared against each tier's
                // threshold.
                int currentValue = EventGlobals.allEventData.cashChargeEvent.getMyData().chargePeri;
                int targetValue = data.conditionPeri;
                // Equality counts as reached: 10000 charged against a 10000 threshold shows the
                // claim button.
                if (currentValue >= targetValue)
                {
                    // 보상에 도달하였다.

                    uiElements.Button_Reward.gameObject.SetActive(true);
                    uiElements.GameObject_Progress.SetActive(false);
                    uiElements.Label_Progress.text = string.Empty;
                    uiElements.UISprite_Progress.fillAmount = 0.0f;
                }
                else
                {
                    // 아직 보상에 도달하지 못하였다.

                    uiElements.Button_Reward.gameObject.SetActive(false);

                    uiElements.GameObject_Progress.SetActive(true);
                    uiElements.Label_Progress.text = string.Format("{0}/{1}", currentValue, targetValue);
                    // Only reached when currentValue is below targetValue. For example, 3000
                    // charged toward 10000 shows "3000/10000" and fills the bar to 0.3.
                    uiElements.UISprite_Progress.fillAmount = (float)currentValue / (float)targetValue;
                }
            }
        }
    }
}
