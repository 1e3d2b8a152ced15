using System.Linq;
using Coma.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// The Equipment scene, reached from the Lobby's Items button: fitting, enhancing, growing and selling gear, the bulk
	// sale, fusion with its recovery, and the fusion's possible results.
	public class EquipmentTests
	{
		// Master 1001 (star grade 1) with 1500 gold, weapons 50 and 70-74 (sid 10, grade 1), helmet 51 (sid 11, grade 2) and
		// one enhancement stone 60 (sid 401); Items opens on them.
		static Session Gear(string gold = "1500", params (string request, string reply)[] replies)
		{
			var s = new Session(r =>
			{
				StoryTests.Team(r, ", g_money: " + gold);
				r["GetItemList"] = JObject.Parse("{item_list: [{uid: 50, sid: 10, amount: 1, lv: 1}, {uid: 51, sid: 11, amount: 1, lv: 1}, {uid: 60, sid: 401, amount: 1}"
					+ string.Concat(Enumerable.Range(70, 5).Select(uid => ", {uid: " + uid + ", sid: 10, amount: 1, lv: 1}")) + "]}");
				foreach (var (request, reply) in replies)
					r[request] = JToken.Parse(reply);
			});
			Player.Program.Command("click Lobby/OnItemsButton");
			Player.Program.Command("wait 1");
			return s;
		}

		static string Args(Session s, string request) => s.Sent(request).Last()["args"].ToString(Formatting.None);

		static string Icon(string path) => Host.Find(path + "/icon").GetComponent<UISprite>().spriteName;

		// Items fits the first master; a tapped weapon is compared alone and equipped into the weapon slot, then
		// unequipped from there, each as the server's master row says.
		[Fact]
		public void ItemsEquipsAWeaponOnTheMasterAndUnequipsIt()
		{
			using var s = Gear(replies: new[] { ("EquipItem", "{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 1, item_slt1: 50}, item_list: [{uid: 50, sid: 10, amount: 1, lv: 1, eq_sid: 1001}]}"),
				("UnequipItem", "{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 1, item_slt1: 0}, item_list: [{uid: 50, sid: 10, amount: 1, lv: 1}]}") });
			Assert.Equal(new[] { "50", "51", "70", "71", "72", "73", "74" }, Host.Find("Equipment/inventory").GetComponentsInChildren<Coma.OutGame.ItemButton>().Skip(1).Select(b => b.name));
			Player.Program.Command("click Equipment/inventory/50");
			Assert.Equal("UI.Equipment.Compare.Selected", Label("Equipment/ItemCompare/toolTip1/title"));
			Player.Program.Command("click Equipment/ItemCompare/toolTip1/button");
			Assert.Equal("[1001,50]", Args(s, "EquipItem"));
			Assert.Equal("item_10", Icon("Equipment/equipSlots0"));
			Assert.Equal(1001, DataManager.Instance.FindItem(50).eq_sid);

			Player.Program.Command("click Equipment/equipSlots0");
			Assert.Equal("UI.Equipment.Compare.Equipped", Label("Equipment/ItemCompare/toolTip1/title"));
			Player.Program.Command("click Equipment/ItemCompare/toolTip1/button");
			Assert.Equal("[1001,50]", Args(s, "UnequipItem"));
			Assert.Null(Icon("Equipment/equipSlots0"));
		}

		// A refused request changes nothing: the slot stays empty and the server's error is shown.
		[Fact]
		public void ARefusedEquipLeavesTheSlotEmpty()
		{
			using var s = Gear(replies: ("EquipItem", "{err_type: 1}"));
			Player.Program.Command("click Equipment/inventory/50");
			Player.Program.Command("click Equipment/ItemCompare/toolTip1/button");
			Assert.Single(s.Sent("EquipItem"));
			Assert.Null(Icon("Equipment/equipSlots0"));
			Assert.Equal(0, DataManager.Instance.FindItem(50).eq_sid);
			Assert.True(Host.Find("Equipment/MessageBox(Clone)").activeSelf);
		}

		// Enhancing asks for the step's gold and stones: the helmet's 5000 gold is more than the player holds, so Yes
		// stays off; the weapon's 100 is paid, its stone used up, and the result shows the enhanced weapon.
		[Fact]
		public void EnhancingNeedsTheStepsGold()
		{
			using var s = Gear(replies: ("UpgradeItem", "{account_info: {g_money: 1400}, item_list: [{uid: 50, sid: 10, amount: 1, lv: 1, u_lv: 1}, {uid: 60, amount: 0}]}"));
			Player.Program.Command("click Equipment/inventory/51");
			Player.Program.Command("click Equipment/ItemCompare/enhanceButton");
			Assert.Equal("5,000", Label("Equipment/popupEnhance/window/Section4/Cost"));
			Player.Program.Command("click Equipment/popupEnhance/yes");
			Assert.Empty(s.Sent("UpgradeItem"));
			Player.Program.Command("click Equipment/popupEnhance/no");

			Player.Program.Command("click Equipment/inventory/50");
			Player.Program.Command("click Equipment/ItemCompare/enhanceButton");
			Assert.Equal("[-]1 / 1", Label("Equipment/popupEnhance/window/Section3/Materials/0/Label"));
			Player.Program.Command("click Equipment/popupEnhance/yes");
			Assert.Equal("[50,1]", Args(s, "UpgradeItem"));
			Assert.Null(DataManager.Instance.FindItem(60));
			Assert.Equal(1400, DataManager.Instance.accountInfo.g_money);
			Assert.True(Host.Find("Equipment/popupResult").activeSelf);
			Assert.Equal(1, DataManager.Instance.FindItem(50).u_lv);
		}

		// An enhancement that fails keeps the item's step and says so, without the result pop-up.
		[Fact]
		public void AFailedEnhancementIsTold()
		{
			using var s = Gear(replies: ("UpgradeItem", "{account_info: {g_money: 1400}, item_list: [{uid: 60, amount: 0}]}"));
			Player.Program.Command("click Equipment/inventory/50");
			Player.Program.Command("click Equipment/ItemCompare/enhanceButton");
			Player.Program.Command("click Equipment/popupEnhance/yes");
			Assert.False(Host.Find("Equipment/popupResult").activeSelf);
			Assert.Equal("UI.Equipment.Enhancement.Fail", Label("Equipment/MessageBox(Clone)/label_text"));
		}

		// Growing goes as far as the gold reaches: 250 gold pays level 1's 100 but not level 2's 200 more, so Max asks
		// for level 2.
		[Fact]
		public void GrowingStopsWhereTheGoldEnds()
		{
			using var s = Gear("250", ("LevelupItem", "{account_info: {g_money: 150}, item_list: [{uid: 50, sid: 10, amount: 1, lv: 2}]}"));
			Player.Program.Command("click Equipment/inventory/50");
			Player.Program.Command("click Equipment/ItemCompare/growButton");
			Player.Program.Command("click Equipment/popupGrow/maxButton");
			Assert.Equal("Lv.2", Label("Equipment/popupGrow/endLabel"));
			Player.Program.Command("click Equipment/popupGrow/yes");
			Assert.Equal("[50,2]", Args(s, "LevelupItem"));
			Assert.Equal("2", Label("Equipment/inventory/50/level"));
			Assert.Equal("2", Label("Equipment/popupResult/label_valueLevel"));
		}

		// +1 stops at the item's max level: a grade-1 weapon grows to level 3 at most, however often +1 is pressed.
		[Fact]
		public void GrowingByOneStopsAtTheMaxLevel()
		{
			using var s = Gear(replies: ("LevelupItem", "{account_info: {g_money: 1200}, item_list: [{uid: 50, sid: 10, amount: 1, lv: 3}]}"));
			Player.Program.Command("click Equipment/inventory/50");
			Player.Program.Command("click Equipment/ItemCompare/growButton");
			Player.Program.Command("click Equipment/popupGrow/plusOneButton");
			Player.Program.Command("click Equipment/popupGrow/plusOneButton");
			Assert.Equal("Lv.3", Label("Equipment/popupGrow/endLabel"));
			Player.Program.Command("click Equipment/popupGrow/yes");
			Assert.Equal("[50,3]", Args(s, "LevelupItem"));
		}

		// The comparison hides its sell button; where a tutorial step shows it, the item is sold at its price and leaves
		// the inventory.
		[Fact]
		public void SellingOneItemRemovesIt()
		{
			using var s = Gear(replies: ("SellItem", "{account_info: {g_money: 1550}}"));
			Player.Program.Command("click Equipment/inventory/70");
			Assert.False(Host.Find("Equipment/ItemCompare/sellButton").activeSelf);
			EventManager.Send(new Coma.OutGame.Event.SetButtonVisible("sellButton", true));
			Player.Program.Command("click Equipment/ItemCompare/sellButton");
			Assert.Equal("50", Label("Equipment/popupSell/window/CostLabel"));
			Player.Program.Command("click Equipment/popupSell/yes");
			Assert.Equal("[70]", Args(s, "SellItem"));
			Assert.Null(DataManager.Instance.FindItem(70));
			Assert.Null(Host.Find("Equipment/inventory/70"));
		}

		// The bulk sale takes the tapped items, counts them and their price, and sells them in one request.
		[Fact]
		public void BulkSaleSellsThePickedItems()
		{
			using var s = Gear(replies: ("BatchSellItem", "{account_info: {g_money: 1600}}"));
			Player.Program.Command("click Equipment/OnSelectSellTab");
			Player.Program.Command("click Equipment/inventory/70");
			Player.Program.Command("click Equipment/inventory/71");
			Assert.Equal("2/50", Label("Equipment/popupSelectSell/countLabel"));
			Assert.Equal("100", Label("Equipment/popupSelectSell/moneyLabel"));
			Player.Program.Command("click Equipment/popupSelectSell/yesButton");
			Assert.Equal("[70,71]", Args(s, "BatchSellItem"));
			Assert.Null(DataManager.Instance.FindItem(71));
			Assert.Equal("0/50", Label("Equipment/popupSelectSell/countLabel"));
		}

		// Five weapons of grade 1 fuse for 1000 gold; the fusion fails, keeping one material, and the other four
		// are bought back at their restore price.
		[Fact]
		public void AFailedFusionIsRecovered()
		{
			using var s = Gear(replies: new[] { ("SynthesisItem", "{cost_element_item: [{uid: 50, amount: 1}, {uid: 70, amount: 0}, {uid: 71, amount: 0}, {uid: 72, amount: 0}, {uid: 73, amount: 0}], saved_cost: 500}"),
				("RecoverSynthesisItem", "{recover_item: [" + string.Join(", ", Enumerable.Range(70, 4).Select(uid => "{uid: " + uid + ", sid: 10, amount: 1, lv: 1}")) + "]}") });
			Player.Program.Command("click Equipment/OnCompositionTab");
			foreach (string uid in new[] { "50", "70", "71", "72", "73" })
				Player.Program.Command("click Equipment/inventory/" + uid);
			Assert.Equal("1,000", Label("Equipment/synthesisPanel/MoneySection/money"));
			Player.Program.Command("click Equipment/synthesisPanel/confirmButton");
			Assert.Equal("[1,50,70,71,72,73]", Args(s, "SynthesisItem"));
			Assert.Null(DataManager.Instance.FindItem(70));
			Assert.Equal("400", Label("Equipment/synthesisPanel/popupSynthesisFail/price"));
			Player.Program.Command("click Equipment/synthesisPanel/popupSynthesisFail/recoverButton");
			Player.Program.Command("click Equipment/synthesisPanel/popupSynthesisFail/confirm/window/yes");
			Assert.Single(s.Sent("RecoverSynthesisItem"));
			Assert.NotNull(DataManager.Instance.FindItem(70));
			Assert.NotNull(Host.Find("Equipment/inventory/73"));
		}

		// With materials of a grade picked, the package shows what that grade's fusion may give and how likely.
		[Fact]
		public void ThePackageShowsAFusionsPossibleResults()
		{
			using var s = Gear();
			Player.Program.Command("click Equipment/OnCompositionTab");
			Player.Program.Command("click Equipment/inventory/70");
			Player.Program.Command("click Equipment/synthesisPanel/OnPackageButton");
			var rows = Host.Find("Equipment/popupPackage/scrollview").GetComponentsInChildren<UILabel>().Where(l => l.name == "Probability").Skip(1).Select(l => l.text);
			Assert.Equal(new[] { "30.00%", "70.00%" }, rows);
		}

		// The sort pop-up's answer filters the gear by type and sorts it, the first key counting most.
		[Fact]
		public void SortingFiltersAndOrdersTheInventory()
		{
			using var s = Gear();
			foreach (string command in new[] { "click Equipment/OnSortButton", "click Equipment/popupSort/typeAllToggle", "click Equipment/popupSort/grade_l", "click Equipment/popupSort/ok" })
				Player.Program.Command(command);
			Assert.Equal(new[] { "51", "50", "70", "71", "72", "73", "74" }, Host.Find("Equipment/inventory").GetComponentsInChildren<Coma.OutGame.ItemButton>().Skip(1).Select(b => b.name));
			foreach (string command in new[] { "click Equipment/OnSortButton", "click Equipment/popupSort/typeAllToggle", "click Equipment/popupSort/weapon", "click Equipment/popupSort/ok" })
				Player.Program.Command(command);
			Assert.Equal(new[] { "50", "70", "71", "72", "73", "74" }, Host.Find("Equipment/inventory").GetComponentsInChildren<Coma.OutGame.ItemButton>().Skip(1).Select(b => b.name));
		}

		// The Lobby's Equipment button and MasterInfo's item slot, for a hero picked in the village, open the scene on
		// that master (not the first owned one), whose slots it shows.
		[Fact]
		public void TheMastersScreensOpenTheSceneOnTheirMaster()
		{
			foreach (string open in new[] { "click Lobby/OnEquipmentButton", "click Lobby/OnMasterInfoButton|click MasterInfo/OnItemClick" })
			{
				using var s = new Session(r =>
				{
					StoryTests.Team(r, ", team_slot1: 1002");
					r["GetCharacterList"] = JObject.Parse("{char_list: [{owner_uid: 1, sid: 1001, lv: 2, star_grade: 1}, {owner_uid: 1, sid: 1002, lv: 2, star_grade: 5, item_slt6: 80}]}");
					r["GetItemList"] = JObject.Parse("{item_list: [{uid: 80, sid: 10, amount: 1, lv: 3, eq_sid: 1002}]}");
				});
				Player.Program.Command("click Theme1/MyCharacters/1/Master1002");
				foreach (string command in open.Split('|'))
					Player.Program.Command(command);
				Player.Program.Command("wait 1");
				Assert.Equal(1002, Coma.OutGame.EquipmentGlobals.currentMasterID);
				Assert.Equal("3", Label("Equipment/equipSlots5/level"));
			}
		}
	}
}
