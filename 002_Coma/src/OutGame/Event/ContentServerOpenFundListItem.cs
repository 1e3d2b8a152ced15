/*
 * Draws one fund reward row from a JSON entry that carries either accountlv, for a level reward,
 * or buycount, for a buyer-count reward, together with a reward string. SetData reads the shared
 * fund event state to decide whether the claim button is enabled and the completed mark is shown,
 * and it binds the button to the matching claim request. A null entry clears the row.
 */
namespace Coma.OutGame.Event
{
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using UnityEngine;

    public class ContentServerOpenFundListItem : MonoBehaviour
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        private const int REWARD_COUNT = 5;

        protected void Awake()
        {
            Coma.Utility.ZENMETORTextUtil.localizeButton(this.uiElements.Button_Reward, "UI.WarriorPerform.Receive.Button.Receive", new object[0]);
        }

        public void reset()
        {
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.Label_Info, null, new object[0]);
            this.setCompleted(false);
            this.uiElements.Button_Reward.isEnabled = false;
            this.uiElements.RewardSlot.Reset();
        }

        private void setCompleted(bool value)
        {
            this.uiElements.GameObject_Completed.SetActive(value);
        }

        public void setData(JObject jo)
        {
            if (jo == null)
            {
                this.reset();
            }
            else
            {
                bool ticketBought = EventGlobals.allEventData.serverOpenFundEvent.ticketBought();
                DC_SERVER_OPEN_FUND_EVENT_SETTING eventData = EventGlobals.allEventData.serverOpenFundEvent.getEvent();
                bool reached = false;
                bool received = false;
                // Accountlv is checked first, so an entry that has both keys is treated as a level
                // reward.
                if (jo["accountlv"] != null)
                {
                    int accountlv = Convert.ToInt32(jo["accountlv"]);
                    Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.Label_Info, "UI.Event.ServerOpenFund.Info.Level", new object[] { accountlv });
                    // Without a ticket, a level row stays unclaimable and uncompleted and no click
                    // handler is bound. With a ticket, account level 30 and a row for level 25
                    // that is not yet received, the button is enabled.
                    if (ticketBought)
                    {
                        received = EventGlobals.allEventData.serverOpenFundEvent.checkAccountLevelRewardReceived(accountlv);
                        // Set replaces any handler bound for earlier data, so a row given a new
                        // entry claims only its own level.
                        EventDelegate.Set(this.uiElements.Button_Reward.onClick, delegate {
                            Coma.OutGame.Event.EventUILogic.RequestEventServerOpenFundDetailGetItem(eventData.event_id, accountlv, null);
                        });
                        reached = Singleton<Coma.Data.DataManager>.Instance.accountInfo.lv >= accountlv;
                    }
                    this.uiElements.Button_Reward.isEnabled = (ticketBought && reached) && !received;
                    this.setCompleted(ticketBought && received);
                }
                else if (jo["buycount"] != null)
                {
                    int buycount = Convert.ToInt32(jo["buycount"]);
                    Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.Label_Info, "UI.Event.ServerOpenFund.Info.BuyerCount", new object[] { buycount });
                    // Buyer-count rewards need no ticket here: with a threshold of 100 and 150
                    // total buyers, the button is enabled until that reward is received.
                    received = EventGlobals.allEventData.serverOpenFundEvent.checkBuyerCountRewardReceived(buycount);
                    EventDelegate.Set(this.uiElements.Button_Reward.onClick, delegate {
                        Coma.OutGame.Event.EventUILogic.RequestEventServerOpenFundDetailBuyCountGetItem(eventData.event_id, buycount, null);
                    });
                    reached = eventData.buycount >= buycount;
                    this.uiElements.Button_Reward.isEnabled = reached && !received;
                    this.setCompleted(received);
                }
                // The reward is three comma-separated integers, the first cast to
                // GameResourceType; any other shape leaves the slot as it was.
                string[] rewardParts = jo["reward"].ToString().Split(new char[] { ',' });
                if (rewardParts.Length == 3)
                {
                    this.uiElements.RewardSlot.SetReward((CommonDataClass.GameResourceType) Convert.ToInt32(rewardParts[0]), Convert.ToInt32(rewardParts[1]), Convert.ToInt32(rewardParts[2]));
                }
            }
        }

        [Serializable]
        public struct UIElements
        {
            [Tooltip("보상 완료 표시")]
            public GameObject GameObject_Completed;
            [Tooltip("안내 문구")]
            public UILabel Label_Info;
            [Tooltip("보상 슬롯")]
            public Coma.Game.GUI.RewardSlot RewardSlot;
            [Tooltip("보상 받기 버튼")]
            public UIButton Button_Reward;
        }
    }
}
