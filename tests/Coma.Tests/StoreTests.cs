using System.Linq;
using Coma.Data;
using Coma.OutGame;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// The shop, reached from the Lobby's Store button as a user does.
	public class StoreTests
	{
		// The Store scene fetches the purchase counts; the Gold section lists its goods with the VIP spend bar; buying one
		// confirms its price, sends its sid and count, and the item reaches the account once the acquire pop-up is closed.
		[Fact]
		public void StoreSectionBuy()
		{
			using var s = new Session(r =>
			{
				r["GetShopInfo"] = JObject.Parse("{'purchase_cnt':{'3001':0}}");
				r["BuyShopGacha"] = JObject.Parse("{'reward_drop_item':[{'item_uid':50,'item_sid':10,'item_amt':1}]}");
			});
			string popup = "Store/storePopupPrefab(Clone)";
			Player.Program.Command("click Lobby/OnStoreButton");
			Assert.Equal("Store", Application.loadedLevelName);
			Assert.Equal(0, (int)OutGame.Store.shopInfo["3001"]);

			Player.Program.Command("click Store/storeLink/grid/Gold");
			Assert.Equal("Glossary.Common.Shop.Gold", Label(popup + "/title"));
			Assert.Equal("0 / 100", Label(popup + "/Window/Top/CurrentVIP/spend"));
			Player.Program.Command("click " + popup + "/scrollview/0/OnBuyClick");
			Assert.Equal("50", Label(popup + "/popupBuyOne/UIGrid_Price/0/Label"));
			Assert.Empty(s.Sent("BuyShopGacha"));

			Player.Program.Command("click " + popup + "/popupBuyOne/UIButton_Yes");
			Assert.Equal("[3001,1]", s.Sent("BuyShopGacha").Single()["args"].ToString(Formatting.None));
			Assert.Equal("Item.Name.10", Label("Store/ItemAcquire/name"));
			Player.Program.Command("click Store/ItemAcquire");
			Assert.Equal(10, DataManager.Instance.items.Single().sid);
		}

		// The summon section lists its two free summons, priced while the account is below the free level, the VIP section a row a VIP level with its
		// rewards, and the mine-jewel section buys its second row for the jewels it costs.
		[Fact]
		public void SummonVipAndJewelSectionsListTheirRows()
		{
			using var s = new Session(r => r["GetShopInfo"] = JObject.Parse("{'purchase_cnt':{}}"));
			string popup = "Store/storePopupPrefab(Clone)";
			Player.Program.Command("click Lobby/OnStoreButton");
			Player.Program.Command("click Store/storeLink/grid/Summon");
			Assert.Equal("UI.Store.Free.Limit", Label(popup + "/scrollview/1/timer"));
			Assert.Equal("10", Label(popup + "/scrollview/1/price/0/Label"));
			Player.Program.Command("click " + popup + "/Close");

			Player.Program.Command("click Store/storeLink/grid/Vip");
			Assert.Equal(3, Host.Find(popup + "/scrollview").GetComponentsInChildren<StoreVIPItem>().Length);
			Assert.Equal("100", Label(popup + "/scrollview/2/grid/rewardPrefab(Clone)/__UI_Label_Count"));
			Player.Program.Command("click " + popup + "/Close");

			Player.Program.Command("click Store/storeLink/grid/MineJewel");
			Player.Program.Command("click " + popup + "/scrollview/1/OnBuyClick");
			Player.Program.Command("click " + popup + "/popupBuyOne/UIButton_Yes");
			Assert.Equal("[7002,1]", s.Sent("BuyShopGacha").Single()["args"].ToString(Formatting.None));
		}

		// The cash section lists the publisher's goods; buying one asks, gets a pay id and goes to the cashier, which the
		// server refuses unpaid: the cash stays as it was.
		[Fact]
		public void CashBuyGoesToTheCashierAndIsRefusedUnpaid()
		{
			using var s = new Session(r =>
			{
				r["GetShopInfo"] = JObject.Parse("{'purchase_cnt':{}}");
				r["GetInAppGoodsList"] = JObject.Parse("{'goodslist':[{'_productid':'cash.100','_shopid':2001,'_price':0.99,'_use':1},{'_productid':'cash.500','_shopid':2002,'_price':4.99,'_use':1}]}");
				r["AccountCashChargeIssuePayId"] = JObject.Parse("{'payid':'pay-1'}");
			});
			string popup = "Store/storePopupPrefab(Clone)";
			Player.Program.Command("click Lobby/OnStoreButton");
			Player.Program.Command("click Store/storeLink/grid/Peri");
			Assert.Equal("4.99", Label(popup + "/scrollview/1/price/0/Label"));
			Player.Program.Command("click " + popup + "/scrollview/1/OnBuyClick");
			Assert.Empty(s.Sent("AccountCashChargeIssuePayId"));

			Player.Program.Command("click Store/MessageBox(Clone)/button_yes");
			Assert.Equal("[\"dev\",\"cash.500\",\"kakao\"]", s.Sent("AccountCashChargeIssuePayId").Single()["args"].ToString(Formatting.None));
			Assert.Single(s.Sent("BrataBexDevCashPayMent"));
			Assert.Equal(Localization.Get("Error.Cash_PayMent_Receipt_Auth_Fail"), Label("Store/MessageBox(Clone)/label_text"));
			Assert.Empty(s.Sent("HistoryInfo"));
			Assert.Equal(0, DataManager.Instance.accountInfo.c_money);
		}
	}
}
