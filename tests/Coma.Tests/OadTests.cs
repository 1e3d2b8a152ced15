/*
 * Plays the OAD base mode end to end. Player.Program.Command clicks named UI objects and waits,
 * while a Session answers each request from canned replies filled in by its constructor callback.
 * Account supplies the replies every test shares, and each test then overrides or adds entries.
 * Session.Reply swaps in a reply while a test runs. Each test checks the requests recorded by
 * Sent, usually by their args, along with label texts, the active flags of panels and the state
 * held in DataManager.
 */
using System;
using System.Linq;
using System.Text;
using Coma.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player.Program;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// The attack-and-defend base mode, reached from the Lobby's OAD button, as a user plays it.
	public class OadTests
	{
		/// <summary>
		/// Map is the path prefix of map 1's loaded clone, with area and spawn point names appended
		/// to it.
		/// </summary>
		const string Map = "OAD/__UI_childUIs1/GameObject_MapLoadArea/Map1(Clone)/";

		// A level 20 account with two masters, every tutorial seen, and Kael (1001) guarding the first area of map 1.
		static void Account(JObject r)
		{
			r["GetMyAccountInfo"] = JObject.Parse("{account_info:{uid:1,n_name:'Aria',lv:20,tut_step:100,max_stage:'{\\'1\\':101}',team_slot1:1001}}");
			r["GetCharacterList"] = JObject.Parse("{char_list:[{owner_uid:1,sid:1001,lv:2,star_grade:1},{owner_uid:1,sid:1002,lv:1,star_grade:1}]}");
			r["GetNewcntInfo"] = JObject.Parse("{tutorial_info:{flag0:'18446744073709551615',flag1:'18446744073709551615',flag2:'0'}}");
			// The battle key bk set here comes back later in the matching, battle start and battle
			// end requests.
			r["AccountOad"] = JObject.Parse("{dc_account_oad:{a_uid:1,oadBattle:\"{currentBattleKey:'bk'}\"}}");
			// The saved placement puts object 1001 on position 0 of area 0 in map 1, which is the
			// one master the label below counts as placed.
			r["AccountOadPlacement"] = JObject.Parse("{dc_account_oad_placement:{a_uid:1,currentMapId:1,map:'[{mapID:1,areaList:[{areaId:0,positionInfoList:[{positionIndex:0,objectID:1001,objectType:1}]}]}]'}}");
		}

		[Fact]
		public void OadPlacesAMasterInAnAreaAndSavesTheArea()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["AccountOadSetAreaPlacement"] = new JObject();
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Assert.Equal("OAD", Application.loadedLevelName);
			// Entering the mode sends exactly one placement request.
			Assert.Single(s.Sent("AccountOadPlacement"));
			Assert.Equal("1/3", Label("OAD/__UI_childUIs0/UILabel_MasterValue"));

			// A placement given up with Cancel is not kept.
			Command("click " + Map + "Array_MapArea2/oad_map_area_2");
			Command("click OAD/__UI_childUIs2/Master/ScrollView/__UI_ItemRenderer(Clone)/oad_card_list_master_0");
			Command("click " + Map + "Array_MapArea2/GameObject_MapSpawnPointPrefab(Clone)/oad_map_spawn_point_2_0");
			// Cancel drops the placement just picked, so the placed count stays at 1/3.
			Command("click OAD/__UI_childUIs2/UIButton_Cancel");
			Assert.Equal("1/3", Label("OAD/__UI_childUIs0/UILabel_MasterValue"));

			// The second area: Lune (the free master, listed first) goes on its first place.
			Command("click " + Map + "Array_MapArea1/oad_map_area_1");
			Command("click OAD/__UI_childUIs2/Master/ScrollView/__UI_ItemRenderer(Clone)/oad_card_list_master_0");
			Command("click " + Map + "Array_MapArea1/GameObject_MapSpawnPointPrefab(Clone)/oad_map_spawn_point_1_0");
			// The area's own label counts its single place as filled.
			Assert.Equal("1/1", Label("OAD/__UI_childUIs3/UILabel_MasterValue"));
			Command("click OAD/__UI_childUIs2/UIButton_OK");
			// The saved area's args are map id 1 and a Base64 string. The test decodes that string
			// as UTF-8 and compares it with the JSON of area 1, which holds the master 1002 on
			// position 0.
			JArray args = (JArray)s.Sent("AccountOadSetAreaPlacement")[0]["args"];
			Assert.Equal(1, (int)args[0]);
			Assert.Equal("{\"areaId\":1,\"positionInfoList\":[{\"positionIndex\":0,\"objectID\":1002,\"objectType\":1}]}", Encoding.UTF8.GetString(Convert.FromBase64String((string)args[1])));
			Assert.Equal("2/3", Label("OAD/__UI_childUIs0/UILabel_MasterValue"));
			// The spawn point's sprite switches to the placed master's sprite.
			Assert.Equal("master_1002", Host.Find(Map + "Array_MapArea1/GameObject_MapSpawnPointPrefab(Clone)/cardItemSprite").GetComponent<UISprite>().spriteName);
		}

		// The main screen's shop lists the OAD goods (after today's card list) and buys one.
		[Fact]
		public void OadShopListsItsGoodsAndBuysOne()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["GetShopInfo"] = JObject.Parse("{purchase_cnt:{}}");
				r["ShopOadCardList"] = new JObject();
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click OAD/__UI_childUIs0/UIButton_Store");
			// Opening the store sends a single card-list request.
			Assert.Single(s.Sent("ShopOadCardList"));
			Assert.Equal("Glossary.Common.Shop.OAD", Label("OAD/StorePopup(Clone)/title"));
			Command("click OAD/StorePopup(Clone)/scrollview/1/OnBuyClick");
			Command("click OAD/StorePopup(Clone)/popupBuyOne/UIButton_Yes");
			// The purchase is checked through the two integer args of BuyShopGacha.
			Assert.Equal(new[] { 8002, 1 }, s.Sent("BuyShopGacha")[0]["args"].ToObject<int[]>());
		}

		[Fact]
		public void OadMatchingTriesAgainUntilAnOpponentIsFoundThenBattlesOnTheirMap()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// The first matching reply has an empty list, so no opponent is found and the
				// matching panel stays open.
				r["OadMatchingRequest"] = JObject.Parse("{RequestMatchingInfo:[]}");
				r["OadRequestMatchingDetail"] = JObject.Parse("{dc_account_oad_target:{a_uid:7},accountoadmap:{mapID:1,areaList:[{areaId:0,positionInfoList:[{positionIndex:0,objectID:1002,objectType:1}]}]},"
					+ "visit_info:{account_info:{uid:7,n_name:'Brann',lv:2,buff:'{}'},char_list:[{sid:1002,lv:1,star_grade:2}]}}");
				r["OadBattleStart"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
				r["OadBattleEnd"] = new JObject();
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click OAD/__UI_childUIs0/UIButton_Battle");
			Assert.True(Host.Find("OAD/__UI_childUIs4").activeSelf);
			// Nobody this time: the search goes on after the global value's delay.
			s.Reply("OadMatchingRequest", JObject.Parse("{RequestMatchingInfo:[{accountOadBattleInfo:{elo:1200},dc_simple_account:{owner_uid:7,name:'Brann',info:''},currentMapID:1}]}"));
			// The 61-second wait is long enough for the retry delay to pass.
			Command("wait 61");
			// The second matching request sends the battle key followed by three integers.
			Assert.Equal(new JArray("bk", 2, 2, 0), s.Sent("OadMatchingRequest")[1]["args"]);
			// Finding a candidate triggers a detail request for that candidate's uid.
			Assert.Equal(7, (int)s.Sent("OadRequestMatchingDetail")[0]["args"][0]);
			Assert.False(Host.Find("OAD/__UI_childUIs4").activeSelf);
			Assert.Equal("Brann", Label("OAD/__UI_childUIs5/UILabel_UserName"));
			// The level comes from the candidate's char_list entry, lv 1.
			Assert.Equal("Lv.1", Label("OAD/__UI_childUIs5/ScrollView_CardList/__UI_ItemRenderer(Clone)/UILabel_Level"));

			Command("click OAD/__UI_childUIs5/UIButton_Battle");
			// Battle start carries the battle key in Base64, the target uid 7 and 0.
			Assert.Equal(new JArray(Convert.ToBase64String(Encoding.UTF8.GetBytes("bk")), 7, 0), s.Sent("OadBattleStart")[0]["args"]);

			// Their map: the nexus at their level, their master on the first area's first place, the walls of the empty
			// areas gone. Their master's fall wins; the end request carries its row, and the OAD result shows.
			Command("wait 3");
			Coma.Game.OadStage stage = UnityEngine.Object.FindObjectOfType<Coma.Game.OadStage>();
			Coma.Game.FieldActors[] groups = stage.GetComponents<Coma.Game.FieldActors>();
			// The nexus level 2 equals the opponent's account lv.
			Assert.Equal(2, groups[0].elements[0].level);
			// The second actor group's first element is the opponent's master prefab, and the
			// third group's is empty.
			Assert.Equal(("Assets/Resources/Game/Master/Master1002.prefab", ""), (groups[1].elements[0].actor.uri, groups[2].elements[0].actor.uri));
			// Only the first item keeps the wall prefab, and the other two have empty uris.
			Assert.Equal(new[] { "Assets/Resources/Game/Oad/Wall.prefab", "", "" }, stage.GetComponent<Coma.Game.FieldItems>().elements.Select(w => w.item.uri));
			// The local player kills the one master that is not the local player's.
			StageTests.Kill(Coma.Game.Field.instance.players[0], Coma.Game.Field.instance.masters.Single(m => !m.IsLocalPlayer));
			Command("wait 8");
			// The end request's single arg is Base64 UTF-8 JSON, and the test reads battleKey,
			// targetAuid and isWin from it.
			JObject end = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)s.Sent("OadBattleEnd")[0]["args"][0])));
			Assert.Equal(("bk", 7, true), ((string)end["battleKey"], (int)end["targetAuid"], (bool)end["isWin"]));
			Assert.True(Host.Find("GameScene/ResultOAD/Win").activeSelf);
		}

		[Fact]
		public void OadUnitInfoShowsAMasterAndUpgradesAnOwnedCardForItsPrice()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// This override holds card 1 at level 1 with 3 copies. The upgrade reply then
				// returns level 2 with 0 copies.
				r["AccountOad"] = JObject.Parse("{dc_account_oad:{a_uid:1,oadCard:'[{id:1,level:1,count:3}]'}}");
				r["AccountOadCardUpgrade"] = JObject.Parse("{dc_account_oad:{a_uid:1,oadCard:'[{id:1,level:2,count:0}]'}}");
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click " + Map + "Array_MapArea1/oad_map_area_1");
			Command("click OAD/__UI_childUIs2/Master/ScrollView/__UI_ItemRenderer(Clone)/UIButton_Info");
			Assert.Equal("Lune", Label("OAD/__UI_childUIs9/Transform_MasterInfoRoot/name"));
			Command("click OAD/__UI_childUIs9/UIButton_OK");
			Command("click OAD/__UI_childUIs2/MonsterTab");
			// The monster card shows its 3 copies.
			Assert.Equal("3/3", Label("OAD/__UI_childUIs2/Monster/ScrollView/__UI_ItemRenderer(Clone)/UILabel_Count"));
			Command("click OAD/__UI_childUIs2/Monster/ScrollView/__UI_ItemRenderer(Clone)/UIButton_Info");
			// The upgrade panel shows the next level, 2, and a price of 500.
			Assert.Equal("Lv.2", Label("OAD/__UI_childUIs6/unitAbilityUpgradeYes/UILabel_LevelNext"));
			Assert.Equal("500", Label("OAD/__UI_childUIs6/UILabel_GameMoney"));
			Command("click OAD/__UI_childUIs6/UIButton_Upgrade");
			Command("click OAD/MessageBox(Clone)/button_yes");
			// Upgrading sends card id 1, closes the panel, and leaves DataManager holding the
			// reply's level 2.
			Assert.Equal(1, (int)s.Sent("AccountOadCardUpgrade")[0]["args"][0]);
			Assert.False(Host.Find("OAD/__UI_childUIs6").activeSelf);
			Assert.Equal(2, DataManager.Instance.oad.myInfo.getOwnedCard(1).level);
		}

		[Fact]
		public void OadMyInfoShowsTheDefenseLogTheRankingAndAsksForTheRankRewards()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// Three wins out of four defences give 3 / 4 = 75.00 %.
				r["AccountOad"] = JObject.Parse("{dc_account_oad:{a_uid:1,oadBattle:'{elo:1200,defenceTotalCount:4,defenceWinCount:3}'}}");
				// The single defence log entry has an eloDelta of 15, which the list shows as
				// "+15".
				r["AccountOadLog"] = JObject.Parse("{dc_account_oad_log_arr_defence:[{ownerAuid:1,auid:7,regDate:'2026-01-01T00:00:00Z',resultCode:3,eloDelta:15}],sa:[{owner_uid:7,name:'Brann',info:''}]}");
				r["OadRankingListRequest"] = JObject.Parse("{rankInfoList:[{auid:7,elo:1500},{auid:1,elo:1200}],sa:[{owner_uid:7,name:'Brann',info:''},{owner_uid:1,name:'Aria',info:''}]}");
				r["OadRewardMD5"] = JObject.Parse("{md5:'m'}");
				r["OadRewardList"] = JObject.Parse("{dc_oad_reward:[]}");
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click OAD/__UI_childUIs0/UIButton_MyInfo");
			const string log = "OAD/__UI_childUIs7/LogDefense/ScrollView/__UI_ItemRenderer(Clone)/";
			Assert.Equal("Brann", Label(log + "UILabel_Name"));
			Assert.Equal("+15", Label(log + "UILabel_Score"));
			Assert.True(Host.Find(log + "GameObject_Win").activeSelf);
			Assert.Equal("75.00 %", Label("OAD/__UI_childUIs7/UILabel_DefensePercentValue"));
			// The player's uid 1 is second in rankInfoList, so the rank shows 2.
			Assert.Equal("2", Label("OAD/__UI_childUIs7/UILabel_RankingValue"));
			Command("click OAD/__UI_childUIs7/RankingTab");
			Assert.Equal("Brann", Label("OAD/__UI_childUIs7/Ranking/ScrollView/__UI_ItemRenderer(Clone)/UILabel_Name"));
			Command("click OAD/__UI_childUIs7/RewardInfoTab");
			// Opening the reward tab sends one MD5 request and one reward list request.
			Assert.Single(s.Sent("OadRewardMD5"));
			Assert.Single(s.Sent("OadRewardList"));
		}

		[Fact]
		public void OadMyInfoShowsTheServersRankWhenThePlayerIsNotInTheList()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["AccountOadLog"] = new JObject();
				// The player's uid is absent from rankInfoList, so the screen shows the server's
				// myRank of 42.
				r["OadRankingListRequest"] = JObject.Parse("{rankInfoList:[{auid:7,elo:1500}],myRank:42}");
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click OAD/__UI_childUIs0/UIButton_MyInfo");
			Assert.Equal("42", Label("OAD/__UI_childUIs7/UILabel_RankingValue"));
		}

		[Fact]
		public void OadCollectsTheRankRewardOfYesterdaysAttack()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// The one battle entry is an attack keyed b1. The test expects it to have an
				// unclaimed reward.
				r["AccountOad"] = JObject.Parse("{dc_account_oad:{a_uid:1,oadBattleInfoList:\"[{currentBattleKey:'b1',isAttack:true,regDate:'2025-12-31T01:00:00Z'}]\"}}");
				r["OadRankingRequest"] = JObject.Parse("{myRank:3}");
				r["OadRewardGet"] = JObject.Parse("{dc_account_oad:{a_uid:1},gr_reward_delta:[{type:3,amount:100}]}");
			});
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			// An unclaimed reward takes the battle button's place.
			Assert.False(Host.Find("OAD/__UI_childUIs0/UIButton_Battle").activeSelf);
			Command("click OAD/__UI_childUIs0/UIButton_GetReward");
			// Both the ranking request and the reward request are keyed by that battle's key.
			Assert.Equal("b1", (string)s.Sent("OadRankingRequest")[0]["args"][0]);
			Assert.Equal("b1", (string)s.Sent("OadRewardGet")[0]["args"][0]);
			Assert.True(Host.Find("OAD/__UI_childUIs8").activeSelf);
		}

		[Fact]
		public void OadTrialFightsTheOwnMapWithoutTheServer()
		{
			// Account alone is passed as the setup callback, so there is no reply for any battle
			// request.
			using var s = new Session(Account);
			Command("click Lobby/OnOADButton");
			Command("wait 3");
			Command("click OAD/__UI_childUIs0/UIButton_Test");
			// The trial loads the OAD stage scene. The opponent map is the player's own placement,
			// with 1001 on the first place, and no battle start request is sent.
			Assert.Equal("OadStage_01", SceneBase.nextScene);
			Assert.Equal(1001, DataManager.Instance.oad.opponentInfo.getMap().areaList[0].positionInfoList[0].objectID);
			Assert.Empty(s.Sent("OadBattleStart"));
		}
	}
}
