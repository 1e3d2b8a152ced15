/*
 * Shows one row of a hot-sale event list. setData fills the title, the struck-through original
 * price, the sale price and one reward slot from a HotSaleEventProperty. It then compares the
 * player's purchase count for the row's key against the per-user limit, which either enables the
 * buy button or shows the completed mark. The buy handler, wired once in Awake, reads the data and
 * itemName that setData cached, asks for confirmation and, on yes, sends a purchase request for
 * the current event and the row's key. reset, or setData(null), clears the row and hides the
 * button.
 */
using CommonDataClass;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.UI;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.Event
{
	public class ContentHotSaleListItem : MonoBehaviour
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("완료 표시")]
			public GameObject GameObject_Completed;
			[Tooltip("제목")]
			public UILabel Label_Title;
			[Tooltip("원래 가격")]
			public UILabel Label_PriceOriginal;
			[Tooltip("판매 가격")]
			public UILabel Label_PriceFinal;
			[Tooltip("보상 슬롯")]
			public RewardSlot rewardSlot;
			[Tooltip("구매 버튼")]
			public UIButton Button_Buy;
		}

		/// <summary>
		/// Cached by setData and cleared by reset; while null, a buy click returns before any
		/// message is shown.
		/// </summary>
		private HotSaleEventProperty data = null;
		string itemName;

		protected void Awake()
		{
			// EventDelegate.Set replaces any handlers already on onClick, so only this handler
			// runs for the button.
			EventDelegate.Set(uiElements.Button_Buy.onClick, () =>
			{
				if (data == null)
				{
					return;
				}

				// itemName is null when the reward string could not be parsed, so the message is
				// then formatted with a null name.
				SceneBase.ShowMessage(Localization.Format("UI.Event.HotSale.BuyConfirm", ZENMETORTextUtil.currencyFormat(data.salePrice), itemName), MessageBox.Type.YESNO, (bool result) =>
				{
					if (result == true)
					{
						// The event id is read when the player confirms, not when setData ran; the
						// request is sent with a null callback.
						EventUILogic.RequestEventHotSaleGet(EventGlobals.allEventData.hotSaleEvent.getEvent().event_id, data.key, null);
					}
				});
			});
		}

		public void reset()
		{
			data = null;

			this.uiElements.GameObject_Completed.SetActive(false);
			this.uiElements.Label_Title.text = string.Empty;
			this.uiElements.Label_PriceOriginal.text = string.Empty;
			this.uiElements.Label_PriceFinal.text = string.Empty;

			this.uiElements.rewardSlot.Reset();
			this.uiElements.rewardSlot.gameObject.SetActive(false);

			this.uiElements.Button_Buy.gameObject.SetActive(false);

			this.itemName = null;
		}

		public void setData(HotSaleEventProperty data)
		{
			if (data == null)
			{
				reset();
				return;
			}
			this.data = data;

			// [s]...[/s] is NGUI markup that strikes the original price through.
			this.uiElements.Label_PriceOriginal.text = string.Format("[s]{0}[/s]", ZENMETORTextUtil.currencyFormat(data.price));
			this.uiElements.Label_PriceFinal.text = ZENMETORTextUtil.currencyFormat(data.salePrice);

			// A null result clears the title and reward slot, but both prices are still shown and
			// the buy logic below still runs.
			RewardData rewardData = SBBUIUtil.parseRewardStringOne(data.reward);
			if (rewardData == null)
			{
				this.uiElements.Label_Title.text = string.Empty;
				this.uiElements.rewardSlot.Reset();
				this.uiElements.rewardSlot.gameObject.SetActive(false);
				this.itemName = null;
			}
			else
			{
				UIRewardData rewardItem = SBBUIUtil.getReward(rewardData.resourceType, rewardData.resourceNum, rewardData.itemAmount);

				this.uiElements.Label_Title.text = rewardItem.name;
				this.uiElements.rewardSlot.gameObject.SetActive(true);
				this.uiElements.rewardSlot.SetReward(rewardData);

				this.itemName = rewardItem.name;
			}

			bool buyable = true;
			int buyCount = 0;
			// Purchase counts are used only when the player's stored record belongs to the current
			// event id; otherwise buyCount stays 0 and the row stays buyable. For example, with a
			// limit of 3 and a stored count of 3, buyable becomes false.
			if (EventGlobals.allEventData.hotSaleEvent.getEvent().event_id == EventGlobals.allEventData.hotSaleEvent.getMyData().event_id)
			{
				foreach (HotSaleAcquireInfo.RewardInfo buyrewardinfo in EventGlobals.allEventData.hotSaleEvent.getMyData().buyrewardinfolist)
				{
					if (buyrewardinfo.key == data.key)
					{
						buyCount = buyrewardinfo.count;

						if (buyrewardinfo.count >= data.buyCountPerUser)
						{
							buyable = false;
						}

						break;
					}
				}
			}

			// The button label receives both the bought count and the per-user limit.
			ZENMETORTextUtil.localizeButton(this.uiElements.Button_Buy, "UI.Popup.BuyCount", buyCount, data.buyCountPerUser);
			this.uiElements.Button_Buy.gameObject.SetActive(true);
			this.uiElements.Button_Buy.isEnabled = buyable;

			// The completed mark is shown exactly when the button is disabled.
			this.uiElements.GameObject_Completed.SetActive(buyable == false);
		}
	}
}
