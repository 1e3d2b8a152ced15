/*
 * Shows a shop popup for one ShopType and runs purchases from it. Show first makes sure shop
 * purchase data is loaded from the server and refreshes the OAD shop's goods. It then opens the
 * popup, fills the header (shop currency and VIP progress bar) and hands the sorted goods to the
 * scroll view, whose OnInitializeItem callback binds each row. The Peri shop waits for the
 * publisher SDK goods list event before filling its rows. Selecting an item either buys it at once
 * or opens a single or multi-count confirm popup, and BuyPopupCallback checks limits and currency,
 * sends the purchase, shows rewards and refreshes the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Coma;
using Coma.Data;
using Coma.Utility;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.Game.Event;
using Coma.UI.Component;
using Lang = Localization;

using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame
{
	public class StorePopup : PopupBase
	{
		[System.Serializable]
		public struct Attributes
		{
			public UILabel				title;
			/// <summary>
			/// 재화 표시
			/// </summary>
			public GameObject			resource;
			/// <summary>
			/// 단일 구매 팝업
			/// </summary>
			public BuyConfirmOne		popupBuyOne;
			/// <summary>
			/// 다중 구매 팝업
			/// </summary>
			public BuyConfirmMany		popupBuyMany;
			/// <summary>
			/// 아이템 Prefab(상점 내 모험가)
			/// </summary>
			public GameObject			itemLargePrefab;
			/// <summary>
			/// 아이템 Prefab(랭킹전포인트, 혈석, 뽑기권 등)
			/// </summary>
			public GameObject			itemSmallPrefab;
			public GameObject			vipItemPrefab;
			public SBBUIScrollView		scrollview;
			public float				scrollMomentum;
			public PopupBase			contentsPopup;
		}
		public Attributes			attributes;

		private int					goods_sid;
		private bool				isFreeItemAndPossibleToNoChargeBuy;
		private List<Coma.Data.Shop>		items = new List<Coma.Data.Shop>();
		private List<PublisherGoods>	cashGoods = new List<PublisherGoods>();
		private ShopType	type;

		/// <summary>
		/// Hides both confirm popups before first use and subscribes to item selection, account,
		/// publisher goods and history events that drive the rest of the popup.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			attributes.popupBuyOne.gameObject.SetActive(false);
			attributes.popupBuyMany.gameObject.SetActive(false);
			attributes.scrollview.onInitializeItem = OnInitializeItem;
			EventManager.Add<SelectStoreItem>(OnSelectStoreItem);
			EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
			EventManager.Add<PublisherGoodsListReceived>(OnPublisherGoodsListReceived);
			EventManager.Add<UpdateHistoryInfo>(OnUpdateHistoryInfo);
		}

		protected override void afterOpen()
		{
			EventManager.Send<StorePopUpVisibleChanged>(new StorePopUpVisibleChanged(true));
		}

		protected override void afterClose()
		{
			EventManager.Send<StorePopUpVisibleChanged>(new StorePopUpVisibleChanged(false));
		}

		public void Show(ShopType type)
		{
			checkBeforeInitialize_step1(type);
		}

		/// <summary>
		/// Requests purchase counts and ranking war info only while Store.shopInfo is still null,
		/// so later opens go straight to step 2. The popup is not shown until the response arrives.
		/// </summary>
		private void checkBeforeInitialize_step1(ShopType type)
		{
			if (Store.shopInfo == null)
			{
				Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetShopInfo, (e) => {
					Store.shopInfo = (JObject)e["purchase_cnt"];
					DataManager.Instance.SetRankingWarInfo(e["ranking_war_info"]);

					checkBeforeInitialize_step2(type);
				}, null);
			}
			else
			{
				checkBeforeInitialize_step2(type);
			}
		}

		/// <summary>
		/// The OAD shop's goods come from its shop manager, so they are refreshed before Initialize
		/// reads them in SetStoreItems.
		/// </summary>
		private void checkBeforeInitialize_step2(ShopType type)
		{
			if (type == ShopType.OAD)
			{
				DataManager.Instance.oad.shopManager.refreshShopGoods(() =>
				{
					Initialize(type);
				});
			}
			else
			{
				Initialize(type);
			}
		}

		/// <summary>
		/// type is stored before OnUpdateAccountInfo because UpdateTopResource, SetStoreItems' row
		/// binding and the history handler all switch on it.
		/// </summary>
		private void Initialize(ShopType type)
		{
			base.Show();

			this.type = type;
			attributes.title.localize(string.Format("Glossary.Common.Shop.{0}", type.ToString()));

			OnUpdateAccountInfo(new UpdateAccountInfo());
			SetStoreItems(type);
		}

		private void UpdateTopResource()
		{
			UILabel resourceLabel = null;
			switch (type)
			{
				case ShopType.BloodStone:
					attributes.resource.SetActive(true);
					resourceLabel = attributes.resource.transform.SetChildLabelText("Label", DataManager.Instance.accountInfo.b_stone.ToString("N0"));
					resourceLabel.color = UISetting.GetResourceColor(CommonDataClass.GameResourceType.BLOOD_STONE);
					attributes.resource.transform.SetChildSpriteName("Icon", UISetting.GetResourceIcon(CommonDataClass.GameResourceType.BLOOD_STONE));
					break;
				case ShopType.RankingCoin:
					attributes.resource.SetActive(true);
					resourceLabel = attributes.resource.transform.SetChildLabelText("Label", DataManager.Instance.accountInfo.rw_pts.ToString("N0"));
					resourceLabel.color = UISetting.GetResourceColor(CommonDataClass.GameResourceType.RANKINGWAR_POINT);
					attributes.resource.transform.SetChildSpriteName("Icon", UISetting.GetResourceIcon(CommonDataClass.GameResourceType.RANKINGWAR_POINT));
					break;
				case ShopType.MineJewel:
					attributes.resource.SetActive(true);
					resourceLabel = attributes.resource.transform.SetChildLabelText("Label", DataManager.Instance.accountInfo.mj_enchant.ToString("N0"));
					resourceLabel.color = UISetting.GetResourceColor(CommonDataClass.GameResourceType.JEWEL_ENCHANT);
					attributes.resource.transform.SetChildSpriteName("Icon", UISetting.GetResourceIcon(CommonDataClass.GameResourceType.JEWEL_ENCHANT));
					break;
				// The Peri shop shows no currency. It raises a waiting state and asks the
				// publisher SDK for its goods list; OnPublisherGoodsListReceived later clears the
				// waiting state and rebuilds the rows.
				case ShopType.Peri:
					attributes.resource.SetActive(false);
					EventManager.Send<SetWaiting>(new SetWaiting(true));
					PublisherSDK.Instance.RequestGoodsList();
					break;
				default:
					attributes.resource.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// Rebuilds items for the given shop and configures the scroll view. The count passed to
		/// SetDataCount must match the list OnInitializeItem indexes for that type: items,
		/// VipTable.table or cashGoods.
		/// </summary>
		private void SetStoreItems(ShopType type)
		{
			items.Clear();

			// 상점의 아이템 리스트를 가져야 한다.
			if (type == ShopType.OAD)
			{
				items = Singleton<DataManager>.Instance.oad.shopManager.getAvailableShopGoods();
			}
			else
			{
				items = Shop.FindAll(e => e.shopID == (int)type);
			}

			// Rows appear in ascending shopOrder, e.g. orders 3, 1, 2 are shown as 1, 2, 3.
			items.Sort((x, y) => x.shopOrder.CompareTo(y.shopOrder));

			SBBUIScrollView scrollview = attributes.scrollview;
			// Currency-style shops use the small prefab, two per row. VIP uses one VIP row per
			// VipTable entry. Peri and any other shop use the large prefab, one per row.
			switch (type)
			{
			case ShopType.BloodStone:
			case ShopType.RankingCoin:
			case ShopType.Gold:
			case ShopType.MineJewel:
			case ShopType.Guild:
			case ShopType.OAD:
			    scrollview.__UI_ItemRenderer = attributes.itemSmallPrefab;
				scrollview.rowCount = 2;
                scrollview.SetDataCount(items.Count);
				break;
			case ShopType.Vip:
			    scrollview.__UI_ItemRenderer = attributes.vipItemPrefab;
				scrollview.rowCount = 1;
                scrollview.SetDataCount(VipTable.table.Count);
				break;
			case ShopType.Peri:
			    scrollview.__UI_ItemRenderer = attributes.itemLargePrefab;
				scrollview.rowCount = 1;

				// 상품 리스트에 상품 추가
				UpdateCashierItems();

				// 상품 수량 설정
                scrollview.SetDataCount(cashGoods.Count);
				break;
			default:
				// 공통 설정
			    scrollview.__UI_ItemRenderer = attributes.itemLargePrefab;
				scrollview.rowCount = 1;
                scrollview.SetDataCount(items.Count);
				break;
			}

			// 전체를 1페이지에 담아야 하는지
			UIWidget widget = scrollview.__UI_ItemRenderer.GetComponent<UIWidget>();
			if (widget != null)
			{
				scrollview.columnWidth = widget.width;
				scrollview.rowHeight = widget.height;
			}

			scrollview.applyProps();
		}
		
		/// <summary>
		/// Drops cash goods the account has already bought up to their account limit. History is a
		/// JSON object keyed by shop ID string, and a missing key counts as zero purchases. An
		/// accountCnt of 0 means no limit; with accountCnt 1 and a history count of 1, the good is
		/// removed.
		/// </summary>
		private void UpdateCashierItems()
		{
			// 결제 횟수 가져오기
			JObject history = JObject.Parse(DataManager.Instance.purchaseHistory.shop_purchase);

			// 계정 결제 상품 횟수 체크
			List<PublisherGoods> removeList = new List<PublisherGoods>();
			for (int i = 0; i < cashGoods.Count; i++)
			{
				Shop shop = Shop.Get(cashGoods[i].sid);
				int historyCount = 0;
				if(history[shop.ID.ToString()] != null)
				{
					historyCount = (int)history[shop.ID.ToString()];
				}

				if(shop.accountCnt != 0 && historyCount >= shop.accountCnt)
				{
					removeList.Add(cashGoods[i]);
				}
			}
			
			// 결제 횟수 초과 상품 리스트에서 삭제하기
			for (int j = 0; j < removeList.Count; j++)
			{
				// Removal waits until after the scan so the counting loop's indices stay valid.
				cashGoods.Remove(removeList[j]);
			}
		}

        /// <summary>
        /// The scroll view calls this for each row it fills. index selects from the same list whose
        /// count was given to SetDataCount for the current type.
        /// </summary>
        private void OnInitializeItem(GameObject go, int index)
        {
            // Rows and their buttons are named by index, e.g. row 4 becomes "4" with button
            // "button4".
            go.name = index.ToString();

            Transform goTransform = go.transform;

            UIButton button = goTransform.GetComponentInChildren<UIButton>();
            if (button != null)
            {
                button.name = string.Format("button{0}", index);
            }

	        if (type == ShopType.Vip)
	        {
	            StoreVIPItem vipItem = go.GetComponent<StoreVIPItem>();
	            if (vipItem != null)
	                vipItem.SetVIPItem(VipTable.table[index].ID);
	        }
	        else if (type == ShopType.Peri)
	        {
	            StoreItem storeItem = go.GetComponent<StoreItem>();
	            if (storeItem != null)
	                storeItem.SetSDKGoods(cashGoods[index], attributes.contentsPopup);
	        }
	        else
	        {
	            StoreItem storeItem = go.GetComponent<StoreItem>();
	            if (storeItem != null)
	                storeItem.SetShopItem(type, items[index].ID);
	        }
        }

		/// <summary>
		/// A good counts as free when its shop ID equals either of the two shop IDs held in the
		/// global value table.
		/// </summary>
		private bool isFreeItem(int goodsSID)
		{
            int serverFreeTicketSID = System.Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID).valueNum);
		    int serverFreeSID = System.Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID).valueNum);

		    return (goodsSID == serverFreeSID || goodsSID == serverFreeTicketSID);
		}

		/// <summary>
		/// 구매 화면 띠우기
		/// </summary>
		/// <param name="data"></param>
		private void OnSelectStoreItem(SelectStoreItem data)
		{
			// An unknown sid resets goods_sid to 0 and clears the free flag, so no purchase
			// proceeds for it.
			Coma.Data.Shop shop = Coma.Data.Shop.Get(data.sid);
			if (shop == null)
			{
				// 예외 처리
				goods_sid = 0;					
				isFreeItemAndPossibleToNoChargeBuy = false;
				return;
			}
			goods_sid = data.sid;
			isFreeItemAndPossibleToNoChargeBuy = data.isFreeItemAndPossibleToNoChargeBuy;

			// 무료 상품은 구매 확인없이 구매.
			if (isFreeItem(goods_sid) && isFreeItemAndPossibleToNoChargeBuy)
			{
				// Free goods flagged as buyable without charge skip confirmation and are bought
				// with a count of 1.
				BuyPopupCallback(1);
			}
			else if (isCountGoods(goods_sid))
			{
			    attributes.popupBuyMany.Show(goods_sid, BuyPopupCallback);
			}
			else
			{
				// 수량없는 상품은 단일 구매 팝업을 띄운다.
			    attributes.popupBuyOne.Show(goods_sid, BuyPopupCallback);
			}
		}

		/// <summary>
		/// 해당 상품이 수량을 지정하는 상품인지
		/// </summary>
		/// <param name="goodsSID"></param>
		/// <returns></returns>
		private bool isCountGoods(int goodsSID)
		{
			// Only goods that have a purchase limit and whose first parameter is an item count get
			// the multi-count popup.
			Shop shop = Shop.Get(goodsSID);
			if (shop != null && shop.purchaseCnt > 0 && shop.paramType01 == SHOP_PARAM_TYPE.ITEM_COUNT)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 구매전에 구매가능한지 유저에게 보여주었다이 가능한 내용을 체크. 문구를 같이 넘겨서 조율한다.
		/// </summary>
		/// <param name="count"></param>
		/// <returns></returns>
		private bool checkBeforePurchase(int count)
		{
			// Returns false, showing a message where one applies, in these cases: the shop entry
			// is missing, its purchase limit is reached, the adventure rank grade condition fails,
			// or it has no price data. It also refuses when the user lacks friend points, blood
			// stones or ranking war points. Shortfalls in other resource types fall through and
			// are left to the server.
			Shop shop = Shop.Get(this.goods_sid);
			if (shop == null)
			{
				return false;
			}

			// 구매 횟수 체크
			if (shop.purchaseCnt > 0)
			{
			    // e.g. with purchaseCnt 3 and 3 purchases already counted, the purchase is
			    // refused.
			    int purchase = SBBUIUtil.getGoodsPurchasedCount(shop);

				if (purchase >= shop.purchaseCnt)
				{
					SceneBase.ShowMessage(Lang.Get("UI.Purchase.OverDayLimit"), MessageBox.Type.OK);
					return false;
				}
			}

			// 특정 의뢰도 구매 가능
			if (shop.subParamType == SHOP_SUB_PARAM_TYPE.ADVENTURE_RANK_GRADE)
			{
                if (!DataManager.Instance.CheckStoreItemRankGrade(shop.subParamNum))
				{
					SceneBase.ShowMessage(Lang.Get("Error.BuyConditionNonstandard"), MessageBox.Type.OK);
					return false;
				}
			}

			// 재화 체크
			List<PriceTableData> priceList = SBBUIUtil.getPriceData(shop.priceID);
			if (priceList == null || priceList.Count == 0)
			{
				return false;
			}

			int size = priceList.Count;
			for (int i = 0, length = size; i < length; i++)
			{
				PriceTableData priceData = priceList[i];
				// Each price entry is checked against the user's own amount of that resource. A
				// shortfall in any blocking type stops the whole purchase.
				long resourceValue = SBBUIUtil.getMyResourceValue(priceData.type);

				// 구매하고자 하는 우편물의 가격이 유저가 가진 재화보다 많으면 리턴
				if (resourceValue < priceData.value)
				{
					string message = null;
					switch (priceData.type)
					{
					default:
						{
							// 아이템 종류의 재화는 체크하지 않는다. 서버에서 거를거임
						}
						break;
					case CommonDataClass.GameResourceType.FRIEND_POINT:
						{
							SceneBase.ShowMessage(Lang.Get("Error.Insufficient_FriendPoint"), MessageBox.Type.OK);
						}
						return false;

					case CommonDataClass.GameResourceType.TREASURE_COIN:
					case CommonDataClass.GameResourceType.JEWEL_ENCHANT:
					case CommonDataClass.GameResourceType.GAME_MONEY:
						{
							// 재화 부족 체크는 하지 않는다!!!!!! 상점에서 가져와서 메시지를 보여줄 데이터가 없다. _ NGUILocalize 참조
						}
						break;
					case CommonDataClass.GameResourceType.BLOOD_STONE:
						{
							SceneBase.ShowMessage(Lang.Get("Error.Insufficient_BloodStone"), MessageBox.Type.OK);
						}
						return false;

					case CommonDataClass.GameResourceType.RANKINGWAR_POINT:
						{
							SceneBase.ShowMessage(Lang.Get("Error.Insufficient_RankingWarPoint"), MessageBox.Type.OK);
						}
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 팝업에서 확인 버튼을 눌렀나????????
		/// </summary>
		/// <param name="count"></param>
		private void BuyPopupCallback(int count = 1)
		{
			// 구매전에 구매가능한지 유저에게 보여주었다이 가능한 내용을 체크. 문구를 같이 넘겨서 조율한다.
			if (!checkBeforePurchase(count))
			{
				return;
			}

			// Runs only after the server accepts the purchase. It stores the new history,
			// announces the response, then starts the reward sequence with the bought count.
			System.Action<JObject> requestSuccessAction = (result) =>
			{
				DataManager.Instance.SetHistoryInfo(result["history_info"]);

				EventManager.Send<ServerResponsed>(new ServerResponsed(CMMCMsgType.BuyShopGacha));
				StartCoroutine(ProcessReward(result, count));
			};

			// A no-charge free purchase is sent to the server as the negated shop ID, e.g. 120
			// goes out as -120.
			Singleton<NetworkManager>.Instance.BuyShopItem(isFreeItemAndPossibleToNoChargeBuy ? -goods_sid : goods_sid, count, requestSuccessAction, null);
		}

		/// <summary>
		/// Shows the item acquire popup and waits frame by frame for a ModalPopUpClosed event of
		/// the ItemAcquire type. It then removes the handler, lets any reserved master memories
		/// popup run to completion, applies the dropped rewards and refreshes the visible rows.
		/// </summary>
		private IEnumerator ProcessReward(JObject result, int count = 1)
		{
			// 팝업이 떠있는 동안에는 기다린다.
			bool popupVisible = true;
			// The handler closes over the local popupVisible flag, which is how the wait loop
			// below learns the popup has closed.
			EventManager.Handler<ModalPopUpClosed> OnModalPopUpClosed =
				(e) =>
				{
					if (e.modalPopUptype == ModalPopUpType.ItemAcquire)
					{
						popupVisible = false;
					}
				};
			EventManager.Add<ModalPopUpClosed>(OnModalPopUpClosed);

			SBBUIUtil.openItemAcquire(result, this.goods_sid, count);

			while (popupVisible)
			{
				yield return 0;
			}

			EventManager.Remove<ModalPopUpClosed>(OnModalPopUpClosed);

			// 생성된 퀘스트 등이 있을 수 있으므로 처리한다.
			yield return StartCoroutine(PopupMasterMemories.openIfReserved());
			DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray);

			// Store 새로 고침
			attributes.scrollview.Refresh();
		}

		/// <summary>
		/// The SDK list is cloned into cashGoods, and SetStoreItems then trims it through
		/// UpdateCashierItems before sizing the scroll view.
		/// </summary>
		private void OnPublisherGoodsListReceived(PublisherGoodsListReceived data)
		{
			//PublisherSDK 결제 goodslist
			cashGoods = PublisherSDK.goodsList.Clone();

			SetStoreItems(ShopType.Peri);

			EventManager.Send<SetWaiting>(new SetWaiting(false));
		}

		/// <summary>
		/// Besides the top currency, this sets the VIP badge and a progress bar toward the next VIP
		/// level, based on accumulated cash.
		/// </summary>
		private void OnUpdateAccountInfo(UpdateAccountInfo data)
		{
			UpdateTopResource();

			DC_ACCOUNT_INFO account = DataManager.Instance.accountInfo;
			transform.SetChildSpriteName("Window/Top/CurrentVIP/vip", string.Format("VipText{0}", account.vip_lv));

			UISlider slider = transform.FindComponent<UISlider>("Window/Top/CurrentVIP");
			List<VipTable> key = VipTable.table;
			VipTable vipInfo = key.GetLast();

			int current = 0;
			int range = 0;

			// The last VipTable entry is treated as the top level. At or above it, the bar is full
			// and shows the max text.
			if (account.vip_lv < vipInfo.vipLevel)
			{
				// Level 0 has no lower threshold, so its bar starts from 0.
				if (account.vip_lv != 0)
					range = key.Find(e => e.vipLevel == account.vip_lv).achieveCash;

				current = key.Find(e => e.vipLevel == account.vip_lv + 1).achieveCash;

				// Progress runs between this level's achieveCash and the next level's. For
				// example, thresholds 100 and 300 with 200 accumulated give 0.5 and "200 / 300".
				slider.value = (float)(account.c_accm_money - range) / (current - range);
				transform.setText("Window/Top/CurrentVIP/spend", string.Format("{0} / {1}", account.c_accm_money, current));
			}
			else
			{
				slider.value = 1f;
				transform.localize("Window/Top/CurrentVIP/spend", "UI.Common.Max");
			}
		}

		/// <summary>
		/// A history change can push cash goods past their account limit, so the Peri list is
		/// rebuilt to filter them again.
		/// </summary>
		private void OnUpdateHistoryInfo(UpdateHistoryInfo data)
		{
            // 고양이 상점
            if (type == ShopType.Peri)
			{
				SetStoreItems(ShopType.Peri);
			}
		}
	}
}
