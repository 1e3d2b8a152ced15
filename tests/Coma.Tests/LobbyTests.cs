using System.Linq;
using Coma.Data;
using Coma.OutGame;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// The lobby and its always-on services, reached as the user reaches them from the lobby.
	public class LobbyTests
	{
		// An account of level 20 (every slot open) with Kael in the first team slot and Lune owned.
		static void Heroes(JObject r)
		{
			((JObject)r["GetMyAccountInfo"]["account_info"]).Merge(JObject.Parse("{ lv: 20, property: '44400000000000000000', team_slot1: 1001 }"));
			r["GetCharacterList"] = JObject.Parse("{ char_list: [ { sid: 1001, lv: 1, star_grade: 1 }, { sid: 1002, lv: 5, star_grade: 2 } ] }");
		}

		[Fact]
		public void LobbyButtonsOpenTheirScreens()
		{
			using var s = new Session(Heroes);
			Assert.NotNull(Host.Find("Theme1/MyCharacters/1/Master1001"));
			Assert.Equal("Kael", Label("Lobby/masterLabelPrefab(Clone)/nameLabel"));
			foreach (string popup in new[] { "Mail", "Attendance", "Event", "EventNDay" })
			{
				Player.Program.Command("click Lobby/On" + popup + "Button");
				Assert.NotNull(Host.Find("Lobby/" + popup));
			}
			foreach (var (button, scene) in new[] { ("OnCoreClick", "CoreSystem"), ("OnPropertyButton", "Property"), ("OnRuneButton", "Rune"),
				("OnMastersButton", "MasterInfo"), ("OnMissionButton", "Mission"), ("OnFriendButton", "Friend"), ("OnStoreButton", "Store"),
				("OnContentRankingButton", "ContentRanking"), ("OnGuildButton", "Guild"), ("OnMineButton", "MineJewelEnchant"),
				("OnAdventureButton", "SelectChapter"), ("OnOADButton", "OAD"), ("OnPvpButton", "SelectGameMode") })
			{
				Player.Program.Command("click Lobby/" + button);
				Assert.Equal(scene, Application.loadedLevelName);
				SceneBase.DoChangeScene("Lobby");
				Player.Program.Command("wait 1");
			}
		}

		// A tap on a hero in the village picks it (the tap's ray hits its collider): its relationship pop-up opens, and its
		// info button opens MasterInfo on it.
		[Fact]
		public void LobbyHeroTapOpensItsInfo()
		{
			using var s = new Session(Heroes);
			Player.Program.Command("click Theme1/MyCharacters/1/Master1001");
			Assert.Equal(1001, EquipmentGlobals.currentMasterID);
			Player.Program.Command("click Lobby/OnRelationButton");
			Assert.True(Host.Find("Lobby/Relationship").activeInHierarchy);
			Player.Program.Command("click Lobby/OnMasterInfoButton");
			Assert.NotNull(Host.Find("MasterInfo/MasterSetting/spawn/Master1001"));
		}

		// Battles and the hex defence need a deployed hero, the hex defence also its level.
		[Fact]
		public void LobbyKeepsBattlesClosedWithoutAHero()
		{
			using var s = new Session();
			foreach (string button in new[] { "OnAdventureButton", "OnOADButton", "OnPvpButton" })
				Player.Program.Command("click Lobby/" + button);
			Assert.Equal("Lobby", Application.loadedLevelName);
		}

		// A reply that raises the level and puts Lune in the team: the level-up pop-up and the combat-power toast.
		[Fact]
		public void AccountLevelUpAndCombatPowerShow()
		{
			using var s = new Session(r =>
			{
				Heroes(r);
				r["CheckGlobalBaseDatePast"]["account_info"] = JObject.Parse("{ lv: 21, team_slot2: 1002 }");
			});
			Assert.Equal("Lv.21", Label("Lobby/AccountLevelUP(Clone)/LevelUP"));
			Assert.Equal(DataManager.Instance.accountInfo.CalcCombatPower().ToString("N0"), Label("Lobby/CombatPower(Clone)/label"));
			Player.Program.Command("click Lobby/OnAccountInfoClick");
			Assert.Equal("21", Label("Lobby/accountInfoPopup/BasicInfo/Level"));
		}

		// The account pop-up shows a level-5 account's exp against what its level needs.
		[Fact]
		public void AccountInfoShowsTheLevelsExp()
		{
			using var s = new Session(r => ((JObject)r["GetMyAccountInfo"]["account_info"]).Merge(JObject.Parse("{ lv: 5, exp: 125 }")));
			Player.Program.Command("click Lobby/OnAccountInfoClick");
			Assert.Equal("125/500", Label("Lobby/accountInfoPopup/BasicInfo/Exp"));
			Assert.Equal(0.25f, Host.Find("Lobby/accountInfoPopup/BasicInfo/Exp/gauge").GetComponent<UISprite>().fillAmount);
		}

		// The new name goes base64-encoded; the server's name is shown. A name equal to the current one is refused.
		[Fact]
		public void NicknameChangeRenamesTheAccount()
		{
			using var s = new Session(r => r["ChangeAccountNickname"] = JObject.Parse("{ new_nickname: 'Brann' }"));
			string popup = "Lobby/accountInfoPopup/nicknameChangePopup";
			foreach (string command in new[] { "click Lobby/OnAccountInfoClick", "click Lobby/accountInfoPopup/OnClickNicknameChnage", "type " + popup + "/nicknameInput Aria", "click " + popup + "/OnChangeInput" })
				Player.Program.Command(command);
			Assert.False(Host.Find(popup + "/okButton").GetComponent<UIButton>().isEnabled);
			foreach (string command in new[] { "click " + popup + "/OnClickCancel", "click Lobby/accountInfoPopup/OnClickNicknameChnage",
				"type " + popup + "/nicknameInput Brann", "click " + popup + "/OnChangeInput", "click " + popup + "/OnClickOK",
				"click Lobby/accountInfoPopup/nicknameChangeConfirm/OnClickOK" })
				Player.Program.Command(command);
			Assert.Equal("QnJhbm4=", (string)s.Sent("ChangeAccountNickname").Single()["args"][0]);
			Assert.Equal("Brann", Label("Lobby/TopBar/AccountInfo/GaugeFrame/nickname"));
			Assert.False(Host.Find(popup).activeSelf);
		}

		// An account at tutorial step 1 picks its two other masters after the prologue's; the finish sends all three.
		[Fact]
		public void FirstMasterPickSendsTheTeamAndOpensTheLobby()
		{
			using var s = new Session(r =>
			{
				r["GetMyAccountInfo"]["account_info"]["tut_step"] = 1;
				r["SelectMasterOnProlog"] = JObject.Parse("{ team_slot_char_info: [ { sid: 36, lv: 1, star_grade: 1 }, { sid: 1002, lv: 1, star_grade: 1 }, { sid: 1003, lv: 1, star_grade: 1 } ], account_info: { team_slot1: 36, team_slot2: 1002, team_slot3: 1003 } }");
				r["SetStageMaster"] = JObject.Parse("{ master_slot_info: { slot1: 36, slot2: 1002, slot3: 1003 } }");
			});
			Assert.Equal("PickMaster", Application.loadedLevelName);
			foreach (string command in new[] { "click PickMaster/1", "click PickMaster/1002", "click PickMaster/selectButton" })
				Player.Program.Command(command);
			Assert.Equal("UI.PickMaster.Desc2", Label("PickMaster/guideLabel"));
			Assert.False(Host.Find("PickMaster/finishButton").GetComponent<UIButton>().isEnabled);
			foreach (string command in new[] { "click PickMaster/2", "click PickMaster/1003", "click PickMaster/selectButton", "click PickMaster/finishButton" })
				Player.Program.Command(command);
			Assert.Equal("[36,1002,1003]", s.Sent("SelectMasterOnProlog").Single()["args"].ToString(Newtonsoft.Json.Formatting.None));
			Assert.Equal("Lobby", Application.loadedLevelName);
			Assert.NotNull(Host.Find("Theme1/MyCharacters/3/Master1003"));
		}

		static void Settings(string button)
		{
			SceneBase.LoadAdditiveScene("GameSetting", () => EventManager.Send(new Coma.OutGame.UILogicEvent.GameSettingEvent_Open()));
			Player.Program.Command("wait 1");
			Player.Program.Command("click Lobby/GameSetting/" + button);
		}

		// The settings pop-up as the Login screen opens it: the voice chosen is kept as it closes; logging out asks, then
		// goes back through Patch to the Login screen with the account forgotten.
		[Fact]
		public void SettingsSaveOptionsAndLogOut()
		{
			using var s = new Session(r => r["Logout"] = new JObject());
			Settings("voRight");
			Player.Program.Command("click Lobby/GameSetting/Close");
			Assert.Equal("kr", SaveData.option.voice);
			Assert.False(Host.Find("Lobby/GameSetting").activeSelf);
			Settings("logOutButton");
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("Logout"));
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.False(DataManager.Instance.IsLogin);
		}

		// A build for the zenmetor publisher offers withdrawal to a signed-in account: it asks, then withdraws on the server.
		[Fact]
		public void SettingsWithdrawTheAccount()
		{
			using var s = new Session(r => r["AccountWithdrawal"] = new JObject());
			Host.Settings["com.bratabex.cmm.AppInfo.GetPublisherID"] = "zenmetor";
			Settings("deleteAccountButton");
			Assert.Empty(s.Sent("AccountWithdrawal"));
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("AccountWithdrawal"));
		}

		const string ChatInput = "\"Lobby/chat/* TextInput\"", ChatArea = "Lobby/chat/* ScrollView/* TextArea";

		// Runs frames until done (the chat server answers from its own thread), for at most five seconds.
		static void Until(System.Func<bool> done)
		{
			for (var end = System.DateTime.Now.AddSeconds(5); !done() && System.DateTime.Now < end; System.Threading.Thread.Sleep(10))
				Player.Program.Command("wait 0.1");
		}

		// The messages of this ChatMsgType that the chat server has handled.
		static JObject[] ChatSent(Session s, int type)
		{
			lock (s.server.Chat.Received)
				return s.server.Chat.Received.Where(m => (int)m["msg_type"] == type).ToArray();
		}

		// Opens the chat and waits until the chat server has joined it to its channels.
		static void OpenChat(Session s, int channels)
		{
			Player.Program.Command("click Lobby/OnChatButton");
			Until(() => ChatSent(s, 1).Length == channels);
			Player.Program.Command("wait 0.1");
		}

		static void Say(string line)
		{
			Player.Program.Command("type " + ChatInput + " " + line);
			Player.Program.Command("enter " + ChatInput);
		}

		// A guild member's earlier line shows on the guild tab as the chat opens; a line typed there reaches the other
		// member through the chat server and comes back; a tap on the member's name opens their visit.
		[Fact]
		public void GuildChatGoesThroughTheChatServer()
		{
			using var s = new Session(r =>
			{
				r["AccountGuildInfo"] = JObject.Parse("{ accguildinfo: { guilduid: 5 } }");
				r["VisitAccountByNickname"] = JObject.Parse("{ visit_info: { account_info: { uid: 20, n_name: 'Brann', lv: 9, buff: '{}', property: '00000000000000000000' } } }");
			});
			using var brann = new System.Net.Sockets.TcpClient(s.server.Chat.Host, s.server.Chat.Port) { ReceiveTimeout = 5000 };
			var other = new System.IO.StreamWriter(brann.GetStream()) { AutoFlush = true };
			other.Write("{ msg_type: 1, channel: '5', join: true }\n{ msg_type: 3, channel: '5', from: 'Brann', contents: 'Hello' }\n");
			Until(() => ChatSent(s, 3).Length == 1);
			OpenChat(s, 3);
			Assert.Equal("[3DFF92][[url=account:Brann]Brann[/url]][-][3DFF92]Hello[-]", Label(ChatArea));
			Say("Hi Brann");
			Until(() => Label(ChatArea).Contains('\n'));
			Assert.EndsWith("\n[3DFF92][[url=account:Aria]Aria[/url]][-][3DFF92]Hi Brann[-]", Label(ChatArea));
			var heard = new System.IO.StreamReader(brann.GetStream());
			Assert.Contains("Hi Brann", string.Concat(Enumerable.Range(0, 3).Select(_ => heard.ReadLine())));
			Player.Program.Command("click \"" + ChatArea + "/Brann\"");
			Assert.Equal("Brann", (string)s.Sent("VisitAccountByNickname").Single()["args"][0]);
			Assert.Equal("Brann", Label("Lobby/Visit/nickname"));
		}

		// The chat sends no empty line, stars out the slang words of SlangFilterTable, and refuses a line sent again within
		// its delay: a system line says so and the input keeps the line.
		[Fact]
		public void ChatRefusesEmptyAndHastyLinesAndStarsSlang()
		{
			using var s = new Session();
			OpenChat(s, 1);
			Player.Program.Command("enter " + ChatInput);
			Say("no badword here");
			Say("again");
			Assert.EndsWith("[FF0000][[url=account:System]System[/url]][-][FF0000]Wait a moment before you send again.[-]", Label(ChatArea));
			Assert.Equal("again", Host.Find("Lobby/chat/* TextInput").GetComponent<UIInput>().value);
			Until(() => ChatSent(s, 3).Length > 0);
			Assert.Equal("no *** here", (string)ChatSent(s, 3).Single()["contents"]);
		}

		// The open chat says so when the chat server is lost.
		[Fact]
		public void ChatSaysWhenTheChatServerIsLost()
		{
			using var s = new Session();
			OpenChat(s, 1);
			s.server.Chat.Dispose();
			Until(() => Label(ChatArea) != "");
			Assert.Equal("[FF0000][[url=account:System]System[/url]][-][FF0000]The chat is disconnected.[-]", Label(ChatArea));
		}

		// The chat server's news of a player shows in the ticker, their name a link to their visit; its notice cuts the
		// news off at once.
		[Fact]
		public void TickerShowsTheChatServersNewsAndNotices()
		{
			using var s = new Session(r => r["VisitAccountByNickname"] = JObject.Parse("{ visit_info: { account_info: { uid: 20, n_name: 'Brann', lv: 9, buff: '{}' } } }"));
			string ticker = "Lobby/GlobalMessage/Scroll View/Label", news = "[url=account:Brann]Brann[/url] got Lune (3 stars) from the notice event!";
			s.server.Chat.GlobalMessage("CharGet", "Brann", "1002:3", "Notice");
			Until(() => Label(ticker) == news);
			Assert.Equal(news, Label(ticker));
			Player.Program.Command("click \"" + ticker + "/Brann\"");
			Assert.Equal("Brann", Label("Lobby/Visit/nickname"));
			s.server.Chat.Notice("Maintenance at noon");
			Until(() => Label(ticker) == "Maintenance at noon");
			Assert.Equal("Maintenance at noon", Label(ticker));
		}

		// The login's image pop-ups show in turn in the Lobby: a store one, then a link one; ticking "skip today" closes it and
		// keeps its group skipped.
		[Fact]
		public void ImagePopupsShowInTurnAndSkipToday()
		{
			using var s = new Session(r => r["ImagePopupList"] = JObject.Parse("{ imagepopuplist: [ { key: 1, group: 1, type: 2, countryCode: 'en' }, { key: 2, group: 2, type: 1, countryCode: 'en', btlink: 'http://x' } ] }"));
			Assert.Equal("ImagePopUp. Button.Shop", Label("Lobby/imagePopup/shortcutLabel"));
			Player.Program.Command("click Lobby/imagePopup/closeButton");
			Assert.Equal("ImagePopUp. Button.EventLink", Label("Lobby/imagePopup/shortcutLabel"));
			Player.Program.Command("click Lobby/imagePopup/togle");
			Assert.False(Host.Find("Lobby/imagePopup").activeSelf);
			Assert.True(SaveData.todaySkip.GetTodaySkip(2));
		}

		// A reply that completes a mission shows its toast; a monthly pass shows its term and daily reward, and the day's
		// reward pop-up takes the reward.
		[Fact]
		public void MissionToastAndMonthlyPass()
		{
			using var s = new Session(r =>
			{
				((JObject)r["GetMyAccountInfo"]["account_info"]).Merge(JObject.Parse("{ fc_type: 1, fc_time: '2026-12-01T00:00:00Z' }"));
				((JObject)r["CheckGlobalBaseDatePast"]).Merge(JObject.Parse("{ mission_info: { '1': -1 }, complete_mission_id: [ 1 ], gr_reward_delta: [ { type: 4, amount: 10 } ] }"));
			});
			Assert.Equal("Mission.Name.1", Label("Lobby/MissionNotification(Clone)/window/Title"));
			Assert.Equal("2026.12.01 to 2026.12.31", Label("Lobby/fixedChargeAlarm/termLabel"));
			Assert.StartsWith("Peri x10 every day", Label("Lobby/fixedChargeAlarm/desc"));
			Assert.True(Host.Find("Lobby/fixedChargeReward").activeSelf);
			Player.Program.Command("click Lobby/fixedChargeReward/button");
			Assert.False(Host.Find("Lobby/fixedChargeReward").activeSelf);
		}

		// A friend's visit button shows their account, where "add friend" asks them; a visit to no account says so.
		[Fact]
		public void VisitShowsTheAccountAndAsksFriendship()
		{
			using var s = new Session(r =>
			{
				r["GetFriendInfo"] = JObject.Parse("{ recv_friend_req_list: [], sent_friend_req_list: [], friend_list: [ { f_uid: 20, fp_time: '2025-01-01' } ], recommend_friend_list: [] }");
				r["GetSimpleAccountInfo"] = JObject.Parse("{ simple_account_list: [ { owner_uid: 20, name: 'Brann', info: '12' } ] }");
				r["VisitAccount"] = JObject.Parse("{ visit_info: { account_info: { uid: 20, n_name: 'Brann', lv: 9, buff: '{}', property: '00000000000000000000' }, char_list: [ { sid: 1002, lv: 9, star_grade: 2 } ] } }");
				r["AskToBeFriend"] = new JObject();
			});
			string visit = "click Friend/GameFriend/__UI_ScrollView/__UI_ItemRenderer(Clone)/__UI_Button_Visit";
			foreach (string command in new[] { "click Lobby/OnFriendButton", "wait 2", visit, "click Friend/Visit/addFriendButton" })
				Player.Program.Command(command);
			Assert.Equal("Brann", Label("Friend/Visit/nickname"));
			Assert.Equal("Lv.9", Label("Friend/Visit/level"));
			Assert.Equal(20, (int)s.Sent("AskToBeFriend").Single()["args"][0]);
			s.Reply("VisitAccount", JObject.Parse("{ visit_info: { account_info: { uid: 0 } } }"));
			Player.Program.Command("click Friend/Visit/backButton");
			Player.Program.Command(visit);
			Assert.Equal(Localization.Get("Error.Guild_JoinPermit_NotExistsUser"), Label("Friend/MessageBox(Clone)/label_text"));
		}

		// A coupon typed in the settings is used, its reward fetched and revealed item by item into the pop-up's slots; a
		// code left short is refused.
		[Fact]
		public void CouponRewardIsRevealed()
		{
			using var s = new Session(r =>
			{
				r["GetServerGroupAccountInfo"]["couponinput"] = true;
				r["TryUseCoupon"] = JObject.Parse("{ account_info: { cur_coupon: 'ABCD-EFGH-IJKL-MNOP' } }");
				r["TryGetCouponReward"] = JObject.Parse("{ msg_type: 1, reward_drop_item: [ { item_uid: 50, item_sid: 10, item_amt: 1 }, { item_uid: 51, item_sid: 11, item_amt: 1 } ] }");
			});
			Settings("couponButton");
			Player.Program.Command("click Lobby/GameSetting/ok");
			Assert.Equal(Localization.Get("UI.Coupon.Empty"), Label("Lobby/MessageBox(Clone)/label_text"));
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_ok");
			for (int i = 0; i < 4; i++)
				Player.Program.Command("type Lobby/GameSetting/UIInput_Text" + i + " " + "abcdefghijklmnop".Substring(i * 4, 4));
			Player.Program.Command("click Lobby/GameSetting/ok");
			Player.Program.Command("wait 10");
			Assert.Equal("[\"ABCD-EFGH-IJKL-MNOP\"]", s.Sent("TryUseCoupon").Single()["args"].ToString(Newtonsoft.Json.Formatting.None));
			Assert.Equal("ABCD-EFGH-IJKL-MNOP", (string)s.Sent("TryGetCouponReward").Single()["args"][0]);
			Assert.Equal(1, Host.Find("Lobby/ItemAcquire/slots/1").transform.childCount);
			Assert.Contains(DataManager.Instance.items, i => i.uid == 51);
		}

		// The rune screen's guide lists where runes come from: the store is open, a story stage not yet cleared is locked;
		// the store's shortcut goes there.
		[Fact]
		public void ContentsGuideLeadsToTheStore()
		{
			using var s = new Session(Heroes);
			foreach (string command in new[] { "click Lobby/OnRuneButton", "wait 2", "click Rune/OnHelpButton" })
				Player.Program.Command(command);
			string rows = "Rune/PopupGuide/scrollView/";
			Assert.Equal("Glossary.Common.Shop", Label(rows + "0/Label"));
			Assert.Equal("Book.Title.1 1-2", Label(rows + "1/Label"));
			Assert.Equal("UI.Common.Guide.Lock", Label(rows + "1/Button/Label"));
			Player.Program.Command("click " + rows + "0/Button");
			Assert.Equal("Store", Application.loadedLevelName);
		}

		// A feature's first visit turns its tutorial on: the flag goes to the server and the step's prefab is loaded; the next
		// visit does not ask again. A step that the tutorial sets is kept and sent.
		[Fact]
		public void TutorialFlagsAFeatureOnceAndKeepsItsStep()
		{
			using var s = new Session(r =>
			{
				Heroes(r);
				r["UpdateAccountTutorialStep"] = new JObject();
			});
			Player.Program.Command("click Lobby/OnRuneButton");
			Assert.NotNull(Host.Find("Rune/TutorialStep23(Clone)"));
			Assert.True(DataManager.Instance.GetTutorialFlag(TutorialStep.Tutorial23));
			SceneBase.DoChangeScene("Lobby");
			foreach (string command in new[] { "wait 1", "click Lobby/OnRuneButton" })
				Player.Program.Command(command);
			EventManager.Send(new Coma.OutGame.Event.SetTutorialStep(TutorialStep.Tutorial21));
			Player.Program.Command("wait 1");
			Assert.Equal(new[] { 23, 21 }, s.Sent("UpdateAccountTutorialStep").Select(r => (int)r["args"][0]));
			Assert.Equal(TutorialStep.Tutorial21, DataManager.Instance.GetTutorialStep());
		}
	}
}
