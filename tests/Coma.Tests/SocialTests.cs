using System.Linq;
using CommonDataClass;
using Coma.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	// Guild, friends, mail and missions, reached from the Lobby as a user does.
	public class SocialTests
	{
		static string Label(string path) => Host.Find(path).GetComponent<UILabel>().text;

		static string Args(Session s, string request) => s.Sent(request).Last()["args"].ToString(Formatting.None);

		static void Do(params string[] commands)
		{
			foreach (string command in commands)
				Player.Program.Command(command);
		}

		// Mail: the list comes a page at a time; a mail without attachment is read on opening; one with an attachment
		// is taken, its items are shown, and once the pop-up is closed they reach the account.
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

		// Each tab lists its own missions: claimable first, then those in progress, then the taken ones.
		[Fact]
		public void MissionTabsSortByState()
		{
			using var s = new Session(r => r["GetMissionList"] = JObject.Parse("{'mission_info':{'1':-3,'2':2,'3':-1}}"));
			Do("click Lobby/OnMissionButton", "wait 2");
			Assert.Equal(new[] { "Mission.Name.2", "Mission.Name.1" }, Rows<OutGame.Mission.MissionListItem>("Mission/__UI_ScrollView", i => i.__UI_Label_MissionTitle));
			Assert.Equal("2/5", Label("Mission/__UI_ScrollView/__UI_ItemRenderer(Clone)/__UI_Label_Progress"));
			Do("click Mission/__UI_TabButtonArray1");
			Assert.Equal(new[] { "Mission.Name.3" }, Rows<OutGame.Mission.MissionListItem>("Mission/__UI_ScrollView", i => i.__UI_Label_MissionTitle));
		}
	}
}
