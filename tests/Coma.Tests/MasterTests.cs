using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Coma.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	public class MasterTests
	{
		// A list as the server packs it: deflated JSON in base64.
		static string Packed(string json)
		{
			var packed = new MemoryStream();
			using (var deflate = new DeflateStream(packed, CompressionLevel.Optimal))
				deflate.Write(Encoding.UTF8.GetBytes(JObject.Parse(json).ToString()));
			return Convert.ToBase64String(packed.ToArray());
		}

		// The ranking opens on combat power: the player's rank and score, then the accounts in the list's order, each
		// with its master pictures; another tab asks for its own list.
		[Fact]
		public void ContentRankingListsTheAccountsInRankOrder()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r);
				r["GetContentsRankingList"] = JObject.Parse("{rank: 2, score: 300, compressed_data: '" + Packed("{ranking_auid_list: [7, 1], simple_account_list: "
					+ "[{owner_uid: 1, name: 'Aria', cbt_pow: 300}, {owner_uid: 7, name: 'Brann', cbt_pow: 900}]}") + "'}");
			});
			Player.Program.Command("click Lobby/OnContentRankingButton");
			Assert.Equal(new JArray(0), s.Sent("GetContentsRankingList")[0]["args"]);
			Assert.Equal("300", Label("ContentRanking/myRanking/Label_ScoreValue"));
			Assert.Equal("master_1001", Host.Find("ContentRanking/myRanking/Texture1").GetComponent<UISprite>().spriteName);
			var rows = Host.Find("ContentRanking/scrollView").GetComponentsInChildren<Coma.OutGame.ContentRanking.ListItem>().Where(i => i.name.EndsWith("(Clone)")).ToArray();
			Assert.Equal(new[] { "[url=account:7]Brann[/url]", "[url=account:1]Aria[/url]" }, rows.Select(i => i.uiElements.Label_Nickname.text));
			Assert.Equal("900", rows[0].uiElements.Label_ScoreValue.text);

			Player.Program.Command("click ContentRanking/Button_3");
			Assert.Equal(new JArray(2), s.Sent("GetContentsRankingList")[1]["args"]);
		}

		// The talent screen opens the slot that the account's level has reached, then selects it; a talent picked there
		// goes to the server with the slot's level and the talent's number, and the account's talents come back.
		[Fact]
		public void PropertyOpensTheReachedSlotAndPicksATalent()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r, ", lv: 10, property: '1000000'");
				r["UnlockPropertySlot"] = JObject.Parse("{account_info: {uid: 1, lv: 10, property: '1400000'}}");
				r["SelectProperty"] = JObject.Parse("{account_info: {uid: 1, lv: 10, property: '1200000'}}");
			});
			Player.Program.Command("click Lobby/OnPropertyButton");
			Assert.Equal(new JArray(10), s.Sent("UnlockPropertySlot").Single()["args"]);
			Assert.True(Host.Find("Property/__UI_PropertySlot_Array1/__UI_GameObject_Selection").activeSelf);
			Player.Program.Command("click Property/__UI_PropertySelectItem_Array1/__UI_Button_Select");
			Assert.Equal(new JArray(10, 2), s.Sent("SelectProperty").Single()["args"]);
			Assert.Equal("1200000", DataManager.Instance.accountInfo.property);
		}

		// The hex defence's help button opens its help pop-up, which OK closes.
		[Fact]
		public void OadHelpOpensAndCloses()
		{
			using var s = new Session(r => StoryTests.Team(r, ", lv: 20"));
			Player.Program.Command("click Lobby/OnOADButton");
			Player.Program.Command("click OAD/__UI_childUIs0/UIButton_Help");
			Assert.True(Host.Find("OAD/__UI_childUIs10").activeSelf);
			Assert.Equal(Localization.Get("UI.OAD.Help.Info"), Label("OAD/__UI_childUIs10/UILabel_Content"));
			Player.Program.Command("click OAD/__UI_childUIs10/UIButton_OK");
			Assert.False(Host.Find("OAD/__UI_childUIs10").activeSelf);
		}

		// The core screen opens from the Lobby on the owned core; with its parts it evolves, showing the enhance pop-up,
		// and it is equipped.
		[Fact]
		public void ACoreIsEvolvedAndEquipped()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r, ", lv: 20");
				r["GetCoreList"] = JObject.Parse("{core_list: [{owner_uid: 1, sid: 1, grade: 1}]}");
				r["GetCorePartsList"] = JObject.Parse("{core_parts_list: [{owner_uid: 1, sid: 1, amount: 40}]}");
				r["CreateOrUpgradeCore"] = JObject.Parse("{core: {owner_uid: 1, sid: 1, grade: 2}, core_parts: [{owner_uid: 1, sid: 1, amount: 10}]}");
				r["EquipCore"] = JObject.Parse("{core_sid: 1}");
			});
			Player.Program.Command("click Lobby/OnCoreClick");
			Player.Program.Command("wait 2");
			Assert.Equal("40/30", Label("CoreSystem/CoreInfo/CorePartsCount/Label"));
			Player.Program.Command("click CoreSystem/CoreInfo/UpgradeCore");
			Assert.Equal(new JArray(1), s.Sent("CreateOrUpgradeCore").Last()["args"]);
			Assert.True(Host.Find("CoreSystem/popupEnhance").activeSelf);
			Assert.Equal(2, DataManager.Instance.cores[0].grade);
			Assert.Equal(10, DataManager.Instance.coreParts[0].amount);
			Player.Program.Command("click CoreSystem/OnClickEquipCore");
			Assert.Equal(1, DataManager.Instance.accountInfo.equip_core);
		}

		// The masters button opens the list, the team's masters first; a tapped one opens its detail with its model, and
		// next steps to the one after it in the list.
		[Fact]
		public void MasterListOpensADetailAndStepsToTheNext()
		{
			using var s = new Session(r => StoryTests.Team(r));
			Player.Program.Command("click Lobby/OnMastersButton");
			Assert.Equal("Master.Name.1001", Host.Find("MasterInfo/MasterList/scrollview").GetComponentInChildren<Coma.OutGame.MasterListItem>().name);
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			Assert.False(Host.Find("MasterInfo/MasterList").activeSelf);
			Assert.NotNull(Host.Find("MasterInfo/MasterSetting/spawn/Master1001"));
			Assert.False(Host.Find("MasterInfo/MasterSetting/info/NextCharacter/prev").GetComponent<UIButton>().isEnabled);
			Player.Program.Command("click MasterInfo/OnClickNext");
			Assert.Equal(36, DataManager.Instance.uiLogicManager.masterInfo.selectedMasterID);
			Assert.True(Host.Find("MasterInfo/MasterSetting/info/NextCharacter/prev").GetComponent<UIButton>().isEnabled);
		}

		// A master's skins: the paid one shows its price, and its buy asks first, then sends the purchase and shows it owned.
		[Fact]
		public void PaidSkinIsBoughtAfterAYes()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r);
				r["BuyCharacterSkin"] = JObject.Parse("{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 1, h_skin_sids: '10012'}}");
			});
			Player.Program.Command("click Lobby/OnMastersButton");
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			string skin = "MasterInfo/MasterSetting/skinScrollView/skinItemPrefab(Clone)#2";
			Assert.Equal("50", Session.Label(skin + "/priceLabel"));
			Player.Program.Command("click " + skin + "/buyButton");
			Player.Program.Command("click MasterInfo/MessageBox(Clone)/button_yes");
			Assert.Equal(new JArray(1001, 10012, 1), s.Sent("BuyCharacterSkin").Single()["args"]);
			Assert.False(Host.Find(skin + "/buyButton").activeSelf);
		}

		// Growing all of a master's items asks the cost first, and after a yes sends the level-up for that master; the
		// result counts the item up to its new level, which the item keeps once the result is closed.
		[Fact]
		public void UpgradeAllAsksTheCostThenLevelsTheMastersItems()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r, ", g_money: 1000");
				r["GetCharacterList"] = JObject.Parse("{char_list: [{owner_uid: 1, sid: 1001, lv: 2, star_grade: 1, item_slt1: 50}]}");
				r["GetItemList"] = JObject.Parse("{item_list: [{uid: 50, sid: 10, amount: 1, lv: 1}]}");
				r["GetItemBatchLevelupCost"] = JObject.Parse("{upgradeable_item_exists: true, cost_money: 100}");
				r["ItemBatchLevelup"] = JObject.Parse("{levelup_item_list: [{uid: 50, sid: 10, amount: 1, lv: 2}]}");
			});
			Player.Program.Command("click Lobby/OnMastersButton");
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			Player.Program.Command("click MasterInfo/MasterSetting/UIButton_UpgradeAll");
			Assert.Equal(new JArray(1001), s.Sent("GetItemBatchLevelupCost").Single()["args"]);
			Player.Program.Command("click MasterInfo/MessageBox(Clone)/button_yes");
			Assert.Equal(new JArray(1001), s.Sent("ItemBatchLevelup").Single()["args"]);
			Player.Program.Command("wait 2");
			Assert.Equal(Localization.Format("Glossary.Common.Level", 2), Label("MasterInfo/MasterSetting/itemUpgradeResultPopup/Levelups/1/Label"));
			Assert.Equal(1, DataManager.Instance.FindItem(50).lv);
			Player.Program.Command("click MasterInfo/MasterSetting/itemUpgradeResultPopup/Close");
			Assert.Equal(2, DataManager.Instance.FindItem(50).lv);
		}

		// A master on a level-4 account with 100 common parts, at level 1 with 10 exp and 45 of its own parts, and three
		// potions of 150 exp.
		static void Grower(JObject r, string master = "lv: 1, exp: 10, star_grade: 1")
		{
			StoryTests.Team(r, ", lv: 4, ccup: 100, g_money: 1000");
			r["GetCharacterList"] = JObject.Parse("{char_list: [{owner_uid: 1, sid: 1001, " + master + "}]}");
			r["GetItemList"] = JObject.Parse("{item_list: [{uid: 60, sid: 501, amount: 3}]}");
			r["GetCharPartsList"] = JObject.Parse("{char_parts_list: [{owner_uid: 1, sid: 1001, amount: 45}]}");
		}

		static JObject Decoded(JObject request) => JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)request["args"][0])));

		// Two potions put in the level-up's slots go to the server as one potion used twice; the level shown rises
		// to the one the reply gives, and the potion left is counted.
		[Fact]
		public void TwoPotionsRaiseTheMastersLevel()
		{
			using var s = new Session(r =>
			{
				Grower(r);
				r["UseCharExpPortionItems"] = JObject.Parse("{target_char: {owner_uid: 1, sid: 1001, lv: 3, exp: 10, star_grade: 1}, use_items: [{uid: 60, sid: 501, amount: 1}]}");
			});
			Player.Program.Command("click Lobby/OnMastersButton");
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			Player.Program.Command("click MasterInfo/MasterSetting/OnLevelUpClick");
			Player.Program.Command("click MasterInfo/MasterSetting/popupLevelUp/Potions/501");
			Player.Program.Command("click MasterInfo/MasterSetting/popupLevelUp/Potions/501");
			Assert.Equal("3", Label("MasterInfo/MasterSetting/popupLevelUp/nextLevel"));
			Player.Program.Command("click MasterInfo/MasterSetting/popupLevelUp/OK");
			Player.Program.Command("wait 1");
			Assert.Equal(new JArray(1001, 60, 2, 0, 0, 0, 0, 0, 0), s.Sent("UseCharExpPortionItems").Single()["args"]);
			Assert.Equal("3", Label("MasterInfo/MasterSetting/popupLevelUp/currentLevel"));
			Assert.Equal("3", Label("MasterInfo/MasterSetting/info/category/contents/overviewpanel/master/level"));
			Assert.Equal("1", Label("MasterInfo/MasterSetting/popupLevelUp/Potions/501/Amount"));
		}

		// Common parts raise a grade-4 master to grade 5, which the overview shows; the same pop-up then transcends it,
		// and the ability pop-up that the transcended master opens spends its point on the server.
		[Fact]
		public void CommonPartsRaiseTheGradeThenTranscendAndAPointIsSpent()
		{
			using var s = new Session(r =>
			{
				Grower(r, "lv: 2, star_grade: 4");
				r["UpgradeCharacter"] = JObject.Parse("{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 5}, char_parts: [{owner_uid: 1, sid: 1001, amount: 0}], account_info: {ccup: 95, ccul: 5}}");
				r["ReqTranscend"] = JObject.Parse("{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 5, tc_lv: 1}, account_info: {ccup: 90, ccul: 10}}");
				r["TranscendStatDistribute"] = JObject.Parse("{char: {owner_uid: 1, sid: 1001, lv: 2, star_grade: 5, tc_lv: 1, tc_physical_pwr_point: 1}}");
			});
			string setting = "MasterInfo/MasterSetting/";
			Player.Program.Command("click Lobby/OnMastersButton");
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			Player.Program.Command("click " + setting + "info/category/contents/overviewpanel/master/UseButton");
			Player.Program.Command("click " + setting + "popupCommonParts/Window/Info/UseButton");
			Assert.Equal(new JArray(1001, 5), s.Sent("UpgradeCharacter").Single()["args"]);
			Assert.Equal(5, Host.Find(setting + "info/category/contents/overviewpanel/master/stargrade").GetComponent<Coma.OutGame.GradeStars>().Value);
			Assert.Equal("95", Label(setting + "popupCommonParts/Window/Info/Owned"));

			Player.Program.Command("click " + setting + "popupCommonParts/Window/Info/UseButton");
			Assert.Equal(JObject.Parse("{sid: 1001, amount: 5}"), Decoded(s.Sent("ReqTranscend").Single()));
			Assert.Equal("+1", Label(setting + "text_transcendenceLevel"));

			Player.Program.Command("click " + setting + "button_transcendenceAbilitySelect");
			Player.Program.Command("click MasterInfo/PopupTranscendenceAbilitySelect/PopupTranscendenceAbilityItem1/button_plus");
			Player.Program.Command("click MasterInfo/PopupTranscendenceAbilitySelect/button_ok");
			Assert.Equal(new JObject { ["stattype"] = 1, ["count"] = 1 }, Decoded(s.Sent("TranscendStatDistribute").Single())["statInfoList"][0]);
			Assert.False(Host.Find("MasterInfo/PopupTranscendenceAbilitySelect").activeSelf);
			Assert.Equal(1, DataManager.Instance.FindMaster(1001).tc_physical_pwr_point);
		}

		// Each growth that the server refuses (none is in the reply file) shows the error and leaves the masters, their
		// items and the memories as they were.
		[Fact]
		public void RefusedGrowthLeavesTheMastersAsTheyWere()
		{
			using var s = new Session(r =>
			{
				Grower(r, "lv: 1, exp: 10, star_grade: 4, item_slt1: 50}, {owner_uid: 1, sid: 1002, lv: 2, star_grade: 5, tc_lv: 1");
				r["GetItemList"] = JObject.Parse("{item_list: [{uid: 60, sid: 501, amount: 3}, {uid: 50, sid: 10, amount: 1, lv: 1}]}");
				r["GetMailList"] = JObject.Parse("{total_mail_num: 1, mail_list: [{uid: 7, title: 'Gift', attach: '3,0,100'}]}");
				r["GetItemBatchLevelupCost"] = JObject.Parse("{upgradeable_item_exists: true, cost_money: 100}");
			});
			string setting = "MasterInfo/MasterSetting/";
			void refused(string scene, string request)
			{
				Assert.Single(s.Sent(request));
				Assert.Equal(Localization.Get("Error.UnknownRequest"), Label(scene + "/MessageBox(Clone)/label_text"));
				Player.Program.Command("click " + scene + "/MessageBox(Clone)/button_ok");
			}
			foreach (string command in new[] { "click Lobby/OnMailButton", "click Lobby/Mail/__UI_ScrollView/0", "click Lobby/Mail/__UI_Button_GetAttachment" })
				Player.Program.Command(command);
			refused("Lobby", "ReadMailAndGetAttachment");
			Assert.Null(Host.Find("Lobby/PopupMasterMemories"));

			foreach (string command in new[] { "click Lobby/OnMastersButton", "click MasterInfo/MasterList/scrollview/Master.Name.1001", "click " + setting + "OnLevelUpClick",
				"click " + setting + "popupLevelUp/Potions/501", "click " + setting + "popupLevelUp/OK" })
				Player.Program.Command(command);
			refused("MasterInfo", "UseCharExpPortionItems");
			Assert.Equal("1", Label(setting + "popupLevelUp/currentLevel"));
			Assert.Equal(1, DataManager.Instance.FindMaster(1001).lv);

			Player.Program.Command("click " + setting + "popupLevelUp/OnClickCancel");
			Player.Program.Command("click " + setting + "info/category/contents/overviewpanel/master/UseButton");
			Player.Program.Command("click " + setting + "popupCommonParts/Window/Info/UseButton");
			refused("MasterInfo", "UpgradeCharacter");
			Assert.Equal(4, Host.Find(setting + "info/category/contents/overviewpanel/master/stargrade").GetComponent<Coma.OutGame.GradeStars>().Value);

			Player.Program.Command("click " + setting + "popupCommonParts/Close");
			Player.Program.Command("click " + setting + "UIButton_UpgradeAll");
			Player.Program.Command("click MasterInfo/MessageBox(Clone)/button_yes");
			refused("MasterInfo", "ItemBatchLevelup");
			Assert.False(Host.Find(setting + "itemUpgradeResultPopup").activeSelf);
			Assert.Equal(1, DataManager.Instance.FindItem(50).lv);

			Player.Program.Command("click MasterInfo/OnClickNext");
			Player.Program.Command("click " + setting + "button_transcendenceLevelUp");
			Player.Program.Command("click " + setting + "popupCommonParts/Window/Info/UseButton");
			refused("MasterInfo", "ReqTranscend");
			Assert.Equal(1, DataManager.Instance.FindMaster(1002).tc_lv);

			foreach (string command in new[] { "click " + setting + "button_transcendenceAbilitySelect",
				"click MasterInfo/PopupTranscendenceAbilitySelect/PopupTranscendenceAbilityItem1/button_plus", "click MasterInfo/PopupTranscendenceAbilitySelect/button_ok" })
				Player.Program.Command(command);
			refused("MasterInfo", "TranscendStatDistribute");
			Assert.True(Host.Find("MasterInfo/PopupTranscendenceAbilitySelect").activeSelf);
			Assert.Equal(0, DataManager.Instance.FindMaster(1002).tc_physical_pwr_point);
		}

		// A mail whose attachment unlocks a master opens its memories; the master screen's relationships then count it
		// among the related masters.
		[Fact]
		public void AnUnlockedMastersMemoriesOpenAndItsRelationshipsCountIt()
		{
			using var s = new Session(r =>
			{
				Grower(r);
				r["GetMailList"] = JObject.Parse("{total_mail_num: 1, mail_list: [{uid: 7, title: 'Gift', attach: '3,0,100'}]}");
				r["ReadMailAndGetAttachment"] = JObject.Parse("{muid: 7, reward_drop_item: [{item_sid: 102, item_amt: 1}]}");
			});
			Player.Program.Command("click Lobby/OnMailButton");
			Player.Program.Command("click Lobby/Mail/__UI_ScrollView/0");
			Player.Program.Command("click Lobby/Mail/__UI_Button_GetAttachment");
			Player.Program.Command("click Lobby/ItemAcquire");
			Assert.True(Host.Find("Lobby/PopupMasterMemories").activeSelf);
			Assert.Equal(Localization.Get("Master.Name.1002"), Label("Lobby/PopupMasterMemories/Window/Info/Name"));
			Player.Program.Command("wait 3");
			Assert.False(Host.Find("Lobby/PopupMasterMemories").activeSelf);

			Player.Program.Command("click Lobby/OnMastersButton");
			Player.Program.Command("click MasterInfo/MasterList/scrollview/Master.Name.1001");
			Player.Program.Command("click MasterInfo/OnRelationButton");
			Assert.True(Host.Find("MasterInfo/Relationship/RelatedMaster1/owned").activeSelf);
			Assert.True(Host.Find("MasterInfo/Relationship/RelatedMaster2/notOwned").activeSelf);
			Assert.Equal("1", Host.Find("MasterInfo/Relationship").GetComponent<Coma.OutGame.RelationshipPopup>().uiElements.totalStar.value.text);
		}
	}
}
