/*
 * Drives the player program against a stub game server through the start of the game: the entry
 * scene leads to Login, a new account is created, and the lobby shows an error. It also checks the
 * server select's notices, account list and server list. The first test writes its own replies
 * file from the stub's replies.json, starts the server and the player with a temporary user
 * folder, and removes both at the end. The other tests build the replies through Session's
 * callback. Commands are text lines such as "click path" or "type path text", and asserts read
 * labels and active flags of scene objects.
 */
using System.IO;
using System.Linq;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class StartTests
	{
		// The player's start with the README's reply file for a new account, as a user types it; the server refuses
		// the first nickname and answers the lobby's day check with an error code.
		[Fact]
		public void NewAccountGoesFromPatchThroughLoginToTheLobby()
		{
			JObject replies = JObject.Parse(File.ReadAllText(Path.Combine(Host.DataFolder, "..", "..", "stubs", "GameServer", "replies.json")));
			// The reply becomes a list: first the NicknameTooShort error, then the file's own
			// reply, so the first account creation is refused and the second succeeds.
			replies["CreateMyAccountInfo"] = new JArray(new JObject { ["err_type"] = (int)ErrorType.NicknameTooShort }, replies["CreateMyAccountInfo"]);
			replies["CheckGlobalBaseDatePast"] = new JObject { ["err_type"] = (int)ErrorType.ServerIsRunning };
			// The temporary replies file and user folder are deleted at the end of the test.
			string file = Path.GetTempFileName(), user = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(file, replies.ToString());
			using var server = new GameServer.Server(file) { Log = TextWriter.Null };
			// Reset runs again at the end, so shared stage state is the same before and after this
			// test.
			StageTests.Reset();
			Player.Program.Start(server.Address, user);
			Host.LoadScene(SceneBase.ENTRY_SCENE);
			Host.RunFor(1f);
			Assert.Equal("Login", Application.loadedLevelName);

			Player.Program.Command("click Login/uiDev/OnDevStartClick");
			// The first dev start comes before any account id or password is typed, so a
			// wrong-info message box is expected.
			Assert.Equal(Localization.Get("UI.Login.WrongInfo"), Host.Find("Login/MessageBox(Clone)/label_text").GetComponent<UILabel>().text);
			// The nickname "A" is refused by the first creation reply, so the nickname pop-up is
			// expected to stay open.
			foreach (string command in new[] { "click Login/MessageBox(Clone)/button_ok", "type Login/accountID tester", "type Login/password secret", "click Login/uiDev/OnDevStartClick",
				"click Login/normalLoginButton", "click Login/uiSelectServer/OnStartButtonClick", "type Login/popupNickname/nickNameInput A", "click Login/popupNickname/CloseDialog" })
				Player.Program.Command(command);
			Assert.False(Host.Find("Login/MessageBox(Clone)").activeSelf);
			Assert.True(Host.Find("Login/popupNickname").activeSelf);

			// Typing "ria" after the refused "A" gives the nickname "Aria" that the lobby shows.
			Player.Program.Command("type Login/popupNickname/nickNameInput ria");
			Player.Program.Command("click Login/popupNickname/CloseDialog");
			Player.Program.Command("wait 2");
			Assert.Equal("Lobby", Application.loadedLevelName);
			Assert.Contains("nickname [label \"Aria\"]", Player.Program.Show());
			Assert.Equal(Localization.Get("Error.ServerIsRunning"), Host.Find("Lobby/MessageBox(Clone)/label_text").GetComponent<UILabel>().text);
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_ok");
			Assert.False(Host.Find("Lobby/MessageBox(Clone)").activeSelf);
			StageTests.Reset();
			Directory.Delete(user, true);
			File.Delete(file);
		}

		// The server select: the notices are listed; the account list picks an account on the server, the server
		// list's tab lists the servers and one picked comes with its account there, which the start logs in to.
		[Fact]
		public void LoginListsNoticesAndPicksAccountAndServer()
		{
			using var s = new Session(r =>
			{
				// Adds a second server group, "2" named Second, beside the file's group 1.
				r["GetServerGroupList"]["server_group_info"]["2"] = JObject.Parse("{ sg_num: '2', sg_name: 'Second', sg_ip: '{server}', status: 1, congestion: 1, allow_new_account: 1 }");
				// sg_account_info is a JSON string keyed by server number: server 1 holds Aria
				// (auid 1) and Cid (auid 3), server 2 holds Brann (auid 7).
				r["GetServerGroupAccountInfo"] = JObject.Parse("{ sg_account_info: '{\"1\":[{\"auid\":1,\"nickname\":\"Aria\",\"level\":5},{\"auid\":3,\"nickname\":\"Cid\",\"level\":2}],\"2\":[{\"auid\":7,\"nickname\":\"Brann\",\"level\":3}]}', maxcount: 2, couponinput: false }");
				r["NoticeBoardList"] = JObject.Parse("{ noticeboard: [ { key: 1, countryCode: 'en', title: 'Hello', contents: 'Welcome' }, { key: 2, countryCode: 'en', title: 'Update', contents: 'New' } ] }");
			}, false);
			string account = "Login/uiSelectServer/window/MultiAccount/account";
			Assert.Equal("New", Session.Label("Login/notice/table/noticePrefab(Clone)#2/contents"));
			Assert.Equal("Aria", Session.Label(account));
			Player.Program.Command("click Login/ShowAccountList");
			// The list entry is named by auid, so 3 picks Cid.
			Player.Program.Command("click Login/accountScrollview/3");
			Assert.Equal("Cid", Session.Label(account));
			foreach (string command in new[] { "click Login/OnChangeServerClick", "click Login/serverList/categoryScrollView/category/0", "click Login/serverList/serverScrollview/2" })
				Player.Program.Command(command);
			Assert.Equal("Second", Session.Label("Login/uiSelectServer/window/MultiAccount/server"));
			Assert.Equal("Brann", Session.Label(account));
			Player.Program.Command("click Login/OnStartButtonClick");
			// LoginEx's third argument is base64-encoded JSON; its auid of 7 is Brann's account on
			// server Second.
			Assert.Equal(7, (int)JObject.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String((string)s.Sent("LoginEx").Last()["args"][2])))["auid"]);
		}

		// With no recommended server and the only one full at congestion 2, the server select still offers it.
		[Fact]
		public void LoginOffersAFullServerWhenAllAreFull()
		{
			using var s = new Session(r =>
			{
				// The only group is full (congestion 2), takes no new accounts, and none is
				// recommended (0).
				r["GetServerGroupList"] = JObject.Parse("{ server_group_info: { '1': { sg_num: '1', sg_name: 'Local', sg_ip: '{server}', status: 1, congestion: 2, allow_new_account: 0 } }, recommended_server_group_num: 0 }");
			}, false);
			Assert.Equal("Local", Session.Label("Login/uiSelectServer/window/SingleAccount/server"));
		}
	}
}
