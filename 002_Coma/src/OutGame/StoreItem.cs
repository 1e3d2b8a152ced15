/*
 * Displays one store entry, filled either from a Shop table row (SetShopItem) or from publisher
 * SDK goods (SetSDKGoods), with title, rewards, description, price and purchase count. For the two
 * configured free gacha shop ids, it takes the remaining time from Store.GetFreeGachaRemainTime
 * and runs a one second InvokeRepeating countdown that redraws the entry when it reaches zero.
 * Buying a table item sends SelectStoreItem with a flag saying whether it can be taken free.
 * Buying SDK goods first blocks an already owned fixed-charge pass, then asks for confirmation,
 * requests a pay id from the server and opens the SDK cashier. The help button fills a contents
 * popup with the shop row's rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;

using Coma.Game.GUI;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Network;

using Newtonsoft.Json.Linq;

namespace Coma.OutGame
{
	public class StoreItem : MonoBehaviour
	{
		[Serializable]
		public struct Attributes
		{
			/// <summary>
			/// Sprite names for the reward slot's storebg child: goldBG is used for Gold table
			/// items and cashBG for SDK cash goods.
			/// </summary>
			public string cashBG;
			public string goldBG;

			[Tooltip("구매 버튼")]
			public UIButton UIButton_Buy;
		}

		public Attributes attributes;

		/// <summary>
		/// OnBuyClick branches on type: Peri entries use publisherGoods, and all others use sid.
		/// </summary>
		private ShopType type;
		private int sid;
		private PublisherGoods publisherGoods;

		private TimeSpan remainTime;  // 다음 무료 뽑기 남은 시간

		private GameObject freeMark;
		private PopupBase contentsPopup;

		private UILabel timeLabel;
		/// <summary>
		/// True only for a free gacha whose timer has reached zero while the account level is above
		/// FREE_GACHA_LIMIT_LEVEL; it is passed along with SelectStoreItem.
		/// </summary>
		private bool isFreeItemAndPossibleToNoChargeBuy;

		void Awake()
		{
			// The free and timer children are cached here and must exist; updateByRemainTime uses
			// both.
			freeMark = transform.Find("free").gameObject;
			timeLabel = this.FindComponent<UILabel>("timer", true);
		}

		/// <summary>
		/// 상점 아이템 정보 설정
		/// </summary>
		/// <param name="type">상점 타입</params>
		/// <param name="sid">아이템 주키</params>
		public void SetShopItem(ShopType type, int sid)
		{
			this.type = type;
			this.sid = sid;

			updateScreen();
		}

		/// <summary>
		/// 타이틀 설정 함수
		/// </summary>
		/// <param name="title"> 기본 제목 </params>
		/// <param name="bonusTitle"> 보너스 제목 </params>
		private void SetTitle(string title, string bonusTitle)
		{
			// 가챠 용 아이템인 경우 (제목이 uigrid 하위에 있는 경우)
			UIGrid gachaGrid = transform.FindComponent<UIGrid>("Grid", false);
			// Gacha layouts keep their titles inside a Grid that is repositioned afterwards, while
			// plain layouts keep title2 under title.
			if (gachaGrid != null)
			{
				ZENMETORTextUtil.localize(gachaGrid.transform, "title", title);
				// The bonus title is shown only when it is non-empty and not the string "0".
				if (!string.IsNullOrEmpty(bonusTitle) && !bonusTitle.Equals("0"))
				{
					gachaGrid.transform.SetChildActive("title2", true);
					ZENMETORTextUtil.localize(gachaGrid.transform, "title2", bonusTitle);
				}
				else
				{
					gachaGrid.transform.SetChildActive("title2", false, false);
				}
				gachaGrid.Reposition();
			}
			else
			{
				// 가챠가 아닌 기본
				ZENMETORTextUtil.localize(transform, "title", title);
				if (!string.IsNullOrEmpty(bonusTitle) && !bonusTitle.Equals("0"))
				{
					transform.SetChildActive("title/title2", true);
					ZENMETORTextUtil.localize(transform, "title/title2", bonusTitle);
				}
				else
				{
					transform.SetChildActive("title/title2", false, false);
				}
			}
		}


		/// <summary>
		/// 상점 아이템 정보 갱신
		/// </summary>
		private void updateScreen()
		{
			// Reset first so a true value from an earlier refresh never survives, including when
			// the Shop row is missing and the method returns early.
			isFreeItemAndPossibleToNoChargeBuy = false;
			Shop shop = Shop.Get(sid);
			if (shop == null) return;

			// 타이틀 표시
			SetTitle(shop.name, shop.bonusDescription);


			// [ Add_2022_02_22 : 랭킹전 상점 레벨제한 조건 처리 ]
			UILabel labelConditionInfo = SBBUIUtil.getUIElement<UILabel>(this.transform, "limit", true);
			if (labelConditionInfo != null)
			{
				// 상점의 subParamType && subParamNum 조건.
				//  - 1 : 랭킹 티어. ( 구매시 2주. / 구매 품목 : 랭킹전 재료 상점. 
				//  - 2 : 길드 레벨. ( 구매시 당일. / 구매 품목 : 길드 상점.
				if (shop.subParamType == 1)
				{
					labelConditionInfo.gameObject.SetActive(true);
					// The label key is built from subParamNum, so a value of 3 gives
					// "UI.ArenaRank.Grade3". Green means the player meets the condition and red
					// means they do not.
					ZENMETORTextUtil.localize(labelConditionInfo, string.Format("UI.ArenaRank.Grade{0}", shop.subParamNum));

					if (DataManager.Instance.CheckStoreItemRankGrade(shop.subParamNum))
					{
						labelConditionInfo.color = Color.green;
					}
					else
					{
						labelConditionInfo.color = Color.red;
					}
				}
				else if (shop.subParamType == 2)
				{
					labelConditionInfo.gameObject.SetActive(true);
					ZENMETORTextUtil.localize(labelConditionInfo, "UI.Store.GuildLevelLimit", shop.subParamNum);

					if (DataManager.Instance.guild.checkStoreItemGuildLevel(shop.subParamNum))
					{
						labelConditionInfo.color = Color.green;
					}
					else
					{
						labelConditionInfo.color = Color.red;
					}
				}
				else
				{
					labelConditionInfo.gameObject.SetActive(false);
				}
			}


			// 보상 표시
			RewardSlot reward = transform.FindComponent<RewardSlot>("RewardSlot", false);
			if (reward != null)
			{
				// Item rewards take their icon from the shop row rather than the default reward
				// icon.
				if (shop.paramType01 == (int)GameResourceType.ITEM)
				{
					UIRewardData data = SBBUIUtil.getReward((GameResourceType)shop.paramType01, shop.paramNum01, shop.paramAmount01);
					data.icon = shop.icon;
					reward.SetReward(data);
				}
				else
				{
					reward.SetReward((GameResourceType)shop.paramType01, shop.paramNum01, shop.paramAmount01);
				}

				ZENMETORTextUtil.localize(this.transform, "description", shop.description);
				this.transform.SetChildActive("description", !string.IsNullOrEmpty(shop.description));

				switch ((ShopType)type)
				{
					case ShopType.Gold:
						reward.transform.SetChildActive("storebg", true);
						reward.transform.SetChildSpriteName("storebg", attributes.goldBG);
						break;
					default:
						reward.transform.SetChildActive("storebg", false);
						break;
				}
			}
			else
			{
				ZENMETORTextUtil.localize(this.transform, "description", shop.description);
				// This layout shows the description only when it is longer than two characters.
				this.transform.SetChildActive("description", shop.description.Length > 2);

				this.transform.SetChildNGUITexture("texture", shop.icon);
			}

			int iSid = Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID).valueNum);
			int mSid = Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID).valueNum);
			bool isFreeItem = (sid == mSid || sid == iSid);

			// 남은 시간 갱신
			bool hasPrice = true;
			// The alarm is cleared on every refresh and turned on again below only when a free
			// gacha is ready.
			base.transform.SetChildActive("Alarm", false);

			// A free gacha with time left starts the countdown and still shows its price; one that
			// is ready shows only the free mark.
			if (isFreeItem)
			{
				hasPrice = false;

				// 남은 시간 갱신
				if (sid == iSid)
				{
					remainTime = Store.GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID);
				}
				else if (sid == mSid)
				{
					remainTime = Store.GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID);
				}

				// Cancelling before restarting keeps a single timer running when updateScreen is
				// called again, for example from RemainTimer.
				CancelInvoke("RemainTimer");
				updateByRemainTime();

				// 남은 시간이 다 되었을 경우 시간 타이머 중지
				if ((int)remainTime.TotalSeconds <= 0)
				{
					isFreeItemAndPossibleToNoChargeBuy = true;
					transform.SetChildActive("Alarm", true);
				}
				else
				{
					InvokeRepeating("RemainTimer", 0, 1);
					hasPrice = true;
				}
			}

			// 아이템 가격표시
			if (hasPrice)
			{
				SBBUIUtil.setPrice(shop.priceID, 1, transform.FindComponent<UIGrid>("price", true));
			}

			// 무료와 가격 중에 하나만 보여줌
			transform.Find("free").gameObject.SetActive(isFreeItem);
			transform.Find("timer").gameObject.SetActive(isFreeItem);
			transform.Find("price").gameObject.SetActive(hasPrice);

			// Process Purchase Count
			if (shop.purchaseCnt > 0)
			{
				// The buy button shows remaining and total purchases; a limit of 5 with 2 bought
				// passes 3 and 5.
				int purchaseCnt = SBBUIUtil.getGoodsPurchasedCount(shop);
				ZENMETORTextUtil.localizeButton(attributes.UIButton_Buy, "UI.Popup.BuyCount", shop.purchaseCnt - purchaseCnt, shop.purchaseCnt);
			}
			else
			{
				ZENMETORTextUtil.localizeButton(attributes.UIButton_Buy, "UI.Popup.Buy");
			}

			// 레벨 제한 & 무료 아이템일 경우 처리
			int nCheckLevel = (int)GlobalValueTable.Get((int)GlobalValueType.FREE_GACHA_LIMIT_LEVEL).valueNum;
			// At or below the limit level (for example, limit 10 and level 10), a free gacha is
			// not free. The price is shown, the timer label shows a limit message instead of a
			// countdown, and the timer is stopped.
			if (DataManager.Instance.accountInfo.lv <= nCheckLevel && isFreeItem)
			{
				isFreeItemAndPossibleToNoChargeBuy = false;
				transform.Find("free").gameObject.SetActive(false);
				transform.Find("price").gameObject.SetActive(true);
				transform.Find("timer").gameObject.SetActive(true);
				ZENMETORTextUtil.localize(timeLabel, "UI.Store.Free.Limit");
				SBBUIUtil.setPrice(shop.priceID, 1, transform.FindComponent<UIGrid>("price", true));
				CancelInvoke("RemainTimer");
			}

			transform.SetChildActive("contentsButton", false, false);
		}

		/// <summary>
		/// SDK 상품 정보를 상점 정보 형태로 변경
		/// </summary>
		/// <param name="goods">Peri 상품 정보</params>
		public void SetSDKGoods(PublisherGoods goods, PopupBase contentsPopup = null)
		{
			this.contentsPopup = contentsPopup;

			type = ShopType.Peri;
			publisherGoods = goods;

			// Peri용 item 을 설정
			transform.SetChildActive("free", false);
			transform.SetChildActive("timer", false);
			transform.SetChildActive("price", true);
			transform.SetChildActive("Alarm", false);
			transform.SetChildActive("limit", false);

			UIGrid priceGrid = transform.FindComponent<UIGrid>("price", true);
			// Only the first price slot is used, showing the SDK price text without a currency
			// icon. Its label is offset by the negated grid x position, and the remaining slots
			// are hidden.
			for (int i = 0; i < priceGrid.transform.childCount; i++)
			{
				var child = priceGrid.transform.GetChild(i);

				if (i == 0)
				{
					child.SetActive(true);
					child.SetChildActive("icon", false);
					UILabel label = child.SetChildLabelText("Label", goods.goodsPrice);
					label.transform.localPosition = new Vector3(-priceGrid.transform.localPosition.x, 0, 0);
				}
				else
				{
					child.SetActive(false);
				}
			}

			priceGrid.Reposition();

			RewardSlot reward = transform.FindComponent<RewardSlot>("RewardSlot", false);
			if (reward != null)
			{
				reward.transform.SetChildActive("icon", true);
				// Goods without an icon fall back to the Cash_1 texture.
				reward.transform.SetChildNGUITexture("icon", string.Format("UI/OutGame/Store/{0}", string.IsNullOrEmpty(goods.goodsIcon) ? "Cash_1" : goods.goodsIcon));
				reward.transform.SetChildLabelText("count", string.Empty);
				reward.transform.SetChildActive("storebg", true);
				reward.transform.SetChildSpriteName("storebg", attributes.cashBG);

				reward.showPopup = false;
			}

			ZENMETORTextUtil.localize(this.transform, "description", goods.goodsDescribe);
			transform.SetChildActive("description", goods.goodsDescribe.Length > 2);

			Shop shop = Shop.Get(publisherGoods.sid);

			// 타이틀 표시
			SetTitle(goods.goodsName, shop.bonusDescription);

			this.transform.SetChildNGUITexture("texture", shop.icon);

			this.transform.SetChildActive("contentsButton", false, false);

			// The contents button appears only when the shop row defines both a first and a second
			// reward type.
			if (shop.paramType01 != 0
				 && shop.paramType02 != 0)
			{
				this.transform.SetChildActive("contentsButton", true);
				this.transform.SetChildButtonOnClickHandler("contentsButton", OnHelpButtonClick);
			}

			ZENMETORTextUtil.localizeButton(attributes.UIButton_Buy, "UI.Popup.Buy");
		}

		/// <summary>
		/// 남은 시간 설정
		/// </summary>
		private void RemainTimer()
		{
			// Called once per second by InvokeRepeating, so each call removes exactly one second.
			remainTime -= new TimeSpan(0, 0, 1);
			updateByRemainTime();
			if ((int)remainTime.TotalSeconds <= 0)
			{
				CancelInvoke("RemainTimer");
				// When the timer reaches zero, the countdown stops and updateScreen redraws the
				// entry, which now counts it as ready.
				updateScreen();
			}
		}

		private void updateByRemainTime()
		{
			if ((int)remainTime.TotalSeconds <= 0)
			{
				ZENMETORTextUtil.localize(timeLabel, null);
				freeMark.SetActive(true);
			}
			else
			{
				// Shows only the Hours, Minutes and Seconds components, each as two digits; 1 h 5
				// m 9 s gives 01, 05 and 09.
				ZENMETORTextUtil.localize(timeLabel, "UI.Store.FreeRemainingTime"
							, remainTime.Hours.ToString("00")
							, remainTime.Minutes.ToString("00")
							, remainTime.Seconds.ToString("00"));
				freeMark.SetActive(false);
			}
		}

		private void OnHelpButtonClick()
		{
			if (contentsPopup != null)
			{
				// 팝업을 보여줌
				contentsPopup.Show();

				// 보상 정보 갱신
				Shop shop = Shop.Get(publisherGoods.sid);

				// UIGrid 에 붙어 있는 오브젝트들 처음에 활성화 시켜 줘서 리스트 얻어 올 수 있도록
				UIGrid grid = contentsPopup.FindComponent<UIGrid>("window/items", true);

				for (int i = 0; i < grid.transform.childCount; ++i)
				{
					grid.transform.GetChild(i).gameObject.SetActive(true);
				}

				List<Transform> slotList = grid.GetChildList();

				for (int i = 0; i < slotList.Count; i++)
				{
					// Slot index i reads the shop fields numbered i + 1, so slot 0 uses
					// paramType01, paramNum01 and paramAmount01; a type of 0 hides the slot.
					string paramTypeId = string.Format("paramType0{0}", i+1);
					GameResourceType paramType = EnumExtensions.ToEnum<GameResourceType>((int)shop[paramTypeId]);
					if (paramType == 0)
					{
						slotList[i].gameObject.SetActive(false);
					}
					else
					{
						slotList[i].gameObject.SetActive(true);

						RewardSlot slot = slotList[i].GetComponent<RewardSlot>();
						slot.SetReward(paramType, (int)shop[string.Format("paramNum0{0}", i+1)], (int)shop[string.Format("paramAmount0{0}", i+1)]);
					}
				}

				ZENMETORTextUtil.localize(contentsPopup.transform, "window/title", shop.name);
				grid.Reposition();
			}
		}

		#region UI Events
		//============================================================
		// UI Events
		//============================================================
		/// <summary>
		/// 구매 버튼 클릭시 처리
		/// </summary>
		public void OnBuyClick()
		{
			// SDK goods go through the publisher payment flow, and table items are handed to
			// whichever listener handles SelectStoreItem.
			if (type == ShopType.Peri)
			{
				Shop shop = Shop.Get(publisherGoods.sid);

				// 월간 정액권 / 전설 정액권의 경우 이미 구매한 이력이 있는 경우 구매 차단
				switch ((GameResourceType)shop.paramType01)
				{
					case GameResourceType.FIXED_CHARGE_LIMIT_TIME:
						// A nonzero fixed_charge or fixed_charge_lt in purchase history stops the
						// matching pass from being bought again and shows a notice instead.
						if (DataManager.Instance.purchaseHistory.fixed_charge != 0)
						{
							EventManager.Send(new ShowMessage(Localization.Get("Fixedcharge.PopUp.OverlapNotice")));
							return;
						}
						break;
					case GameResourceType.FIXED_CHARGE_LIFE_TIME:
						if (DataManager.Instance.purchaseHistory.fixed_charge_lt != 0)
						{
							EventManager.Send(new ShowMessage(Localization.Get("Fixedcharge.PopUp.OverlapNotice")));
							return;
						}
						break;
				}

				// The CashCharge call is passed to CheckUnconsumed as its callback.
				PublisherSDK.Instance.CheckUnconsumed(() =>
				{
					CashCharge(publisherGoods.goodsId, publisherGoods.goodsRegisterId);
				});
			}
			else
			{
				EventManager.Send(new SelectStoreItem(sid, isFreeItemAndPossibleToNoChargeBuy));
			}
		}

		/// <summary>
		/// After the player confirms, a pay id is requested with the SDK store name, the register
		/// id and the channel. The success callback opens the SDK cashier with goodsId and the
		/// returned payid, and declining does nothing.
		/// </summary>
		private void CashCharge(string goodsId, string goodsRegisterId)
		{
			Action<JObject> OnSuccess = (result) =>
			{
				// 결제 ID 발급 성공
				string payID = (string)result["payid"];
				PublisherSDK.Instance.CashierDesk(goodsId, payID);
			};

			Shop shop = Shop.Get(publisherGoods.sid);
			string msg = string.Empty;
			switch ((GameResourceType)shop.paramType01)
			{
				case GameResourceType.FIXED_CHARGE_LIMIT_TIME:
				case GameResourceType.FIXED_CHARGE_LIFE_TIME:
					// Fixed-charge passes use their own confirmation text, and all other goods use
					// a generic text that includes the goods name.
					msg = Localization.Get("Fixedcharge.PopUp.Buy");
					break;
				default:
					msg = Localization.Format("UI.Popup.Buy.Description", publisherGoods.goodsName);
					break;
			}

			SceneBase.ShowMessage(msg, MessageBox.Type.YESNO, (bool answer) =>
			{
				if (answer)
				{
					NetworkManager.Instance.Request(CMMCMsgType.AccountCashChargeIssuePayId, OnSuccess, null, new object[] { PublisherSDK.Instance.StoreName, goodsRegisterId, PublisherSDK.Instance.ChannelID });
				}
			});
		}
		#endregion
	}
}
