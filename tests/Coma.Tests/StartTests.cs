using System.IO;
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
			replies["CreateMyAccountInfo"] = new JArray(new JObject { ["err_type"] = (int)ErrorType.NicknameTooShort }, replies["CreateMyAccountInfo"]);
			replies["CheckGlobalBaseDatePast"] = new JObject { ["err_type"] = (int)ErrorType.ServerIsRunning };
			string file = Path.GetTempFileName(), user = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(file, replies.ToString());
			using var server = new GameServer.Server(file) { Log = TextWriter.Null };
			StageTests.Reset();
			Player.Program.Start(server.Address, user);
			Host.LoadScene(SceneBase.ENTRY_SCENE);
			Host.RunFor(1f);
			Assert.Equal("Login", Application.loadedLevelName);

			Player.Program.Command("click Login/uiDev/OnDevStartClick");
			Assert.Equal(Localization.Get("UI.Login.WrongInfo"), Host.Find("Login/MessageBox(Clone)/label_text").GetComponent<UILabel>().text);
			foreach (string command in new[] { "click Login/MessageBox(Clone)/button_ok", "type Login/accountID tester", "type Login/password secret", "click Login/uiDev/OnDevStartClick",
				"click Login/normalLoginButton", "click Login/uiSelectServer/OnStartButtonClick", "type Login/popupNickname/nickNameInput A", "click Login/popupNickname/CloseDialog" })
				Player.Program.Command(command);
			Assert.False(Host.Find("Login/MessageBox(Clone)").activeSelf);
			Assert.True(Host.Find("Login/popupNickname").activeSelf);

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
	}
}
