using System.Linq;
using Coma.Data;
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
	}
}
