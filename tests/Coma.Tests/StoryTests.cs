using System.Linq;
using Coma.Data;
using Coma.OutGame.SelectChapter;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	public class StoryTests
	{
		// An account with master 1001 in its first team slot, as the login's lists bring it; more account fields may follow.
		internal static void Team(JObject r, string account = "")
		{
			r["GetMyAccountInfo"] = JObject.Parse("{account_info: {uid: 1, n_name: 'Aria', lv: 2, tut_step: 100, max_stage: '{}', team_slot1: 1001" + account + "}}");
			r["GetCharacterList"] = JObject.Parse("{char_list: [{owner_uid: 1, sid: 1001, lv: 2, star_grade: 1}]}");
		}

		static JToken Args(Session s, string request) => s.Sent(request).Last()["args"];

		// The Lobby's adventure button opens the chapter map on stage 101, the one after nothing cleared; tapping it (or
		// another stage of the chapter, open once the one before is cleared) asks for its record and opens its pop-up;
		// Play starts it.
		internal static Session Story(string stageInfo, string account = "", int stage = 101)
		{
			var s = new Session(r =>
			{
				Team(r, account);
				r["GetStageInfo"] = JObject.Parse("{stage_info: [" + stageInfo + "]}");
				r["StartStage"] = JObject.Parse("{clear_reward: {stage_id: 101, stage_key: 'key-101'}}");
				r["EndStage"] = new JObject();
			});
			Player.Program.Command("click Lobby/OnAdventureButton");
			Player.Program.Command("wait 2");
			Player.Program.Command("click SelectChapter/stageItemGroup/StageItem" + (stage - 100) + "/" + stage + "/button");
			return s;
		}

		[Fact]
		public void AStageIsPickedOnTheChapterMapAndStarted()
		{
			using Session s = Story("{sid: 101, clr_state: 0, dp_cnt: 3}");
			Assert.Equal("SelectChapter", Application.loadedLevelName);
			Assert.Equal(Localization.Get("Chapter.Title.1"), Label("SelectChapter/Label_Chapter"));
			Assert.False(Host.Find("SelectChapter/stageItemGroup/StageItem2/102/button").GetComponent<UIButton>().isEnabled);
			Assert.Equal(new JArray(101, 101), Args(s, "GetStageInfo"));
			Assert.True(Host.Find("SelectChapter/PopupStage").activeSelf);
			Assert.Equal("[-]7/10", Label("SelectChapter/PopupStage/challenge/Textcount/count"));

			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			Assert.Equal(new JArray(101), Args(s, "StartStage"));
			Assert.Equal("key-101", DataManager.Instance.clearReward.stage_key);
			Assert.Equal("Stage_101", SceneBase.nextScene);
		}

		// The result that the last end request of this name carries, decrypted with the login's pair key.
		internal static JObject Result(Session s, string request) => JObject.Parse(Crypto.AESDecrypt256((string)Args(s, request)[0], Coma.Network.NetworkManager.Instance.clientPairKey));

		// Play opens the stage's map, where the stage runs; the player quits it (a loss): the end request and the result with
		// its guide; Retry plays it again, Close goes back to the chapters. A player's account has no tester panel.
		[Fact]
		public void AStageIsPlayedAndQuitAndItsResultRetriesAndGoesBackToTheChapters()
		{
			using Session s = Story("{sid: 101, clr_state: 0}");
			void playAndQuit()
			{
				Player.Program.Command("wait 3");
				Assert.Equal("Stage_101", Application.loadedLevelName);
				Assert.True(Object.FindObjectOfType<Coma.Game.NormalStage>().IsState(Coma.Game.Stage.State.Play));
				Player.Program.Command("click GameScene/OnQuit");
			}
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			playAndQuit();
			Assert.Equal(("key-101", (int)StageResultType.LOSE), ((string)Result(s, "EndStage")["stk"], (int)Result(s, "EndStage")["result"]));
			Assert.True(Host.Find("GameScene/Result/Lose").activeSelf && Host.Find("GameScene/Result/ContentsGuide").activeSelf);
			Assert.Null(Host.Find("GameScene/AdminUI"));

			Player.Program.Command("click GameScene/Result/UIButton_Retry");
			playAndQuit();
			Assert.Equal(2, s.Sent("StartStage").Length);
			Player.Program.Command("click GameScene/Result/UIButton_Close");
			Player.Program.Command("wait 2");
			Assert.Equal("SelectChapter", Application.loadedLevelName);
		}

		// A tester's account (admin level 10) has the tester panel, whose win clears every quest: a first win, whose gold
		// counts up and whose new modes show; Next opens the next stage on the chapter map.
		[Fact]
		public void ATestersPanelWinsTheStageAndTheResultsNextButtonOpensTheNextStage()
		{
			using Session s = Story("{sid: 101, clr_state: 0}", ", acnt_admin_lv: 10");
			s.Reply("EndStage", JObject.Parse("{account_info: {uid: 1, n_name: 'Aria', lv: 2, tut_step: 100, g_money: 50, acnt_admin_lv: 10}}"));
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			Player.Program.Command("wait 3");
			Player.Program.Command("click GameScene/AdminUI/OnWinClicked");
			Player.Program.Command("wait 5");
			Assert.True(Object.FindObjectOfType<Coma.Game.NormalStage>().QuestList.All(q => q.cleared));
			Assert.Equal((int)StageResultType.WIN_1STAR, (int)Result(s, "EndStage")["result"]);
			Assert.True(Host.Find("GameScene/Result/Win").activeSelf);
			Assert.Equal("50", Label("GameScene/Result/InfoArea/Reward/Gold/Label"));
			Assert.True(Host.Find("GameScene/Result/newContents").activeSelf);

			Player.Program.Command("click GameScene/Result/newContents/Close");
			Player.Program.Command("click GameScene/Result/UIButton_Next");
			Player.Program.Command("wait 2");
			Assert.Equal("SelectChapter", Application.loadedLevelName);
			Assert.Equal(102, SelectChapterGlobals.currentInfo.getSelectedStage());
		}

		// A win that draws a bonus mission: the result's button starts the mission on its own map, where each
		// enemy killed adds the mission's value to its gold.
		[Fact]
		public void AWinThatDrawsABonusMissionStartsItFromTheResult()
		{
			using Session s = Story("{sid: 101, clr_state: 0}", ", acnt_admin_lv: 10");
			s.Reply("EndStage", JObject.Parse("{unexpected_mission: 1}"));
			foreach (string command in new[] { "click SelectChapter/PopupStage/__UI_Button_Play", "wait 3", "click GameScene/AdminUI/OnWinClicked", "wait 5",
				"click GameScene/Result/newContents/Close", "click GameScene/Result/UIButton_Next", "wait 3" })
				Player.Program.Command(command);
			Assert.Equal(new JArray(1), Args(s, "StartStage"));
			Assert.Equal(("Unexpected_01", GameModeType.UNEXPECTED_MISSION), (Application.loadedLevelName, GameManager.Instance.modeType));
			Assert.Equal("0", Label("GameScene/Ingame/mode/GoldRoom/Label"));
			StageTests.Kill(Coma.Game.Field.instance.players[0], Coma.Game.Field.instance.enemies[0]);
			Assert.Equal("10", Label("GameScene/Ingame/mode/GoldRoom/Label"));
		}

		// Play past the day's tries shows why and sends nothing; the reset, once confirmed, restores the tries; a sweep
		// needs three stars; without enough action points the player is asked to charge them.
		[Fact]
		public void PlayAndSweepAreRefusedUntilTheirConditionsHold()
		{
			using Session s = Story("{sid: 101, clr_state: 5, dp_cnt: 10, dpr_cnt: 1}", ", act_pts: 3");
			s.Reply("ResetStagePlayCount", JObject.Parse("{stage_info: {sid: 101, clr_state: 5, dp_cnt: 0, dpr_cnt: 2}}"));
			s.Reply("ChargeActionPoint", new JObject());
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			Assert.Equal(Localization.Get("UI.SelectChapter.ErrorMessage.OverTryCount"), Label("SelectChapter/MessageBox(Clone)/label_text"));
			Player.Program.Command("click SelectChapter/MessageBox(Clone)/button_ok");
			Assert.Empty(s.Sent("StartStage"));

			Player.Program.Command("click SelectChapter/PopupStage/OnResetChallengeCountClick");
			Assert.Equal(Localization.Format("Chapter.Reset.History", 2), Label("SelectChapter/PopupStage/resetMsgBox/window/history"));
			Player.Program.Command("click SelectChapter/PopupStage/resetMsgBox/window/yes");
			Assert.Equal(new JArray(101), Args(s, "ResetStagePlayCount"));
			Assert.Equal("[-]10/10", Label("SelectChapter/PopupStage/challenge/Textcount/count"));

			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_CleanUp");
			Assert.Equal(Localization.Get("UI.SelectChapter.CleanUpInfo"), Label("SelectChapter/MessageBox(Clone)/label_text"));
			Player.Program.Command("click SelectChapter/MessageBox(Clone)/button_ok");

			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			Assert.Equal(Localization.Get("UI.ChargeActionPoint"), Label("SelectChapter/MessageBox(Clone)/label_text"));
			Player.Program.Command("click SelectChapter/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("ChargeActionPoint"));
			Assert.Empty(s.Sent("StartStage"));
			Assert.Empty(s.Sent("GetStageResult"));
		}

		// A three-star stage sweeps once, its reward item shown in a slot, again from the result, then five times as far
		// as 12 action points go (5 each).
		[Fact]
		public void AThreeStarStageIsSweptOnceOrAsOftenAsActionPointsAllow()
		{
			using Session s = Story("{sid: 101, clr_state: 6, dp_cnt: 0}", ", act_pts: 12");
			s.Reply("GetStageResult", JObject.Parse("{stage_info: {sid: 101, clr_state: 6, dp_cnt: 1}, reward_drop_item: [{item_sid: 10, item_amt: 1}]}"));
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_CleanUp");
			Assert.Equal(new JArray(101, 1), Args(s, "GetStageResult"));
			Assert.True(Host.Find("SelectChapter/ResultSweep").activeSelf);
			Player.Program.Command("wait 3");
			Assert.Equal("item_10", Host.Find("SelectChapter/ResultSweep/InfoArea/Reward/Item/1/rewardPrefab(Clone)/UISprite_Icon").GetComponent<UISprite>().spriteName);
			Assert.Equal(101, SaveData.story.GetLastPlayedStage());

			Player.Program.Command("click SelectChapter/ResultSweep/button_sweep");
			Assert.Equal(2, s.Sent("GetStageResult").Length);

			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_CleanUp5X");
			Assert.Equal(new JArray(101, 2), Args(s, "GetStageResult"));
		}

		// The sweep's gems take an item slot; its gold, shown apart, takes none.
		[Fact]
		public void ASweepShowsItsGemsInAnItemSlotAndItsGoldApart()
		{
			using Session s = Story("{sid: 101, clr_state: 6, dp_cnt: 0}", ", act_pts: 12");
			s.Reply("GetStageResult", JObject.Parse("{stage_info: {sid: 101, clr_state: 6, dp_cnt: 1}, gr_reward_delta: [{type: 4, amount: 5}, {type: 3, amount: 100}]}"));
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_CleanUp");
			Player.Program.Command("wait 3");
			Assert.Equal("resource_4", Host.Find("SelectChapter/ResultSweep/InfoArea/Reward/Item/1/rewardPrefab(Clone)/UISprite_Icon").GetComponent<UISprite>().spriteName);
		}

		// A team slot's button lists the masters; the one picked goes to the server in the whole slot set (base64 JSON)
		// and, once answered, shows in that slot.
		[Fact]
		public void AStoryMasterIsPickedForASlot()
		{
			using Session s = Story("{sid: 101, clr_state: 0}");
			s.Reply("SetStageMaster", JObject.Parse("{master_slot_info: {owner_uid: 1, slot2: 1001}}"));
			Player.Program.Command("click SelectChapter/MasterSelect/Array_MasterSelectSlot1/UIButton_select");
			Player.Program.Command("click SelectChapter/SelectMasterPopup(Clone)/scrollView/__UI_ItemRenderer(Clone)");
			Assert.Equal(1001, (int)JObject.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)Args(s, "SetStageMaster")[0])))["slot2"]);
			Assert.Equal(1001, DataManager.Instance.stageMasterSlotInfo.slot2);
			Assert.Equal("master_1001", Host.Find("SelectChapter/MasterSelect/Array_MasterSelectSlot1/UISprite_Image").GetComponent<UISprite>().spriteName);
		}

		// Six stars on the chapter open its second reward tier, not its third; the claim marks it received.
		[Fact]
		public void AChapterRewardIsClaimedOnceItsStarsAreGained()
		{
			using Session s = Story("{sid: 101, clr_state: 6}, {sid: 102, clr_state: 6}", ", max_stage: '{\\'1\\':102}'");
			s.Reply("GetChapterCompleteReward", JObject.Parse("{reward_drop_item: [{item_sid: 0, item_amt: 100}]}"));
			Player.Program.Command("click SelectChapter/Button_Reward");
			Assert.False(Host.Find("SelectChapter/StageReward/rewardSlotArray2/button_getReward").GetComponent<UIButton>().isEnabled);
			Player.Program.Command("click SelectChapter/StageReward/rewardSlotArray1/button_getReward");
			Assert.Equal(new JArray(1, 2), Args(s, "GetChapterCompleteReward"));
			Assert.True(DataManager.Instance.IsReceivedChapterCompleteReward(1, 1));
			Assert.True(Host.Find("SelectChapter/StageReward/rewardSlotArray1/gameObject_completed").activeSelf);
		}

		// An account that the mode selector opens every mode for, in the mode of this ExtraGameMode id.
		static Session Mode(int id, string account, System.Action<JObject> replies = null)
		{
			var s = new Session(r =>
			{
				Team(r, ", max_stage: '{\\'1\\':101}'" + account);
				replies?.Invoke(r);
				r["GetNewcntInfo"] = JObject.Parse("{tutorial_info: {flag0: '18446744073709551615', flag1: '18446744073709551615', flag2: '0'}}");
			});
			foreach (string command in new[] { "click Lobby/OnPvpButton", "wait 2", "click SelectGameMode/GameModeList/scrollview/" + id, "wait 2" })
				Player.Program.Command(command);
			return s;
		}

		// The treasure hunt opens from the mode selector; while it is closed its entry is refused and nothing starts.
		[Fact]
		public void TreasureHuntRefusesEntryWhileClosed()
		{
			using Session s = Mode(3, "");
			Assert.Equal("TreasureHunter", Application.loadedLevelName);
			Player.Program.Command("click TreasureHunter/OnEnterClick");
			Assert.Equal(Localization.Get("UI.Treasure.NotOpened"), Label("TreasureHunter/MessageBox(Clone)/label_text"));
			Assert.Null(DataManager.Instance.clearReward);
		}

		// Behind its closed hours (the test opens them, as the hunt's hours would), Enter starts the hunt with the team on its
		// map: the 30th hit on the Linka sets off the fever, which drains; the treasure's points stop at their cap
		// (10); the Linka's fall starts the exit countdown, whose end wins the hunt; its result goes back to the hunt.
		[Fact]
		public void TreasureHuntPlaysOnItsMapFromItsEntry()
		{
			using Session s = Mode(3, "", r => { r["StartTreasureHunter"] = JObject.Parse("{clear_reward: {stage_id: 7001, stage_key: 'key-7001'}}"); r["EndTreasureHunter"] = new JObject(); });
			foreach (string open in new[] { "availableTime", "canToPlay" })
				typeof(Coma.OutGame.TreasureHunter).GetField(open, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Object.FindObjectOfType<Coma.OutGame.TreasureHunter>(), true);
			Player.Program.Command("click TreasureHunter/OnEnterClick");
			Assert.Equal(new JArray(7001, 1001, 0, 0), Args(s, "StartTreasureHunter"));
			Player.Program.Command("wait 8");
			Assert.Equal("Treasure_01", Application.loadedLevelName);
			var stage = Object.FindObjectOfType<Coma.Game.TreasureStage>();
			Assert.True(stage.IsState(Coma.Game.Stage.State.Play));
			Coma.Game.Character player = Coma.Game.Field.instance.players[0], linka = Coma.Game.Field.instance.enemies[0];
			for (int hit = 1; hit <= 30; hit++)
			{
				Assert.False(Host.Find("GameScene/TreasureHunterUI/__UI_GameObject_Fever").activeSelf);
				EventManager.Send(new Coma.Game.Event.ActorHit(player, null, linka, new Coma.Game.Power()));
			}
			Assert.True(Host.Find("GameScene/TreasureHunterUI/__UI_GameObject_Fever").activeSelf && Host.Find("GameScene/TreasureHunterUI/__UI_Slider_Fever2").activeSelf);
			Player.Program.Command("wait 10");
			Assert.Equal(0f, stage.fever);
			Assert.True(Host.Find("GameScene/TreasureHunterUI/__UI_Slider_Fever1").activeSelf);
			foreach (Coma.Game.Item point in Coma.Game.Field.instance.items)
				EventManager.Send(new Coma.Game.Event.ItemTakenEvent((Coma.Game.Master)player, point));
			Assert.Equal("10", Label("GameScene/TreasureHunterUI/score/Label"));
			StageTests.Kill(player, linka);
			Assert.True(Host.Find("GameScene/TreasureHunterUI/PopupEnd").activeSelf);
			Player.Program.Command("wait 12");
			Assert.Equal((int)StageResultType.WIN_1STAR, (int)Result(s, "EndTreasureHunter")["result"]);
			Assert.True(Host.Find("GameScene/Result/Win").activeSelf);
			foreach (string command in new[] { "click GameScene/Result/newContents/Close", "click GameScene/Result/UIButton_Close", "wait 2" })
				Player.Program.Command(command);
			Assert.Equal("TreasureHunter", Application.loadedLevelName);
		}

		// The daily quest's list refreshes free once the wait is over; during the wait only for its fee, once confirmed.
		// A quest's button starts its battle on its map; quitting it, its result goes back to the list.
		[Fact]
		public void DailyQuestRefreshesFreeAfterTheWaitElseForItsFee()
		{
			using Session s = Mode(2, ", day_qst_sids: '6001,0,0', day_qst_time1: '2025-12-31T00:00:00Z'", r => r["StartStage"] = r["EndStage"] = new JObject());
			s.Reply("RefreshDailyQuest", JObject.Parse("{day_qst_time1: '2026-01-01T00:00:00Z'}"));
			Assert.Equal("DailyQuest", Application.loadedLevelName);
			Player.Program.Command("click DailyQuest/UIButton_RefreshFree");
			Assert.Equal(new JArray(0), Args(s, "RefreshDailyQuest"));
			Player.Program.Command("click DailyQuest/UIButton_RefreshFee");
			Player.Program.Command("click DailyQuest/MessageBox(Clone)/button_yes");
			Assert.Equal(new JArray(1), Args(s, "RefreshDailyQuest"));
			foreach (string command in new[] { "click DailyQuest/Select_Quests/grid/0/6001", "wait 3", "click GameScene/OnQuit", "wait 2", "click GameScene/Result/UIButton_Close", "wait 2" })
				Player.Program.Command(command);
			Assert.Equal(new JArray(6001), Args(s, "StartStage"));
			Assert.Equal((int)StageResultType.LOSE, (int)Result(s, "EndStage")["result"]);
			Assert.Equal("DailyQuest", Application.loadedLevelName);
		}

		// The raid list shows the account's tickets and enables a stage they pay for; its lobby lines up the team and
		// starts the raid with the stage and the first three slots, on the raid's map: the boss's fall wins it, the
		// team's loses it.
		[Fact]
		public void ARaidIsPickedFromTheExtraStagesAndStartedSolo()
		{
			using Session s = Mode(8, ", raid_tk: 1");
			s.Reply("StartRaidNormal", JObject.Parse("{clear_reward: {stage_id: 2001, stage_key: 'key-2001'}}"));
			s.Reply("EndRaidNormal", new JObject());
			Assert.Equal("1", Label("SelectExtraStage/RaidStageList/Ticket/Value"));
			Player.Program.Command("click SelectExtraStage/scrollview/Raid_01/Start");
			Player.Program.Command("wait 2");
			Assert.Equal("Lv.2", Label("RaidReady/masterListGrid/masterItemPrefab(Clone)/levelLabel"));
			Player.Program.Command("click RaidReady/startButton");
			Assert.Equal(new JArray(2001, 1001, 0, 0), Args(s, "StartRaidNormal"));
			Assert.Equal("key-2001", DataManager.Instance.clearReward.stage_key);
			for (int run = 0; run < 2; run++)
			{
				Player.Program.Command("wait 3");
				Assert.Equal("Raid_01", Application.loadedLevelName);
				Coma.Game.Character boss = Coma.Game.Field.instance.bosses.Single(), master = Coma.Game.Field.instance.players.Single();
				if (run == 0)
					StageTests.Kill(master, boss);
				else
					StageTests.Kill(boss, master);
				Player.Program.Command("wait 8");
				Assert.Equal(run == 0 ? (int)StageResultType.WIN_1STAR : (int)StageResultType.LOSE, (int)Result(s, "EndRaidNormal")["result"]);
				Assert.True(Host.Find(run == 0 ? "GameScene/Result/Win" : "GameScene/Result/Lose").activeSelf);
				Player.Program.Command("click GameScene/Result/newContents/Close");
				Player.Program.Command("click GameScene/Result/UIButton_Retry");
			}
		}

		// The chaos forest asks for its progress and shows the next stage's buffs; a bought buff, a confirmed reset and
		// an entry on the team's slots reach the server. On the forest's map the team's fall offers a paid revive, which
		// plays on; quitting ends the run.
		[Fact]
		public void TheChaosForestBuysABuffResetsAndStarts()
		{
			using Session s = Mode(7, ", c_money: 500", r =>
			{
				r["GetChaosForestInfo"] = JObject.Parse("{chaos_forest_info: {play_cnt: 1, free_buff: '{\\'5001\\':2}', pay_buff: '{}'}}");
				r["GetStageRankingInfo"] = JObject.Parse("{'1st_fuid': 0, '1st_time': 0, '2nd_fuid': 0, '2nd_time': 0, '3rd_fuid': 0, '3rd_time': 0}");
				r["BuyChaosForestBuff"] = JObject.Parse("{chaos_forest_info: {play_cnt: 1, free_buff: '{}', pay_buff: '{\\'5001\\':1}'}}");
				r["ResetChaosForest"] = JObject.Parse("{chaos_forest_info: {free_buff: '{}', pay_buff: '{}'}}");
				r["StartChaosForest"] = JObject.Parse("{clear_reward: {stage_id: 5001, stage_key: 'key-5001'}}");
				r["ContinueChaosForest"] = JObject.Parse("{clear_reward: {stage_id: 5001, stage_key: 'key-5002'}}");
				r["EndChaosForest"] = new JObject();
			});
			Assert.Equal("2/5", Label("ChaosForest/AreaInfo/Buff/FreeBuff/Label"));
			Player.Program.Command("click ChaosForest/OnPayBuffClick");
			Player.Program.Command("click ChaosForest/buyBuffPopup/window/yes");
			Assert.Equal(new JArray(5001), Args(s, "BuyChaosForestBuff"));
			Assert.False(Host.Find("ChaosForest/AreaInfo/Buff/PayBuff").GetComponent<UIButton>().isEnabled);
			Player.Program.Command("click ChaosForest/OnRefreshClick");
			Player.Program.Command("click ChaosForest/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("ResetChaosForest"));
			Assert.Equal(0, DataManager.Instance.chaosForest.play_cnt);
			Player.Program.Command("click ChaosForest/OnEnterClick");
			Assert.Equal(new JArray(5001, 1001, 0, 0), Args(s, "StartChaosForest"));
			Player.Program.Command("wait 5");
			Coma.Game.Master master = Coma.Game.Field.instance.players.Single();
			StageTests.Kill(Coma.Game.Field.instance.enemies[0], master);
			Player.Program.Command("wait 1");
			Assert.Equal("100", Label("GameScene/ChaosForestUI/restartPopup/Area/Cash"));
			Player.Program.Command("click GameScene/ChaosForestUI/restartPopup/OKButton");
			Assert.Equal("key-5001", (string)Result(s, "ContinueChaosForest")["stk"]);
			Assert.Equal("key-5002", DataManager.Instance.clearReward.stage_key);
			Assert.True(master.alive && Object.FindObjectOfType<Coma.Game.ChaosStage>().IsState(Coma.Game.Stage.State.Play));
			Player.Program.Command("click GameScene/OnQuit");
			Assert.Equal((int)StageResultType.LOSE, (int)Result(s, "EndChaosForest")["result"]);
			Assert.True(Host.Find("GameScene/ChaosForestUI/failPopup").activeSelf);
		}

		// A progress reply without the forest's info still ends the wait: the login's info stands, and the stage records
		// it reaches past the saved ones are fetched.
		[Fact]
		public void TheChaosForestGoesOnWhenItsProgressReplyLacksTheInfo()
		{
			using var s = new Session(r =>
			{
				Team(r, ", max_stage: '{\\'1\\':101}'");
				r["GetChaosForestInfo"] = JObject.Parse("{chaos_forest_info: {max_forest_id: 5001, free_buff: '{}', pay_buff: '{}'}}");
				r["GetNewcntInfo"] = JObject.Parse("{tutorial_info: {flag0: '18446744073709551615', flag1: '18446744073709551615', flag2: '0'}}");
			});
			s.Reply("GetChaosForestInfo", new JObject());
			foreach (string command in new[] { "click Lobby/OnPvpButton", "wait 2", "click SelectGameMode/GameModeList/scrollview/7", "wait 2" })
				Player.Program.Command(command);
			Assert.Equal("[5001,5001]", Args(s, "GetStageInfo").ToString(Newtonsoft.Json.Formatting.None));
		}

		// Entry past the day's tickets shows why and starts nothing.
		[Fact]
		public void TheChaosForestRefusesEntryPastItsTickets()
		{
			using Session s = Mode(7, "", r =>
			{
				r["GetChaosForestInfo"] = JObject.Parse("{chaos_forest_info: {play_cnt: 5, free_buff: '{}', pay_buff: '{}'}}");
				r["GetStageRankingInfo"] = JObject.Parse("{'1st_fuid': 0, '1st_time': 0, '2nd_fuid': 0, '2nd_time': 0, '3rd_fuid': 0, '3rd_time': 0}");
			});
			Player.Program.Command("click ChaosForest/OnEnterClick");
			Assert.Equal(Localization.Get("UI.ChaosForest.NotEnough"), Label("ChaosForest/MessageBox(Clone)/label_text"));
			Assert.Empty(s.Sent("StartChaosForest"));
		}
	}
}
