using System.Linq;
using CommonDataClass;
using Coma.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// Guild, friends, mail and missions, reached from the Lobby as a user does.
	public class SocialTests
	{
		static string Args(Session s, string request) => s.Sent(request).Last()["args"].ToString(Formatting.None);

		// A tap on an object that no path names alone, as the player's click does.
		static void Tap(Component c)
		{
			UICamera.Click(c.gameObject);
			Host.RunFor(1f);
		}

		static void Do(params string[] commands)
		{
			foreach (string command in commands)
				Player.Program.Command(command);
		}

		// Mail: the list comes a page at a time; a mail without attachment is read on opening; one with an attachment
		// is taken, the count goes down, its items are shown, and once the pop-up is closed they reach the account.
		[Fact]
		public void MailListReadAndTakeAttachment()
		{
			using var s = new Session(r =>
			{
				r["GetMailList"] = JObject.Parse("{'total_mail_num':2,'mail_list':[{'uid':7,'title':'Gift','content':'For you','attach':'3,0,100'},{'uid':8,'title':'Note','content':'Hello'}]}");
				r["ReadMail"] = new JObject();
				r["ReadMailAndGetAttachment"] = JObject.Parse("{'muid':7,'reward_drop_item':[{'item_uid':50,'item_sid':10,'item_amt':1}]}");
			});
			Do("click Lobby/OnMailButton");
			Assert.Equal("[0,10]", Args(s, "GetMailList"));
			Assert.Equal("2", Label("Lobby/Mail/__UI_Label_MailCount"));

			Do("click Lobby/Mail/__UI_ScrollView/1");
			Assert.Equal("Hello", Label("Lobby/Mail/__UI_Label_Content"));
			Assert.Equal("[8]", Args(s, "ReadMail"));

			Do("click Lobby/Mail/__UI_ScrollView/0", "click Lobby/Mail/__UI_Button_GetAttachment");
			Assert.Equal("[7]", Args(s, "ReadMailAndGetAttachment"));
			Assert.Equal("1", Label("Lobby/Mail/__UI_Label_MailCount"));
			Assert.Equal("Item.Name.10", Label("Lobby/ItemAcquire/name"));
			Assert.Empty(DataManager.Instance.items);
			Do("click Lobby/ItemAcquire");
			Assert.False(Host.Find("Lobby/ItemAcquire").activeSelf);
			Assert.Equal(10, DataManager.Instance.items.Single().sid);
			Assert.Equal(8, DataManager.Instance.mails.Single().uid);
		}

		// A refundable cash mail shows its items, then the VIP pop-up counts the spend up to the account's new total.
		[Fact]
		public void CashMailShowsTheVipPopupAfterItsItems()
		{
			using var s = new Session(r =>
			{
				r["GetMailList"] = JObject.Parse("{'total_mail_num':1,'mail_list':[{'uid':7,'title':'Refund','attach':'4,0,100','refundable_shopID':1}]}");
				r["ReadMailAndGetAttachment"] = JObject.Parse("{'muid':7,'reward_drop_item':[{'item_uid':50,'item_sid':10,'item_amt':1}],'account_info':{'vip_lv':1,'c_accm_money':150},'vip_reward_drop_item':{},'vip_gr_reward_delta':{}}");
			});
			Do("click Lobby/OnMailButton", "click Lobby/Mail/__UI_ScrollView/0", "click Lobby/Mail/__UI_Button_GetAttachment");
			Assert.Equal("", Label("Lobby/Mail/vipPopup/progressLabel"));
			Do("click Lobby/ItemAcquire", "wait 2");
			Assert.Equal("150 / 200", Label("Lobby/Mail/vipPopup/progressLabel"));
		}

		// Missions: the daily tab lists what the server counts; a completed one is claimed, its reward shown and taken.
		[Fact]
		public void MissionsListAndClaim()
		{
			using var s = new Session(r =>
			{
				r["GetMissionList"] = JObject.Parse("{'mission_info':{'1':-1}}");
				r["GetMissionReward"] = JObject.Parse("{'mission_info':{'1':-2},'reward_drop_item':[{'item_uid':50,'item_sid':10,'item_amt':1}]}");
			});
			Do("click Lobby/OnMissionButton", "wait 2");
			Assert.Equal("Mission", Application.loadedLevelName);
			string row = "Mission/__UI_ScrollView/__UI_ItemRenderer(Clone)";
			Assert.Equal("Mission.Name.1", Label(row + "/__UI_Label_MissionTitle"));
			Assert.Equal("100", Label(row + "/__UI_RewardSlot0/__UI_Label_Count"));

			Do("click " + row + "/__UI_Button_Reward");
			Assert.Equal("[1]", Args(s, "GetMissionReward"));
			Assert.Equal(10, DataManager.Instance.items.Single().sid);
			Assert.True(Host.Find(row + "/__UI_GameObject_Completed").activeSelf);
			Assert.False(Host.Find(row + "/__UI_Button_Reward").activeSelf);
			Assert.Equal("Item.Name.10", Label("Mission/ItemAcquire/name"));
		}

		static string[] Rows<T>(string list, System.Func<T, UILabel> label) where T : Component =>
			Host.Find(list).GetComponentsInChildren<T>().Skip(1).Select(i => label(i).text).ToArray();

		// Each tab (daily, weekly, monthly) lists its own missions: claimable first, then those in progress, then the taken
		// ones; a claimable one's reward is asked for.
		[Fact]
		public void MissionTabsSortByState()
		{
			using var s = new Session(r => r["GetMissionList"] = JObject.Parse("{'mission_info':{'1':-3,'2':2,'3':-1,'4':3,'5':-1}}"));
			Do("click Lobby/OnMissionButton", "wait 2");
			Assert.Equal(new[] { "Mission.Name.2", "Mission.Name.1" }, Rows<OutGame.Mission.MissionListItem>("Mission/__UI_ScrollView", i => i.__UI_Label_MissionTitle));
			Assert.Equal("2/5", Label("Mission/__UI_ScrollView/__UI_ItemRenderer(Clone)/__UI_Label_Progress"));
			Do("click Mission/__UI_TabButtonArray1");
			Assert.Equal(new[] { "Mission.Name.3" }, Rows<OutGame.Mission.MissionListItem>("Mission/__UI_ScrollView", i => i.__UI_Label_MissionTitle));
			Do("click Mission/__UI_TabButtonArray2");
			Assert.Equal(new[] { "Mission.Name.5", "Mission.Name.4" }, Rows<OutGame.Mission.MissionListItem>("Mission/__UI_ScrollView", i => i.__UI_Label_MissionTitle));
			Assert.Equal("3/10", Label("Mission/__UI_ScrollView/__UI_ItemRenderer(Clone)#2/__UI_Label_Progress"));
			Do("click Mission/__UI_ScrollView/__UI_ItemRenderer(Clone)/__UI_Button_Reward");
			Assert.Equal("[5]", Args(s, "GetMissionReward"));
		}

		// A player with a friend (20), a received request (30), a sent one (40) and a recommended player (50), their
		// summaries, and these replies; the friend screens' static caches and messenger lists start afresh, as in a new run.
		static Session Friends(System.Action<JObject> set)
		{
			var s = new Session(r =>
			{
				r["GetFriendInfo"] = JObject.Parse("{'recv_friend_req_list':[{'from_uid':30,'from_n_name':'Dara'}],'sent_friend_req_list':[{'t_uid':40,'t_n_name':'Eun'}],'friend_list':[{'f_uid':20,'fp_time':'2025-01-01'}],'recommend_friend_list':[{'owner_uid':50,'name':'Cato'}]}");
				r["GetSimpleAccountInfo"] = JObject.Parse("{'simple_account_list':[{'owner_uid':20,'name':'Brann','info':'12'},{'owner_uid':30,'name':'Dara'},{'owner_uid':40,'name':'Eun'},{'owner_uid':50,'name':'Cato'}]}");
				set(r);
			});
			var kakao = OutGame.Friend.FriendGlobals.kakaoFriendManager;
			EventManager.Remove(kakao.registeredFriendManager);
			EventManager.Remove(kakao.unregisteredFriendManager);
			foreach (var f in typeof(OutGame.Friend.FriendGlobals).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
				f.SetValue(null, System.Activator.CreateInstance(f.FieldType, true));
			return s;
		}

		const string FriendRow = "Friend/GameFriend/__UI_ScrollView/__UI_ItemRenderer(Clone)";

		// Friends: the list with each friend's summary; a gift of friend points, then a removal after confirming.
		[Fact]
		public void FriendsListGiftAndDelete()
		{
			using var s = Friends(r =>
			{
				r["SendFriendPoint"] = JObject.Parse("{'send_count':1}");
				r["DeleteFriend"] = JObject.Parse("{'delete_friend_uid':20}");
			});
			Do("click Lobby/OnFriendButton", "wait 2");
			Assert.Equal("Brann", Label(FriendRow + "/__UI_Label_Name"));
			Assert.Equal("Lv.12", Label(FriendRow + "/__UI_Label_Level"));

			Do("click " + FriendRow + "/__UI_Button_FriendPoint");
			Assert.Equal("[20]", Args(s, "SendFriendPoint"));
			Do("click Friend/MessageBox(Clone)/button_ok");
			Assert.Equal(2, s.Sent("GetFriendInfo").Length - 1);

			Do("click " + FriendRow + "/__UI_Button_Delete", "click Friend/MessageBox(Clone)/button_yes");
			Assert.Equal("[20]", Args(s, "DeleteFriend"));
			Assert.False(Host.Find(FriendRow).activeSelf);
		}

		// A friendly battle fetches the friend's account and opens the arena lobby against it.
		[Fact]
		public void FriendBattleOpensTheArenaLobby()
		{
			using var s = Friends(r =>
			{
				r["VisitAccount"] = JObject.Parse("{'visit_info':{'account_info':{'uid':20,'n_name':'Brann'}}}");
			});
			Do("click Lobby/OnFriendButton", "wait 2", "click " + FriendRow + "/__UI_Button_Battle", "wait 3");
			Assert.Equal("[20]", Args(s, "VisitAccount"));
			Assert.Equal("ArenaReady", Application.loadedLevelName);
		}

		// Friend search: the tab lists recommended players not yet asked; a typed name is looked up, and the one found is
		// asked to be a friend after confirming.
		[Fact]
		public void FriendSearchAndAsk()
		{
			using var s = Friends(r =>
			{
				r["FindFriend"] = JObject.Parse("{'simple_account':{'owner_uid':60,'name':'Fenn'}}");
				r["AskToBeFriend"] = new JObject();
			});
			string row = "Friend/GameFriendSearch/__UI_ScrollView/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnFriendButton", "wait 2", "click Friend/Grid_TabButton/GameFriendSearch");
			Assert.Equal("Cato", Label(row + "/__UI_Label_Name"));

			Do("type Friend/GameFriendSearch/__UI_input_search Fenn ", "click Friend/GameFriendSearch/OnSearch");
			Assert.Equal("[\"RmVubg==\"]", Args(s, "FindFriend"));
			Assert.Equal("Fenn", Label(row + "/__UI_Label_Name"));
			Do("click " + row + "/OnAdd", "click Friend/MessageBox(Clone)/button_yes");
			Assert.Equal("[60]", Args(s, "AskToBeFriend"));
		}

		// Requests: a received one is accepted (the lists reload) or rejected (its row goes); a sent one is withdrawn.
		[Fact]
		public void FriendRequestsAnsweredAndWithdrawn()
		{
			using var s = Friends(r =>
			{
				r["AnswerToBeFriend"] = new JArray(JObject.Parse("{'answer':1}"), JObject.Parse("{'answer':0}"));
				r["DeleteAskToBeFriend"] = new JObject();
			});
			string received = "Friend/InviteReceive/__UI_ScrollView/__UI_ItemRenderer(Clone)", sent = "Friend/InviteSend/__UI_ScrollView/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnFriendButton", "wait 2", "click Friend/Grid_TabButton/InviteReceive");
			Assert.Equal("Dara", Label(received + "/__UI_Label_Name"));
			Do("click " + received + "/OnAccept", "click Friend/MessageBox(Clone)/button_yes");
			Assert.Equal("[30,1]", Args(s, "AnswerToBeFriend"));
			Assert.Equal(3, s.Sent("GetFriendInfo").Length);
			Do("click " + received + "/OnReject", "click Friend/MessageBox(Clone)/button_yes");
			Assert.Equal("[30,0]", Args(s, "AnswerToBeFriend"));
			Assert.False(Host.Find(received).activeSelf);

			Do("click Friend/Grid_TabButton/InviteSend", "click " + sent + "/OnCancel", "click Friend/MessageBox(Clone)/button_yes");
			Assert.Equal("[40]", Args(s, "DeleteAskToBeFriend"));
			Assert.False(Host.Find(sent).activeSelf);
		}

		// The messenger tabs, which the dev publisher hides (it logs in no messenger user), run through their own tab
		// buttons over the publisher's local friend lists.
		static void KakaoTab(string tab) => EventDelegate.Execute(Host.Find("Friend/Grid_TabButton/" + tab).GetComponent<UIButton>().onClick);

		static string Base64(string text) => "[\"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)) + "\"]";

		// Messenger friends: the first page with each friend's game account, points sent to one, all points received.
		[Fact]
		public void KakaoFriendsPoints()
		{
			var info = JObject.Parse("{'totfpoint':2}");
			for (int i = 0; i < 10; i++)
				info[(10000 + i).ToString()] = JObject.Parse("{'nickname':'P" + i + "','lv':3,'sgid':1}");
			using var s = Friends(r =>
			{
				r["Kakaofriendinfo"] = info;
				r["KakaofriendPointSend"] = JObject.Parse("{'10000':{'nickname':'P0','sgid':1,'fdpointdate':'2026-01-01T00:00:00'}}");
				r["KakaofriendPointReceive"] = JObject.Parse("{'receivecnt':2}");
			});
			string content = "Friend/KakaoFriend", row = content + "/ScrollView/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnFriendButton", "wait 2");
			Assert.False(Host.Find("Friend/Grid_TabButton/KakaoFriend").activeSelf);
			KakaoTab("KakaoFriend");
			Do("wait 1");
			Assert.Equal(Base64("{\"friendlist\":[" + string.Join(",", Enumerable.Range(10000, 10)) + "]}"), Args(s, "Kakaofriendinfo"));
			Assert.Equal(new[] { "name_0", "P0" }, new[] { Label(row + "/Label_KakaoName"), Label(row + "/Label_GameName") });

			Do("click " + row + "/Button_FriendPoint");
			Assert.Equal(Base64("{\"friendlist\":[10000]}"), Args(s, "KakaofriendPointSend"));
			Assert.False(Host.Find(row + "/Button_FriendPoint").activeSelf);
			Do("click Friend/MessageBox(Clone)/button_ok", "click " + content + "/Button_ReceivePointAll");
			Assert.Single(s.Sent("KakaofriendPointReceive"));
			Assert.False(Host.Find(content + "/Button_ReceivePointAll").GetComponent<UIButton>().isEnabled);
		}

		// Invitations: the invitable friends page; an invite sent through the publisher counts, and its reward is taken.
		[Fact]
		public void KakaoFriendInvites()
		{
			using var s = Friends(r =>
			{
				r["KakaofriendInvitationInfo"] = JObject.Parse("{'finvitationcnt':0,'finvitationreward':'{}'}");
				r["KakaofriendInvitation"] = JObject.Parse("{'finvitationcnt':1,'finvitationreward':'{}'}");
				r["KakaofriendInvitationReward"] = JObject.Parse("{'reward_drop_item':[{'item_uid':50,'item_sid':10,'item_amt':1}]}");
			});
			Do("click Lobby/OnFriendButton", "wait 2");
			KakaoTab("KakaoFriendInvite");
			Do("wait 1");
			var invite = Host.Find("Friend/KakaoFriendInvite").GetComponent<OutGame.Friend.ContentKakaoFriendInvite>();
			var friend = invite.uiElementsFriend.ScrollView.GetComponentsInChildren<OutGame.Friend.ContentKakaoFriendInviteFriendListItem>()[1];
			var reward = invite.uiElementsReward.ScrollView.GetComponentsInChildren<OutGame.Friend.ContentKakaoFriendInviteRewardListItem>()[1];
			Assert.Equal("name_0", friend.uiElements.Label_Name.text);
			Assert.False(reward.uiElements.Button_ReceiveReward.isEnabled);

			Tap(friend.uiElements.Button_Invite);
			Do("click Friend/MessageBox(Clone)/button_yes");
			Assert.Single(s.Sent("KakaofriendInvitation"));
			Assert.Equal("1", invite.uiElementsFriend.Label_InviteCount2.text);
			Assert.False(friend.uiElements.Button_Invite.isEnabled);

			Tap(reward.uiElements.Button_ReceiveReward);
			Assert.Equal("[1]", Args(s, "KakaofriendInvitationReward"));
			Assert.True(reward.uiElements.GameObject_RewardReceived.activeSelf);
			Assert.Equal(10, DataManager.Instance.items.Single().sid);
		}
	
		// A player with no guild, one recommended guild (5) and this reply set.
		static Session Guilds(System.Action<JObject> set)
		{
			return new Session(r =>
			{
				r["AccountGuildInfo"] = JObject.Parse("{'accguildinfo':{'guilduid':0},'joinreqlist':[]}");
				r["GuildLogInfo"] = JObject.Parse("{'guildlog':[]}");
				r["GuildRecommend"] = JObject.Parse("{'guildrecommend':[{'key':5,'name':'Alpha','level':1,'masternickname':'Kim','joinpermit':1}]}");
				set(r);
			});
		}

		// Guild search: the recommended guilds; one's details are fetched by name, a join request from them waits, and is
		// withdrawn from the waiting list.
		[Fact]
		public void GuildSearchJoinAndCancel()
		{
			using var s = Guilds(r =>
			{
				r["GuildJoin"] = JObject.Parse("{'msg_type':'ResultGuildJoinWaiting','accountjoinreqlist':[{'guilduid':5,'guildname':'Alpha'}]}");
				r["GuildJoinWaitingCancel"] = new JObject();
				r["GuildInfo"] = JObject.Parse("{'guildinfo':{'key':5,'name':'Alpha','level':1,'introduce':'Hi'},'memberlist':[{'auid':9,'level':1}],'sa':[{'owner_uid':9,'name':'Kim'}]}");
			});
			string search = "Guild/GameObject_Search", row = search + "/SBBUIScrollView_Guild/__UI_ItemRenderer(Clone)", join = search + "/SBBUIScrollView_Join/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnGuildButton", "wait 2");
			Assert.Equal("Alpha", Label(row + "/UILabel_GuildName"));
			Do("click " + row + "/UIButton_Info");
			Assert.Equal("[\"QWxwaGE=\",\"1\"]", Args(s, "GuildInfo"));
			Assert.Equal("Hi", Label("Guild/GuildInfo/UILabel_GuildIntroduction"));
			Do("click Guild/GuildInfo/UIButton_Join");
			Assert.False(Host.Find("Guild/GuildInfo").activeSelf);
			Assert.Equal("[5]", Args(s, "GuildJoin"));
			Assert.Equal("1/5", Label(search + "/UILabel_JoinCount"));
			Assert.Equal("Alpha", Label(join + "/UILabel_GuildName"));
			Assert.False(Host.Find(row + "/UIButton_Join").GetComponent<UIButton>().isEnabled);
			Do("click " + join + "/UIButton_Cancel");
			Assert.Equal("[5]", Args(s, "GuildJoinWaitingCancel"));
			Assert.Equal("0/5", Label(search + "/UILabel_JoinCount"));
		}

		// A join that the server refuses because the player is already in a guild closes the guild pop-ups and reloads the
		// account's guild.
		[Fact]
		public void GuildJoinRefusedReloads()
		{
			using var s = Guilds(r =>
			{
				r["GuildJoin"] = JObject.Parse("{'err_type':8110}");
				r["GuildInfo"] = JObject.Parse("{'guildinfo':{'key':5,'name':'Alpha','level':1},'memberlist':[],'sa':[]}");
			});
			string row = "Guild/GameObject_Search/SBBUIScrollView_Guild/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnGuildButton", "wait 2", "click " + row + "/UIButton_Info", "click Guild/GuildInfo/UIButton_Join");
			Assert.False(Host.Find("Guild/GuildInfo").activeSelf);
			Assert.Equal(2, s.Sent("AccountGuildInfo").Length);
			Assert.Empty(DataManager.Instance.guild.myJoinReqList);
		}

		// Guild creation: a name outside the length limits is refused before any request; a free name is checked, the
		// guild made after confirming, fetched by name, and the scene turns to its guild tabs.
		[Fact]
		public void GuildCreate()
		{
			using var s = Guilds(r =>
			{
				r["GuildNameIsExists"] = new JObject();
				r["GuildCreate"] = new JObject();
				r["GuildInfo"] = JObject.Parse("{'guildinfo':{'key':6,'name':'Bravo','level':1},'memberlist':[{'auid':1,'level':1}],'sa':[]}");
			});
			string create = "Guild/GameObject_Create";
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/TabButton_Create", "type " + create + "/UIInput_GuildName B", "click " + create + "/UIButton_Create");
			Assert.Equal("UI.Guild.Create.Error.GuildName", Label("Guild/MessageBox(Clone)/label_text"));
			Do("click Guild/MessageBox(Clone)/button_ok", "type " + create + "/UIInput_GuildName ravo", "click " + create + "/UIButton_DuplicationCheck");
			Assert.Equal("[\"QnJhdm8=\"]", Args(s, "GuildNameIsExists"));
			Do("click Guild/MessageBox(Clone)/button_ok", "type " + create + "/UIInput_GuildIntroduction Hi", "click " + create + "/UIButton_Create", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[\"QnJhdm8=\",\"SGk=\"]", Args(s, "GuildCreate"));
			Assert.Equal("[\"QnJhdm8=\",\"1\"]", Args(s, "GuildInfo"));
			Assert.True(Host.Find("Guild/TabButtonGroup_GuildYes").activeSelf);
			Assert.True(Host.Find("Guild/GameObject_Guild").activeSelf);
			Assert.True(Host.Find("Guild/TabButton_Config").activeSelf);
		}

		// A player (1) who is a member of guild 5 with its master (9), and this reply set.
		static Session Member(int level, System.Action<JObject> set)
		{
			return Guilds(r =>
			{
				r["AccountGuildInfo"] = JObject.Parse("{'accguildinfo':{'guilduid':5}}");
				r["GuildInfo"] = JObject.Parse("{'guildinfo':{'key':5,'name':'Alpha','level':1,'exp':175,'notice':'Welcome','introduce':'Hi'},'memberlist':[{'auid':1,'level':" + level + ",'contribute':30},{'auid':9,'level':4,'contribute':40}],'sa':[{'owner_uid':1,'name':'Aria'},{'owner_uid':9,'name':'Kim'}]}");
				set(r);
			});
		}

		// The guild's main view: its name, level progress, my row and the other members, the notice and introduction tabs,
		// my guild buffs; a member leaves after confirming and is back at the search.
		[Fact]
		public void GuildMainViewAndLeave()
		{
			using var s = Member(4, r =>
			{
				r["GetMyAccountInfo"]["account_info"]["buff"] = "{'buffInfoList':[{'buffKey':1,'expireDate':'2099-01-01T00:00:00'}]}";
				r["GuildQuit"] = new JObject();
			});
			string main = "Guild/GameObject_Guild";
			Do("click Lobby/OnGuildButton", "wait 2");
			Assert.Equal(new[] { "Alpha", "2/20", "Aria", "Welcome" }, new[] { "UILabel_GuildInfo", "UILabel_MemberCount", "UILabel_Name", "UILabel_Comment" }.Select(l => Label(main + "/" + l)));
			Assert.Equal("[url=account:9]Kim[/url]", Label(main + "/SBBUIScrollView_Member/__UI_ItemRenderer(Clone)/UILabel_Name"));
			Assert.Equal(0.25f, Host.Find(main + "/UISprite_GuildAccumulatedContributiveness").GetComponent<UISprite>().fillAmount);
			Assert.False(Host.Find(main + "/UIButton_Edit").activeSelf);
			Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => Host.Find(main + "/MyBuff/buffSlotList" + i).activeSelf));
			Do("click " + main + "/UIButton_TabIntroduction");
			Assert.Equal("Hi", Label(main + "/UILabel_Comment"));

			Do("click " + main + "/UIButton_GuildLeave", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[5]", Args(s, "GuildQuit"));
			Assert.False(DataManager.Instance.guild.hasGuild());
			Assert.True(Host.Find("Guild/GameObject_Search").activeSelf);
		}

		// Guild admin, as its master: a join request accepted (the guild reloads); from the member menu a member is made
		// elder, who can't be kicked, made member again and kicked after confirming, today's first kick.
		[Fact]
		public void GuildAdminMembers()
		{
			using var s = Member(1, r =>
			{
				r["GuildInfo"]["joinreq"] = JArray.Parse("[{'request_uid':30,'request_n_name':'Dara'}]");
				r["GuildJoinPermit"] = new JObject();
				r["GuildDelegation"] = JObject.Parse("{'delegation_auid':9,'delegation_power':3}");
				r["GuildForceQuit"] = new JObject();
				r["GuildInfo"]["guildinfo"]["forcequitcount"] = 3;
				r["GuildInfo"]["guildinfo"]["lastforcequitdate"] = "2020-01-01T00:00:00Z";
			});
			string config = "Guild/GameObject_Config", kim = config + "/SBBUIScrollView_GuildMember/__UI_ItemRenderer(Clone)";
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/TabButton_Config");
			Assert.Equal(new[] { "2/20", "1/20" }, new[] { "UILabel_GuildMemberCount", "UILabel_GuildJoinCount" }.Select(l => Label(config + "/" + l)));
			Do("click " + config + "/SBBUIScrollView_GuildJoin/__UI_ItemRenderer(Clone)/UIButton_Accept");
			Assert.Equal("[30,1]", Args(s, "GuildJoinPermit"));
			Assert.Equal(2, s.Sent("GuildInfo").Length);

			Do("click " + kim + "/UIButton_Command", "click Guild/MemberMenu/UIButton_Elder", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[9,3]", Args(s, "GuildDelegation"));
			Assert.Equal(3, DataManager.Instance.guild.findMember(9).level);
			Do("click " + kim + "/UIButton_Command");
			Assert.False(Host.Find("Guild/MemberMenu/UIButton_Kick").activeSelf);
			s.Reply("GuildDelegation", JObject.Parse("{'delegation_auid':9,'delegation_power':4}"));
			Do("click Guild/MemberMenu/UIButton_Elder", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[9,4]", Args(s, "GuildDelegation"));
			Do("click " + kim + "/UIButton_Command", "click Guild/MemberMenu/UIButton_Kick", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[9]", Args(s, "GuildForceQuit"));
			Assert.Equal("1/20", Label(config + "/UILabel_GuildMemberCount"));
			// The kicks of an earlier day don't count: this is today's first.
			Assert.Equal(1, DataManager.Instance.guild.getCurrentForceQuitCount());
		}

		// The member menu opens at the row whose command was tapped.
		[Fact]
		public void GuildMemberMenuOpensAtTheTappedRow()
		{
			using var s = Member(1, r =>
			{
				r["GuildInfo"]["memberlist"].Value<JArray>().Add(JObject.Parse("{'auid':10,'level':4,'contribute':20}"));
				r["GuildInfo"]["sa"].Value<JArray>().Add(JObject.Parse("{'owner_uid':10,'name':'Lee'}"));
			});
			// Rows: Kim, my own, Lee.
			string lee = "Guild/GameObject_Config/SBBUIScrollView_GuildMember/__UI_ItemRenderer(Clone)#3/UIButton_Command";
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/TabButton_Config", "click " + lee);
			Assert.Equal(Host.Find(lee).transform.position, Host.Find("Guild/MemberMenu").transform.position);
		}

		// Guild settings, as its master: the notice edited in its pop-up, then free joining switched off; each sends the
		// guild's other properties as they stand.
		[Fact]
		public void GuildAdminSettings()
		{
			using var s = Member(1, r => r["GuildPropertyChange"] = JObject.Parse("{'guildinfo':{'notice':'Hello','joinpermit':0}}"));
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/GameObject_Guild/UIButton_Edit");
			Assert.Equal("Welcome", Host.Find("Guild/TextEdit/UIInput_Text").GetComponent<UIInput>().value);
			Host.Find("Guild/TextEdit/UIInput_Text").GetComponent<UIInput>().value = "Hello";
			Do("click Guild/TextEdit/UIButton_OK");
			Assert.Equal("[\"QWxwaGE=\",\"SGk=\",0,0,\"SGVsbG8=\"]", Args(s, "GuildPropertyChange"));
			Assert.Equal("Hello", Label("Guild/GameObject_Guild/UILabel_Comment"));
			Assert.False(Host.Find("Guild/TextEdit").activeSelf);
			Do("click Guild/TabButton_Config", "click Guild/GameObject_Config/UIButton_OpenGuild");
			Assert.Equal("[\"QWxwaGE=\",\"SGk=\",0,1,\"SGVsbG8=\"]", Args(s, "GuildPropertyChange"));
		}

		// The guild's activity log, fetched each time its tab opens: a join names its member, a contribution its amounts.
		[Fact]
		public void GuildLog()
		{
			using var s = Member(4, r => r["GuildLogInfo"] = JObject.Parse("{'guildlog':[{'type':1,'text':'Kim','regdate':'2026-01-01T00:00:00'},{'type':2,'text':'Kim/300','regdate':'2026-01-01T00:00:00'}]}"));
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/TabButton_Log");
			Assert.Equal(2, s.Sent("GuildLogInfo").Length);
			Assert.Equal(new[] { "UI.Guild.Log.Type1", "UI.Guild.Log.Type2" }, Rows<OutGame.Guild.ContentLogListItem>("Guild/GameObject_Log/SBBUIScrollView_Log", i => i.uiElements.UILabel_Text));
		}

		// Contributing items: the equipment not worn is listed, a row's tap adds it on the first open, one grade picked in bulk, and once confirmed the items go
		// to the guild, leave the account and the member's contribution is the guild's new count; the guild store opens.
		[Fact]
		public void GuildContributeAndStore()
		{
			using var s = Member(4, r =>
			{
				r["GetItemList"] = JObject.Parse("{'item_list':[{'uid':50,'sid':10,'amount':1,'lv':1},{'uid':51,'sid':11,'amount':1,'lv':1},{'uid':52,'sid':10,'amount':1,'lv':1,'eq_sid':3},{'uid':53,'sid':1,'amount':5}]}");
				r["GuildContribute"] = JObject.Parse("{'dc_guild':{'key':5,'name':'Alpha','level':1,'exp':200},'dc_guild_member':{'auid':1,'level':4,'contribute':31}}");
				r["GetShopInfo"] = JObject.Parse("{'purchase_cnt':{}}");
			});
			string sell = "Guild/ItemSell";
			Do("click Lobby/OnGuildButton", "wait 2", "click Guild/GameObject_Guild/UIButton_ItemSell");
			Assert.Equal(2, Host.Find(sell + "/SBBUIScrollView_ItemsMine").GetComponentsInChildren<OutGame.Guild.PopUpItemSellMyListItem>().Length - 1);
			Do("click " + sell + "/SBBUIScrollView_ItemsMine/__UI_ItemRenderer(Clone)#2");
			Assert.Equal("1/50", Label(sell + "/UILabel_ItemCountToSell"));
			Do("click " + sell + "/UIButton_RemoveAllItems");
			Do("click " + sell + "/UIButton_AddManyItems", "click Guild/ManyItemsSelector/Array_Buttons1", "click Guild/ManyItemsSelector/UIButton_OK");
			Assert.Equal("1/50", Label(sell + "/UILabel_ItemCountToSell"));
			Do("click " + sell + "/UIButton_OK", "click Guild/MessageBox(Clone)/button_yes");
			Assert.Equal("[50]", JArray.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)s.Sent("GuildContribute").Last()["args"][0]))).ToString(Formatting.None));
			Assert.Equal(new long[] { 51, 52, 53 }, DataManager.Instance.items.Select(i => i.uid).OrderBy(u => u));
			Assert.Equal(31, DataManager.Instance.guild.findMember(1).contribute);
			Assert.Equal("0/50", Label(sell + "/UILabel_ItemCountToSell"));
			Do("click " + sell + "/UIButton_Close", "click Guild/GameObject_Guild/UIButton_Shop");
			Assert.Equal("Glossary.Common.Shop.Guild", Label("Guild/storePopupPrefab(Clone)/title"));
		}
}
}
