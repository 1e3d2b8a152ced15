/*
 * Plays each mode from the Lobby through the user interface. Each test builds a Session with a
 * callback that fills canned server replies keyed by request name. It then clicks scene objects by
 * path with Command and checks labels, scene names, game state and the requests the session
 * recorded, read back through Sent. Account supplies the shared account, Mine shapes mine and
 * jewel replies, and Ranking packs the ranking list. Ladder combines Account and Ranking into the
 * ranking-arena set that several arena tests reuse. Mode navigates into one mode, so every test
 * calls it only after its Session exists.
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
	// The modes reached from the Lobby's Mine, Pvp and Adventure buttons, as a user plays them.
	public class ModeTests
	{
		// Two masters, the first in the team, the first story stage cleared, and every feature tutorial already seen.
		static void Account(JObject r)
		{
			// max_stage is JSON text carried inside a JSON string, which is why its quotes are
			// escaped twice. team_slot1 puts master 1001 in the team, and the later start-request
			// assertions expect that sid.
			r["GetMyAccountInfo"] = JObject.Parse("{account_info:{uid:1,n_name:'Aria',lv:2,tut_step:100,max_stage:'{\\'1\\':101}',team_slot1:1001}}");
			// Both masters belong to uid 1, the account above; 1002 is the one outside the team
			// that the tests pick by hand.
			r["GetCharacterList"] = JObject.Parse("{char_list:[{owner_uid:1,sid:1001,lv:2,star_grade:1},{owner_uid:1,sid:1002,lv:1,star_grade:1}]}");
			r["GetNewcntInfo"] = JObject.Parse("{tutorial_info:{flag0:'18446744073709551615',flag1:'18446744073709551615',flag2:'0'}}");
		}

		// A mine reply: the masters mining (sid → minute) started at the server's clock, and more.
		static JObject Mine(string miners, string more = "", int jewel = 0, string account = "")
		{
			// info collects one entry per mining master, keyed by sid. An empty miners string
			// splits into nothing, so Mine("") yields an empty mine_info.
			var info = new JObject();
			// RemoveEmptyEntries lets the empty string and repeated spaces produce no keys. For
			// example, "1001 1002" gives exactly the keys "1001" and "1002".
			foreach (string sid in miners.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				info[sid] = new JObject { ["minute"] = 60, ["s_time"] = "2026-01-01T00:00:00Z" };
			// more is spliced in right after the mine_jewel_info object, so it must start with a
			// comma, as the reward strings below do. A non-empty account is inserted as raw
			// key:value pairs into an account_info object.
			JObject reply = JObject.Parse("{mine_jewel_info:{owner_uid:1,jewel_level:" + jewel + "}" + more
				+ (account == "" ? "" : ",account_info:{uid:1,n_name:'Aria',lv:1,tut_step:100,max_stage:'{}'," + account + "}") + "}");
			// mine_info is stored as serialized text rather than as a nested object, so the client
			// receives it as a JSON string inside the reply.
			reply["mine_jewel_info"]["mine_info"] = info.ToString();
			return reply;
		}

		// From the Lobby's Pvp button, the mode of this ExtraGameMode id.
		static void Mode(int id)
		{
			// Both waits give the scene change time to happen before the next click. The list
			// entry is found by the id as its object name.
			Command("click Lobby/OnPvpButton");
			Command("wait 2");
			Command("click SelectGameMode/GameModeList/scrollview/" + id);
			Command("wait 2");
		}

		// The ranking list of GetArenaRankInfo: the accounts in rank order, deflated JSON in base64.
		static JObject Ranking(string rankingWarInfo, string accounts, string opponentRanks)
		{
			// The ranking list is deflated into this in-memory buffer. It is then base64-encoded
			// for compressed_data.
			var packed = new System.IO.MemoryStream();
			// Leaving the using block disposes the DeflateStream, which flushes the last
			// compressed bytes. This must happen before ToArray is read, which MemoryStream still
			// allows after it has been closed.
			using (var deflate = new System.IO.Compression.DeflateStream(packed, System.IO.Compression.CompressionLevel.Optimal))
				deflate.Write(Encoding.UTF8.GetBytes(JArray.Parse(accounts).ToString()));
			// total_user_count is fixed at 2 to match the two accounts every caller passes.
			// opponent_ranks lists which ranks may be challenged.
			return JObject.Parse("{ranking_war_info:" + rankingWarInfo + ",total_user_count:2,opponent_ranks:" + opponentRanks + ",compressed_data:'" + Convert.ToBase64String(packed.ToArray()) + "'}");
		}

		// Brann (rank 1) for Aria (rank 2) to challenge, and what the server answers to the challenge.
		static void Ladder(JObject r)
		{
			Account(r);
			// Aria holds rank 2, grade 1. The list puts Brann first and Aria second, which is why
			// the player's own row is the second clone. opponent_ranks [1] makes Brann the one
			// challengeable row.
			r["GetArenaRankInfo"] = Ranking("{owner_uid:1,rank:2,rank_grade:1}", "[{owner_uid:7,name:'Brann',info:''},{owner_uid:1,name:'Aria',info:''}]", "[1]");
			// Brann's team is a single master 1002 at level 1. The "Lv.1" label in the ready scene
			// comes from this entry, and rank 1 is the opponent rank sent later.
			r["VisitAccount"] = JObject.Parse("{visit_info:{account_info:{uid:7,n_name:'Brann',lv:9,buff:'{}'},ranking_war_info:{owner_uid:7,rank:1},char_list:[{sid:1002,lv:1,star_grade:2}]}}");
			// The stage_key is the only field the start reply carries here.
			r["StartArenaRank"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
		}

		/// <summary>
		/// The mine sends both idle masters for the default 60 minutes, refuses the tower once none
		/// is left, and gives one master up.
		/// </summary>
		[Fact]
		public void MineSendsTheIdleMastersForTheChosenHoursAndGivesOneUp()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["GetMineInfo"] = Mine("");
				r["SendCharToMine"] = Mine("1001 1002");
				r["GiveupMineChar"] = Mine("1002");
			});
			Command("click Lobby/OnMineButton");
			Command("wait 3");
			Assert.Equal("MineJewelEnchant", Application.loadedLevelName);
			Assert.StartsWith("advices", Label("MineJewelEnchant/adviceLabel"));
			Command("click MineJewelEnchant/towerButton");
			// The first send-type row shows 01:00:00, matching the 60 minutes checked in the
			// request below.
			Assert.Equal("01:00:00", Label("MineJewelEnchant/__UI_childUIs0/__UI_MasterSendTypeArray0/__UI_Label_Time"));
			Command("click MineJewelEnchant/__UI_childUIs0/__UI_Button_OK");
			// args[0] is a base64-encoded JSON array of master sids, and args[1] is the duration
			// in minutes.
			JArray args = (JArray)s.Sent("SendCharToMine")[0]["args"];
			Assert.Equal(new[] { 1001, 1002 }, JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)args[0]))).ToObject<int[]>());
			Assert.Equal(60, (int)args[1]);
			// The SendCharToMine reply lists both masters as mining, so each gets a node under
			// mastersRoot.
			Assert.NotNull(Host.Find("MineJewelEnchant/mastersRoot/1001"));

			// Every master is out: the tower refuses.
			Command("click MineJewelEnchant/towerButton");
			// Since that reply left no idle master, the tower shows the NoMaster1 message instead
			// of the send window.
			Assert.Equal(Localization.Get("UI.Mine.NoMaster1"), Label("MineJewelEnchant/MessageBox(Clone)/label_text"));
			Command("click MineJewelEnchant/MessageBox(Clone)/button_ok");

			Command("click MineJewelEnchant/mastersRoot/1001/button");
			Command("click MineJewelEnchant/detailPopup/scrollview/1001/Giveup");
			Command("click MineJewelEnchant/MessageBox(Clone)/button_yes");
			// The GiveupMineChar reply lists only 1002, so 1001's node goes while 1002's stays.
			Assert.Equal(1001, (int)s.Sent("GiveupMineChar")[0]["args"][0]);
			Assert.Null(Host.Find("MineJewelEnchant/mastersRoot/1001"));
			Assert.NotNull(Host.Find("MineJewelEnchant/mastersRoot/1002"));
		}

		[Fact]
		public void MineFinishesAMasterForCashAndCollectsTheReward()
		{
			// The reward text starts with a comma because it is passed as Mine's more argument. It
			// grants 100 of reward type 3 for master 1002.
			const string reward = ",complete_reward_info:[{char_sid:1002,gr_reward_delta:[{type:3,amount:100}]}]";
			using var s = new Session(r =>
			{
				Account(r);
				// Master 1002 is mining from the start, with no completion listed yet.
				r["GetMineInfo"] = Mine("1002");
				r["QuickCompleteMineChar"] = Mine("", ",complete_char_sids:[1002]" + reward);
				r["GetMineCompleteReward"] = Mine("", reward);
			});
			Command("click Lobby/OnMineButton");
			Command("wait 3");
			// Nothing has come back yet: collecting refuses.
			Command("click MineJewelEnchant/mineButton");
			// With no completed master, the collect button shows NoMaster2 and sends nothing.
			Assert.Equal(Localization.Get("UI.Mine.NoMaster2"), Label("MineJewelEnchant/MessageBox(Clone)/label_text"));
			Command("click MineJewelEnchant/MessageBox(Clone)/button_ok");

			Command("click MineJewelEnchant/mastersRoot/1002/button");
			Command("click MineJewelEnchant/detailPopup/scrollview/1002/Fast");
			Command("click MineJewelEnchant/MessageBox(Clone)/button_yes");
			// Quick completion sends the master's sid. Its reply lists 1002 in complete_char_sids,
			// which removes the node.
			Assert.Equal(1002, (int)s.Sent("QuickCompleteMineChar")[0]["args"][0]);
			Assert.Null(Host.Find("MineJewelEnchant/mastersRoot/1002"));

			Command("click MineJewelEnchant/mineButton");
			// After completion, collecting sends exactly one reward request. The popup shows the
			// 100 from the reward entry.
			Assert.Single(s.Sent("GetMineCompleteReward"));
			Assert.Equal("100", Label("MineJewelEnchant/rewardPopup/scrollview/__UI_ItemRenderer(Clone)/0/__UI_Label_Count"));
		}
	
		[Fact]
		public void JewelEnchantBreaksItThenAScrollRecoversItAndItSells()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["GetMineInfo"] = Mine("");
				// GetJewelInfo reports jewel level 1 with an enchant count of 500 and three
				// recovery scrolls. The jewel window shows these as 50% and 500.
				r["GetJewelInfo"] = Mine("", jewel: 1, account: "mj_enchant:500,mj_rcv_scroll:3");
				// The enchant reply sets the level to -1, the broken state, and lowers the count
				// to 400.
				r["EnchantJewel"] = Mine("", jewel: -1, account: "mj_enchant:400,mj_rcv_scroll:3");
				// Recovery restores level 1 and uses one scroll, taking the count from 3 to 2. The
				// reviveLabel check reads that count.
				r["RecoverJewel"] = Mine("", jewel: 1, account: "mj_enchant:400,mj_rcv_scroll:2");
				r["SellJewel"] = Mine("", ",gr_reward_delta:[{type:3,amount:1}]");
			});
			Command("click Lobby/OnMineButton");
			Command("wait 3");
			Command("click MineJewelEnchant/jewelButton");
			Assert.Equal("50%", Label("MineJewelEnchant/jewelWindow/chanceLabel"));
			Assert.Equal("500", Label("MineJewelEnchant/jewelWindow/enchantLabel"));

			Command("click MineJewelEnchant/jewelWindow/enhanceButton");
			// The level is read from DataManager, showing the reply was stored and not only
			// displayed.
			Assert.Equal(-1, DataManager.Instance.mineJewelInfo.jewel_level);
			Assert.Equal("400", Label("MineJewelEnchant/jewelWindow/enchantLabel"));
			Command("click MineJewelEnchant/jewelWindow/reviveButton");
			// Recovery asks for confirmation first, so RecoverJewel is sent only after button_yes.
			Command("click MineJewelEnchant/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("RecoverJewel"));
			Assert.Equal(1, DataManager.Instance.mineJewelInfo.jewel_level);
			Assert.Equal("2", Label("MineJewelEnchant/jewelWindow/reviveLabel"));

			Command("click MineJewelEnchant/jewelWindow/sellButton");
			// Selling sends a single request, whatever the jewel's state.
			Assert.Single(s.Sent("SellJewel"));
		}
	
		[Fact]
		public void WarriorPerformLendsAMasterToAFriendForTheChosenHours()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// One friend, uid 7, whose name comes from GetSimpleAccountInfo. This shows up in
				// the slot as a url-tagged label.
				r["GetFriendInfo"] = JObject.Parse("{recv_friend_req_list:[],sent_friend_req_list:[],friend_list:[{f_uid:7,owner_uid:1}],recommend_friend_list:[]}");
				r["GetSimpleAccountInfo"] = JObject.Parse("{simple_account_list:[{owner_uid:7,name:'Brann',info:''}]}");
				// slot2:-1 keeps the cash slot locked, as the purchase test shows. Only the first
				// send slot is used.
				r["GetWarriorPerform"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot2:-1}}");
				// The send reply fills slot1 with master 1001, friend 7 and type 1, which moves
				// slot 0 into the after-send state checked below.
				r["SendWarriorPerform"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot1:1001,f1_uid:7,s1_type:1,s1_time:'2026-01-01T00:00:00Z',slot2:-1}}");
			});
			Mode(5);
			Assert.Equal("WarriorPerform", Application.loadedLevelName);
			// slot is the path prefix of the first send row, reused for each of its buttons and
			// labels.
			const string slot = "WarriorPerform/__UI_childUIs0/__UI_SendListItem0/";
			Command("click " + slot + "__UI_Button_Friend_NotSelected");
			Command("click WarriorPerform/__UI_childUIs2/__UI_ScrollView/__UI_ItemRenderer(Clone)");
			Command("click WarriorPerform/__UI_childUIs2/__UI_Button_OK");
			Assert.Equal("[url=account:7]Brann[/url]", Label(slot + "__UI_Label_FriendName"));
			Command("click " + slot + "__UI_Button_Master_NotSelected");
			Command("click WarriorPerform/selectMasterPrefab(Clone)/scrollView/__UI_ItemRenderer(Clone)");
			Assert.Equal(Localization.Get("Master.Name.1001"), Label(slot + "__UI_Label_MasterName"));
			Command("click " + slot + "Button_Send");
			Command("click WarriorPerform/__UI_childUIs3/__UI_Button_OK");
			// The request carries the friend uid 7 and master 1001 first, then the two values 1
			// and 1 chosen in the confirm window.
			Assert.Equal(new[] { 7, 1001, 1, 1 }, s.Sent("SendWarriorPerform")[0]["args"].ToObject<int[]>());
			// GetStatusAt(0) reads the first slot's status from the global state the send reply
			// updated.
			Assert.Equal(Coma.OutGame.WarriorPerform.WarriorPerformSlotStatus.AfterSendAndBeforeCancel, Coma.OutGame.WarriorPerform.WarriorPerformGlobals.GetStatusAt(0));
		}

		[Fact]
		public void WarriorPerformTakesBackAMasterWhoseHoursAreOver()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// This lending started a day before the other timestamps in these tests, so it is
				// already due when the scene opens.
				r["GetWarriorPerform"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot1:1001,f1_uid:7,s1_type:1,s1_time:'2025-12-31T00:00:00Z',slot2:-1}}");
				r["GetWarriorPerformReward"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot2:-1},char_list:[{sid:1001,lv:6,exp:0}],reward_drop_item:[{item_sid:3,item_amt:10}]}");
			});
			Mode(5);
			// The scene requests the reward on entry without any click.
			Assert.Single(s.Sent("GetWarriorPerformReward"));
			// The reward reply raises master 1001 to level 6 in DataManager, and the notification
			// shows that level.
			Assert.Equal(6, DataManager.Instance.FindMaster(1001).lv);
			Assert.Equal(Localization.Format("Glossary.Common.Level", 6), Label("WarriorPerform/WarriorPerformNotification/__UI_Label_Level"));
		}
	
		// A master whose hours run out while the scene is open is taken back at the next change of the slots, here the
		// cash slot's purchase.
		[Fact]
		public void WarriorPerformTakesBackAMasterWhoseHoursRunOutWhileItIsOpen()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// The reward reply also sets slot2 to 0, the unlocked cash slot.
				r["GetWarriorPerformReward"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot2:0},char_list:[{sid:1001,lv:6,exp:0}]}");
			});
			// The start time is the server's current time minus the hours of type 1, plus three
			// seconds, so the lending falls due three seconds after the scene opens. For instance,
			// if getHour(1) returned 4 at 12:00:00, s1_time would be 08:00:03.
			string sent = Coma.Network.NetworkManager.Instance.ServerUtcNow.AddHours(-Coma.OutGame.WarriorPerform.WarriorPerformGlobals.getHour(1)).AddSeconds(3).ToString("o");
			// The same slot1 text goes into both replies, so the purchase reply keeps the lending
			// in place.
			string slot1 = "owner_uid:1,slot1:1001,f1_uid:7,s1_type:1,s1_time:'" + sent + "'";
			s.Reply("GetWarriorPerform", JObject.Parse("{warrior_perform_info:{" + slot1 + ",slot2:-1}}"));
			s.Reply("UnlockWarriorPerformSlot", JObject.Parse("{warrior_perform_info:{" + slot1 + ",slot2:0}}"));
			Mode(5);
			// At opening the hours are not yet over, so no reward is requested.
			Assert.Empty(s.Sent("GetWarriorPerformReward"));
			// Sleeping the three seconds lets the lending fall due while the scene stays open.
			System.Threading.Thread.Sleep(3000);
			Command("click WarriorPerform/__UI_childUIs0/__UI_LockedCash");
			Command("click WarriorPerform/__UI_childUIs4/__UI_Button_OK");
			// The purchase changes the slots, and that change is what triggers the single reward
			// request.
			Assert.Single(s.Sent("GetWarriorPerformReward"));
		}

		// The locked cash slot's tap opens the slot buy at its price; OK buys it and the slot opens.
		[Fact]
		public void WarriorPerformBuysTheLockedCashSlot()
		{
			using var s = new Session(r =>
			{
				Account(r);
				r["GetWarriorPerform"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot2:-1}}");
				r["UnlockWarriorPerformSlot"] = JObject.Parse("{warrior_perform_info:{owner_uid:1,slot2:0}}");
			});
			Mode(5);
			Command("click WarriorPerform/__UI_childUIs0/__UI_LockedCash");
			// Tapping the locked slot activates the buy window, __UI_childUIs4, with the price
			// label.
			Assert.True(Host.Find("WarriorPerform/__UI_childUIs4").activeSelf);
			Assert.Equal("100", Label("WarriorPerform/__UI_childUIs4/__UI_Label_Price"));
			Command("click WarriorPerform/__UI_childUIs4/__UI_Button_OK");
			Assert.Single(s.Sent("UnlockWarriorPerformSlot"));
			// The unlock reply's slot2:0 hides the lock, and buying closes the window.
			Assert.False(Host.Find("WarriorPerform/__UI_childUIs0/__UI_LockedCash").activeSelf);
			Assert.False(Host.Find("WarriorPerform/__UI_childUIs4").activeSelf);
		}

		// The daily quest's shop is the blood-stone section, bought with blood stones.
		[Fact]
		public void DailyQuestShopSellsForBloodStones()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// b_stone is added after Account has filled the reply, so it extends the shared
				// account rather than being overwritten.
				r["GetMyAccountInfo"]["account_info"]["b_stone"] = 30;
				r["GetShopInfo"] = JObject.Parse("{purchase_cnt:{}}");
			});
			Mode(2);
			Command("click DailyQuest/OnStoreClick");
			// The shop shows the 30 blood stones from the account as its resource.
			Assert.Equal("30", Label("DailyQuest/storePopupPrefab(Clone)/resource/Label"));
			Command("click DailyQuest/storePopupPrefab(Clone)/scrollview/0/OnBuyClick");
			Command("click DailyQuest/storePopupPrefab(Clone)/popupBuyOne/UIButton_Yes");
			// Buying the first entry once sends the values 5001 and 1.
			Assert.Equal(new[] { 5001, 1 }, s.Sent("BuyShopGacha")[0]["args"].ToObject<int[]>());
		}

		[Fact]
		public void RankingArenaChallengesTheOpponentFromItsLobby()
		{
			// Ladder alone supplies every reply this flow needs.
			using var s = new Session(Ladder);
			Mode(4);
			Assert.Equal("ArenaRank", Application.loadedLevelName);
			// The first row is Brann, the only rank listed in opponent_ranks.
			Assert.Equal("[url=account:7]Brann[/url]", Label("ArenaRank/ScrollView/__UI_ItemRenderer(Clone)/__UI_Label_Name"));
			Command("click ArenaRank/ScrollView/__UI_ItemRenderer(Clone)/__UI_Button_Battle");
			// The battle button fetches the opponent by uid before the ready scene loads.
			Assert.Equal(7, (int)s.Sent("VisitAccount")[0]["args"][0]);
			Assert.Equal("ArenaReady", Application.loadedLevelName);
			Assert.Equal("Brann", Label("ArenaReady/bottom/player1/name"));
			Assert.Equal("Lv.1", Label("ArenaReady/Slots/3/level"));

			// The lobby starts the match by itself: opponent, both ranks, the stage and the team.
			Command("wait 3");
			// The numbers come from Ladder: 7 is Brann's uid, 2 is Aria's rank from
			// ranking_war_info and 1 is Brann's rank from VisitAccount. They are followed by stage
			// 3004, team master 1001 and zeros for the empty slots.
			Assert.Equal(new[] { 7, 2, 1, 3004, 1001, 0, 0 }, s.Sent("StartArenaRank")[0]["args"].ToObject<int[]>());
			Assert.Equal("Arena_01", SceneBase.nextScene);
		}

		// The ranking arena's pop-ups: grade, reward and record information; the formation from the player's own row,
		// where a master's piece opens its skill order (two unlocked skills swapped and saved) and a soldier moves to the
		// last square; the ranking-coin shop refuses a buy without coins.
		[Fact]
		public void RankingArenaPopUpsSetTheFormationAndSkillOrder()
		{
			using var s = new Session(r =>
			{
				Ladder(r);
				// This override leaves a single master 1001 at level 5 for the formation and
				// skill-order screens.
				r["GetCharacterList"] = JObject.Parse("{char_list:[{sid:1001,lv:5,star_grade:2}]}");
				r["CharacterSetSkillSequence"] = new JObject();
				r["UpdateArenaRankFormation"] = new JObject();
				r["GetShopInfo"] = JObject.Parse("{purchase_cnt:{}}");
			});
			Mode(4);
			// Each information pop-up must open on its button and close on its OK.
			foreach (string popup in new[] { "GradeInfo", "RewardInfo", "RecentRecord" })
			{
				Command("click ArenaRank/Button_" + popup);
				Assert.True(Host.Find("ArenaRank/" + popup).activeSelf);
				Command("click ArenaRank/" + popup + "/__UI_Button_OK");
				Assert.False(Host.Find("ArenaRank/" + popup).activeSelf);
			}
			// The label at index 4 carries the Grade5 key, so label indexes start at 0 while grade
			// names start at 1.
			Assert.Equal("UI.ArenaRank.Grade5", Label("ArenaRank/GradeInfo/__UI_Label_GradeName4"));

			// "#2" selects the second clone, the player's own row, because Ranking lists Aria
			// second.
			Command("click ArenaRank/ScrollView/__UI_ItemRenderer(Clone)#2/__UI_Button_BattleFormation");
			Command("click ArenaRank/Formation/Array_FormationChessman0/Button_Chessman");
			Assert.True(Host.Find("ArenaRank/SkillOrderSetting").activeSelf);
			// Slot 0 is tapped twice and then slot 1. The saved order below shows the first two
			// entries traded while the third keeps 2.
			foreach (int slot in new[] { 0, 0, 1 })
				Command("click ArenaRank/SkillOrderSetting/Array_SkillSlot" + slot + "/UIButton_Select");
			Command("click ArenaRank/SkillOrderSetting/Button_Save");
			JArray args = (JArray)s.Sent("CharacterSetSkillSequence")[0]["args"];
			Assert.Equal(1001, (int)args[0]);
			// args[1] is base64 of the JSON sequence object, compared here as exact text, so key
			// order and spacing matter.
			Assert.Equal("{\"sequence1\":1,\"sequence2\":0,\"sequence3\":2}", Encoding.UTF8.GetString(Convert.FromBase64String((string)args[1])));
			Command("click ArenaRank/Formation/Array_FormationChessman3/Button_Chessman");
			Command("click ArenaRank/Formation/Array_FormationSlot8/Button_Slot");
			Command("click ArenaRank/Formation/Button_OK");
			// The formation is sent as one digit string, which reflects the soldier moved to slot
			// 8.
			Assert.Equal("065002134", (string)s.Sent("UpdateArenaRankFormation")[0]["args"][0]);

			Command("click ArenaRank/Button_RankingStore");
			Command("click ArenaRank/storePopupPrefab(Clone)/scrollview/0/OnBuyClick");
			Command("click ArenaRank/storePopupPrefab(Clone)/popupBuyOne/UIButton_Yes");
			Assert.Equal(Localization.Get("Error.Insufficient_RankingWarPoint"), Label("ArenaRank/MessageBox(Clone)/label_text"));
			// The refusal happens before any purchase request, since the account has no ranking
			// coins.
			Assert.Empty(s.Sent("BuyShopGacha"));
		}

		[Fact]
		public void ArenaResultShowsTheRankedBattlesOutcomeAndTheNewRanks()
		{
			using var s = new Session(r =>
			{
				Ladder(r);
				// The end reply sets rank 1 and grade 5, and the result scene and DataManager
				// reflect both.
				r["EndArenaRank"] = JObject.Parse("{ranking_war_info:{owner_uid:1,rank:1,rank_grade:5},gr_reward_delta:[{type:3,amount:50}],clear_reward:{reward_drop_item:[]}}");
			});
			Mode(4);
			Command("click ArenaRank/ScrollView/__UI_ItemRenderer(Clone)/__UI_Button_Battle");
			Command("wait 5");
			// On the arena's map the default formation puts the first master at place 6; the opponent's master falls.
			Coma.Game.Master ours = Coma.Game.Field.instance.players.Single(), theirs = Coma.Game.Field.instance.masters.Single(m => !m.IsLocalPlayer);
			// Place 6 of the default formation maps to local position (0, 0, 2) on the arena's
			// map.
			Assert.Equal(new Vector3(0f, 0f, 2f), ours.transform.localPosition);
			StageTests.Kill(ours, theirs);
			Command("wait 8");
			Assert.Single(s.Sent("EndArenaRank"));
			Assert.Equal("ArenaResult", Application.loadedLevelName);
			// StoryTests.Result reads the result from the recorded EndArenaRank request, which
			// reports a one-star win.
			Assert.Equal((int)CommonDataClass.StageResultType.WIN_1STAR, (int)StoryTests.Result(s, "EndArenaRank")["result"]);
			Assert.True(Host.Find("ArenaResult/__UI_GameObject_winFlag").activeSelf);
			Assert.Equal("1", Label("ArenaResult/main/TeamA/score"));
			Assert.Equal("Brann", Label("ArenaResult/main/TeamB/name"));
			// The grade-5 reply shows as the RankingDiamond sprite.
			Assert.Equal("RankingDiamond", Host.Find("ArenaResult/__UI_RankingInfo1/__UI_Sprite_Rank").GetComponent<UISprite>().spriteName);
			Assert.Equal(1, DataManager.Instance.rankingWarInfo.rank);
		}
	
		[Fact]
		public void FriendArenaLobbyStartsTheFriendlyMatchOnTheFriendStage()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// fp_time marks the friend's entry, and the row offers a battle button.
				r["GetFriendInfo"] = JObject.Parse("{recv_friend_req_list:[],sent_friend_req_list:[],friend_list:[{f_uid:7,fp_time:'2025-01-01'}],recommend_friend_list:[]}");
				r["GetSimpleAccountInfo"] = JObject.Parse("{simple_account_list:[{owner_uid:7,name:'Brann',info:''}]}");
				r["VisitAccount"] = JObject.Parse("{visit_info:{account_info:{uid:7,n_name:'Brann',lv:9,buff:'{}'},char_list:[{sid:1002,lv:9,star_grade:2}]}}");
				r["StartArenaNormal"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
			});
			Command("click Lobby/OnFriendButton");
			Command("wait 2");
			Command("click Friend/GameFriend/__UI_ScrollView/__UI_ItemRenderer(Clone)/__UI_Button_Battle");
			Command("wait 3");
			Assert.Equal("Brann", Label("ArenaReady/bottom/player1/name"));
			Command("click ArenaReady/startButton");
			// Unlike the ranking lobby, this start waits for the start button. Its request has no
			// opponent uid: stage 3002, then the team.
			Assert.Equal(new[] { 3002, 1001, 0, 0 }, s.Sent("StartArenaNormal")[0]["args"].ToObject<int[]>());
			Assert.Equal("Arena_01", SceneBase.nextScene);
		}

		[Fact]
		public void NormalArenaFindsOpponentsAndFightsOneThroughTheArenaLobby()
		{
			using var s = new Session(r =>
			{
				Ladder(r);
				r["FindArenaNormalUser"] = JObject.Parse("{my_account_info:{uid:1,n_name:'Aria',lv:10,tut_step:100,max_stage:'{}',team_slot1:1001,pvp_pts:3},user_list:[{owner_uid:7,name:'Brann',info:''}]}");
				r["StartArenaNormal"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
				r["EndArenaNormal"] = new JObject();
			});
			Mode(1);
			// Entering the mode searches for opponents with 3001, the same value later sent as the
			// stage.
			Assert.Equal(3001, (int)s.Sent("FindArenaNormalUser")[0]["args"][0]);
			Assert.Equal("[url=account:7]Brann[/url]", Label("ArenaNormal/__UI_UserListItemArray0/Label_UserName"));
			Assert.Equal("100", Label("ArenaNormal/__UI_UserListItemArray0/RewardSlot/__UI_Label_Count"));
			// Only one user is returned, so the second row's battle button stays disabled.
			Assert.False(Host.Find("ArenaNormal/__UI_UserListItemArray1/Button_Battle").GetComponent<UIButton>().isEnabled);
			Command("click ArenaNormal/__UI_UserListItemArray0/Button_Battle");
			Assert.Equal("ArenaReady", Application.loadedLevelName);
			Command("wait 3");
			// The ready scene starts by itself after the wait, sending uid 7, stage 3001 and the
			// team.
			Assert.Equal(new[] { 7, 3001, 1001, 0, 0 }, s.Sent("StartArenaNormal")[0]["args"].ToObject<int[]>());
			// The match on the arena's map, quit: a loss.
			Command("wait 3");
			Command("click GameScene/OnQuit");
			Command("wait 3");
			// Quitting the match reports a loss through EndArenaNormal.
			Assert.Equal((int)CommonDataClass.StageResultType.LOSE, (int)StoryTests.Result(s, "EndArenaNormal")["result"]);
			Assert.True(Host.Find("ArenaResult/__UI_GameObject_loseFlag").activeSelf);
		}

		// When the opponents can't be found, the rows stay empty and their fight buttons off.
		[Fact]
		public void NormalArenaKeepsItsRowsOffWithoutOpponents()
		{
			// Ladder gives no FindArenaNormalUser reply, so the list has no opponents.
			using var s = new Session(Ladder);
			Mode(1);
			Command("click ArenaNormal/__UI_UserListItemArray0/Button_Battle");
			// A tap on the empty row's button fetches no account.
			Assert.Empty(s.Sent("VisitAccount"));
		}

		[Fact]
		public void AbyssNestStartsTheEasyTierWithTheTeamAndKeepsTodaysFailedTierClosed()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// d2_info is JSON text for the second tier: state 2, round 1, with master 1002 in
				// its first slot. The other tiers are empty.
				r["GetAbyssNestInfo"] = JObject.Parse("{abyss_nest_info:{d1_info:'{}',d2_info:\"{state:2,cur_rnd:1,utime:'2026-01-01T00:00:00Z',s1:1002}\",d3_info:'{}',d4_info:'{}'}}");
				r["StartAbyssNest"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
				r["EndAbyssNest"] = new JObject();
			});
			Mode(6);
			Assert.Equal("AbyssNest", Application.loadedLevelName);
			// The second tier failed today: its team stays, dead, and cannot change.
			Command("click AbyssNest/__UI_DifficultyButtonArray1");
			Assert.True(Host.Find("AbyssNest/__UI_GameObject_Fail").activeSelf);
			Assert.True(Host.Find("AbyssNest/__UI_MasterSlotArray0/__UI_GameObject_Death").activeSelf);
			// The failed tier keeps master 1002 in its slot, marked dead.
			Assert.Equal("master1002", Host.Find("AbyssNest/__UI_MasterSlotArray0/__UI_Texture_Master").GetComponent<UISprite>().spriteName);
			Command("click AbyssNest/__UI_MasterSlotArray0");
			// Changing a master in that tier shows the Completed refusal.
			Assert.Equal(Localization.Get("UI.AbyssNest.CannotToChangeMaster.Completed"), Label("AbyssNest/MessageBox(Clone)/label_text"));
			Command("click AbyssNest/MessageBox(Clone)/button_ok");

			// The first tier starts with the team's master, then the second one picked.
			Command("click AbyssNest/__UI_DifficultyButtonArray0");
			Command("click AbyssNest/__UI_MasterSlotArray1");
			// The team's master is placed already: the second row is the one to tap.
			EventDelegate.Execute(Host.Find("AbyssNest/selectMasterPrefab(Clone)/scrollView").transform.GetChild(2).GetComponent<UIButton>().onClick);
			Command("click AbyssNest/__UI_Button_Start");
			// The request begins with 4001, followed by six master slots: team master 1001, picked
			// 1002, then zeros.
			Assert.Equal(new[] { 4001, 1001, 1002, 0, 0, 0, 0 }, s.Sent("StartAbyssNest")[0]["args"].ToObject<int[]>());
			// On the nest's map the first wave, left without enemies, is reported before the next; quitting, once
			// confirmed, ends the run.
			Command("wait 8");
			// args[1] is the wave index, and 0 is the first wave. The stage then moves on to wave
			// 1.
			Assert.Equal(0, (int)s.Sent("EndAbyssNest")[0]["args"][1]);
			Assert.Equal(1, UnityEngine.Object.FindObjectOfType<Coma.Game.AbyssStage>().progress.waveIndex);
			Command("click GameScene/OnQuit");
			// Quitting needs the confirm before EndAbyssNest reports the loss.
			Command("click GameScene/MessageBox(Clone)/button_yes");
			Command("wait 2");
			Assert.Equal((int)CommonDataClass.StageResultType.LOSE, (int)StoryTests.Result(s, "EndAbyssNest")["result"]);
			Assert.True(Host.Find("GameScene/Result/Lose").activeSelf);
		}

		[Fact]
		public void RoadOfTestStartsTheFirstStageWithTheTeamAndAPickedMaster()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// play_cnt 1 leaves plays for today, so the start is allowed.
				r["GetRoadOfTestInfo"] = JObject.Parse("{road_of_test_info:{a_uid:1,play_cnt:1,ptime:'2026-01-01T00:00:00Z'}}");
				r["StartRoadOfTest"] = JObject.Parse("{clear_reward:{stage_key:'k'}}");
				r["EndRoadOfTest"] = JObject.Parse("{gr_reward_delta:[{type:3,amount:50}]}");
			});
			Mode(9);
			Assert.Equal("RoadOfTest", Application.loadedLevelName);
			// The first stage row is selected on entry.
			Assert.True(Host.Find("RoadOfTest/ScrollView/__UI_ItemRenderer(Clone)/GameObject_Selection").activeSelf);
			Command("click RoadOfTest/MasterSlotArray1/UIButton_Select");
			EventDelegate.Execute(Host.Find("RoadOfTest/selectMasterPrefab(Clone)/scrollView").transform.GetChild(2).GetComponent<UIButton>().onClick);
			Command("click RoadOfTest/Button_Start");
			// The request begins with 10001, followed by six master slots filled like the nest's.
			Assert.Equal(new[] { 10001, 1001, 1002, 0, 0, 0, 0 }, s.Sent("StartRoadOfTest")[0]["args"].ToObject<int[]>());
			// On the road's map, a round cleared (as the map's logic tells it) is reported with its step, then the
			// next step follows.
			Command("wait 3");
			// The round event is sent only once the stage is in Play, after the wait.
			Assert.True(UnityEngine.Object.FindObjectOfType<Coma.Game.RoadOfTestStage>().IsState(Coma.Game.Stage.State.Play));
			// This event stands in for the map's logic clearing a round.
			EventManager.Send(new Coma.Game.Event.StringValue("roadoftest", "round_complete"));
			Command("wait 1");
			Assert.Equal((int)CommonDataClass.StageResultType.WIN, (int)StoryTests.Result(s, "EndRoadOfTest")["result"]);
			// args[1] carries step 1, the round just cleared.
			Assert.Equal(1, (int)s.Sent("EndRoadOfTest")[0]["args"][1]);
			EventManager.Send(new Coma.Game.Event.StringValue("roadoftest", "goto_next"));
			// goto_next advances the game data to step 2.
			Assert.Equal(2, Coma.OutGame.RoadOfTest.RoadOfTestGlobals.gameData.getTotalStep());
		}

		[Fact]
		public void RoadOfTestRefusesTheTeamAndTheStartOnceTodaysPlaysAreUsed()
		{
			using var s = new Session(r =>
			{
				Account(r);
				// With play_cnt 3, both the team change and the start are refused.
				r["GetRoadOfTestInfo"] = JObject.Parse("{road_of_test_info:{a_uid:1,play_cnt:3,ptime:'2026-01-01T00:00:00Z'}}");
			});
			Mode(9);
			Command("click RoadOfTest/MasterSlotArray1/UIButton_Select");
			Assert.Equal(Localization.Get("UI.RoadOfTest.Error.PlayCountOver"), Label("RoadOfTest/MessageBox(Clone)/label_text"));
			Command("click RoadOfTest/MessageBox(Clone)/button_ok");
			Command("click RoadOfTest/Button_Start");
			// The start shows the refusal message box again and sends no request.
			Assert.NotNull(Host.Find("RoadOfTest/MessageBox(Clone)"));
			Assert.Empty(s.Sent("StartRoadOfTest"));
		}
	}
}
