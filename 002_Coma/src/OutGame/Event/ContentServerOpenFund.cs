/*
 * Shows a purchasable fund event with two tabs: level rewards from detail and buyer-count rewards
 * from detail_buycount. Update fills in the buyer count, end date, buy button and status text from
 * the shared event data, then updateBySelectedTabType rebuilds the list for the current tab.
 * Clicking a tab sets selectedTabType, whose setter reruns update only when the value changes. The
 * buy button checks VIP level, then cash, then asks for confirmation before sending the purchase
 * request.
 */
namespace Coma.OutGame.Event
{
    using Coma.UI.Component;
    using Coma.Utility;
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ContentServerOpenFund : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Raw JSON entries of the current tab, handed to the rows unchanged.
        /// </summary>
        private List<JObject> dataProvider;
        /// <summary>
        /// Defaults to ServerOpenFund, the first enum value.
        /// </summary>
        private TabType _selectedTabType;

        private void OnEventListChanged(Coma.OutGame.UILogicEvent.Event_EventListChanged e)
        {
            this.update();
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 passes null, which the row treats as empty.
            go.GetComponent<ContentServerOpenFundListItem>().setData((index != -1) ? this.dataProvider[index] : null);
        }

        /// <summary>
        /// The list is left as it is; only the labels, tab alarms and buy button are cleared.
        /// </summary>
        private void reset()
        {
            this.uiElements.label_buyerValue.text = string.Empty;
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateValue, null, new object[0]);
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_status, null, new object[0]);
            this.uiElements.label_description.text = string.Empty;
            this.uiElements.button_serverOpenFund.transform.SetChildActive("alarm", false, true);
            this.uiElements.button_wholeGift.transform.SetChildActive("alarm", false, true);
            this.uiElements.button_buy.isEnabled = false;
        }

        private void Start()
        {
            this.uiElements.scrollView.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.onInitializeItem);
            Coma.Utility.ZENMETORTextUtil.localizeButton(this.uiElements.button_buy, "UI.Popup.Buy", new object[0]);
            Coma.Utility.ZENMETORTextUtil.localizeButton(this.uiElements.button_serverOpenFund, "UI.Event.ServerOpenFund.Tab.ServerOpenFund", new object[0]);
            Coma.Utility.ZENMETORTextUtil.localizeButton(this.uiElements.button_wholeGift, "UI.Event.ServerOpenFund.Tab.WholeGift", new object[0]);
            // Tab clicks go through the property, so clicking the tab that is already open does
            // nothing.
            EventDelegate.Set(this.uiElements.button_serverOpenFund.onClick, () => this.selectedTabType = TabType.ServerOpenFund);
            EventDelegate.Set(this.uiElements.button_wholeGift.onClick, () => this.selectedTabType = TabType.WholeGift);
            EventManager.Add<Coma.OutGame.UILogicEvent.Event_EventListChanged>(new EventManager.Handler<Coma.OutGame.UILogicEvent.Event_EventListChanged>(this.OnEventListChanged));
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_buyerTitle, "UI.Event.ServerOpenFund.BuyerCount", new object[0]);
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_endDateTitle, "UI.Event.Gunshot.EndDateOfEvent", new object[0]);
            EventDelegate.Set(this.uiElements.button_buy.onClick, delegate {
                DC_SERVER_OPEN_FUND_EVENT_SETTING eventData = EventGlobals.allEventData.serverOpenFundEvent.getEvent();
                // The checks run in order, so a player lacking both VIP level and cash sees only
                // the VIP message.
                if (Singleton<Coma.Data.DataManager>.Instance.accountInfo.vip_lv < eventData.vip)
                {
                    SceneBase.ShowMessage(Localization.Format("UI.Common.VIPLevelLimit.Format", new object[] { eventData.vip }), MessageBox.Type.OK, null);
                }
                else if (Singleton<Coma.Data.DataManager>.Instance.accountInfo.c_money < eventData.price)
                {
                    SceneBase.ShowMessage(Localization.Get("Error.Insufficient_CashMoney"), MessageBox.Type.OK, null);
                }
                else
                {
                    // The purchase request is sent only when the player answers yes; eventData is
                    // captured when the button is clicked.
                    SceneBase.ShowMessage(Localization.Format("UI.Event.ServerOpenFund.BuyConfirm", new object[] { eventData.price }), MessageBox.Type.YESNO, delegate (bool result) {
                        if (result)
                        {
                            Coma.OutGame.Event.EventUILogic.RequestEventServerOpenFundBuy(eventData.event_id, null);
                        }
                    });
                }
            });
            // Update runs once at start and again on every event list change.
            this.update();
        }

        private void update()
        {
            if (!EventGlobals.allEventData.serverOpenFundEvent.isValid())
            {
                this.reset();
            }
            else
            {
                bool ticketBought = EventGlobals.allEventData.serverOpenFundEvent.ticketBought();
                DC_SERVER_OPEN_FUND_EVENT_SETTING eventData = EventGlobals.allEventData.serverOpenFundEvent.getEvent();
                // The count is capped at 9999 and padded to four digits: 42 shows as 0042 and
                // 12345 as 9999.
                int buyerCount = Mathf.Min(eventData.buycount, 9999);
                this.uiElements.label_buyerValue.text = buyerCount.ToString("D4");
                Coma.Utility.ZENMETORTextUtil.setDateTimeFormat(this.uiElements.label_endDateValue, Singleton<Coma.Network.NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(eventData.enddate));
                // Once the ticket is bought the buy button stays disabled.
                this.uiElements.button_buy.isEnabled = !ticketBought;
                // Totals only rewards whose resource type is 4, taken from reward strings of
                // exactly three comma-separated parts; other entries are skipped. Convert.ToInt32
                // throws on a part that is not a number.
                int receivedAmount = 0;
                int remainingAmount = 0;
                JArray array = JArray.Parse(eventData.detail);
                if (array != null)
                {
                    int i = 0;
                    int count = array.Count;
                    while (i < count)
                    {
                        ServerOpenFundEventProperty property = array[i].ToObject<ServerOpenFundEventProperty>();
                        string[] rewardParts = property.reward.Split(new char[] { ',' });
                        if (rewardParts.Length == 3)
                        {
                            int resourceType = Convert.ToInt32(rewardParts[0]);
                            int amount = Convert.ToInt32(rewardParts[1]);
                            if (resourceType == 4)
                            {
                                bool received = EventGlobals.allEventData.serverOpenFundEvent.checkAccountLevelRewardReceived(property.accountlv);
                                // A reward counts as received only when the ticket is bought and
                                // that level is marked received; otherwise it counts as remaining.
                                // For example, with 100 at a received level and 200 at an
                                // unreceived one, a buyer sees 100 received and 200 remaining,
                                // while a non-buyer sees 300 remaining.
                                if (ticketBought && received)
                                {
                                    receivedAmount += amount;
                                }
                                else
                                {
                                    remainingAmount += amount;
                                }
                            }
                        }
                        i++;
                    }
                }
                // Buyers see the received and remaining amounts; other players see the price and
                // the amount still on offer.
                if (ticketBought)
                {
                    Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_status, "UI.Event.ServerOpenFund.Info.Reward2", new object[] { receivedAmount, remainingAmount });
                }
                else
                {
                    Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.label_status, "UI.Event.ServerOpenFund.Info.Reward1", new object[] { eventData.price, remainingAmount });
                }
                // The comment text holds literal backslash-n pairs, which are turned into real
                // line breaks here.
                this.uiElements.label_description.text = eventData.comment.Replace(@"\n", "\n");
                this.updateBySelectedTabType();
            }
        }

        private void updateBySelectedTabType()
        {
            // Both toggles are set from the stored tab, so the tab buttons match it after every
            // update.
            this.uiElements.button_serverOpenFund.GetComponent<UIToggle>().value = this._selectedTabType == TabType.ServerOpenFund;
            this.uiElements.button_wholeGift.GetComponent<UIToggle>().value = this._selectedTabType == TabType.WholeGift;
            // Each tab's alarm follows its own remaining-reward check, whichever tab is open.
            this.uiElements.button_serverOpenFund.transform.SetChildActive("alarm", EventGlobals.allEventData.serverOpenFundEvent.checkRemainingRewardLevel(), true);
            this.uiElements.button_wholeGift.transform.SetChildActive("alarm", EventGlobals.allEventData.serverOpenFundEvent.checkRemainingRewardBuyerCount(), true);
            // A new list is built on each call; entries that are not JSON objects become null and
            // show as empty rows.
            this.dataProvider = new List<JObject>();
            DC_SERVER_OPEN_FUND_EVENT_SETTING event_setting = EventGlobals.allEventData.serverOpenFundEvent.getEvent();
            JArray array = null;
            if (this._selectedTabType == TabType.ServerOpenFund)
            {
                array = JArray.Parse(event_setting.detail);
            }
            else if (this._selectedTabType == TabType.WholeGift)
            {
                array = JArray.Parse(event_setting.detail_buycount);
            }
            if (array != null)
            {
                int i = 0;
                int count = array.Count;
                while (i < count)
                {
                    this.dataProvider.Add(array[i] as JObject);
                    i++;
                }
            }
            this.uiElements.scrollView.SetDataCount(this.dataProvider.Count);
        }

        /// <summary>
        /// Setting a new value reruns update, which refreshes the status and rebuilds the list for
        /// the new tab; an equal value is ignored.
        /// </summary>
        private TabType selectedTabType
        {
            get
            {
                return this._selectedTabType;
            }
            set
            {
                if (value != this._selectedTabType)
                {
                    this._selectedTabType = value;
                    this.update();
                }
            }
        }

        [Serializable]
        public struct UIElements
        {
            [Tooltip("스크롤 목록")]
            public SBBUIScrollView scrollView;
            [Tooltip("구매자 수 : 제목")]
            public UILabel label_buyerTitle;
            [Tooltip("구매자 수 : 값")]
            public UILabel label_buyerValue;
            [Tooltip("이벤트 종료일 : 제목")]
            public UILabel label_endDateTitle;
            [Tooltip("이벤트 종료일 : 값")]
            public UILabel label_endDateValue;
            [Tooltip("내 이벤트 상태")]
            public UILabel label_status;
            [Tooltip("설명")]
            public UILabel label_description;
            [Tooltip("티켓 구매 버튼")]
            public UIButton button_buy;
            [Tooltip("탭 버튼 : 서버 오픈 기금")]
            public UIButton button_serverOpenFund;
            [Tooltip("탭 버튼 : 전체 선물")]
            public UIButton button_wholeGift;
        }

        /// <summary>
        /// Selects which JSON array of the event setting fills the list.
        /// </summary>
        private enum TabType
        {
            ServerOpenFund,
            WholeGift
        }
    }
}
