using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.Tests
{
	// A player at the Lobby, as the program's start brings them there: the README's reply file (with an account that
	// already has its nickname) served by the game-server stand-in, then the dev login typed in. Job tests go on from
	// the Lobby with Player.Program.Command, as a user would.
	internal sealed class Session : IDisposable
	{
		public readonly GameServer.Server server;
		readonly string file, user;
		readonly JObject replies;

		// The text that the label at this path shows.
		public static string Label(string path) => Host.Find(path).GetComponent<UILabel>().text;

		// With start false, the player stays at the server select, before its start button.
		public Session(Action<JObject> setReplies = null, bool start = true)
		{
			replies = JObject.Parse(File.ReadAllText(Path.Combine(Host.DataFolder, "..", "..", "stubs", "GameServer", "replies.json")));
			replies["GetMyAccountInfo"] = replies["CreateMyAccountInfo"];
			setReplies?.Invoke(replies);
			file = Path.GetTempFileName();
			user = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(file, replies.ToString());
			server = new GameServer.Server(file) { Log = TextWriter.Null };
			StageTests.Reset();
			Player.Program.Start(server.Address, user);
			Host.LoadScene(SceneBase.ENTRY_SCENE);
			Host.RunFor(1f);
			foreach (string command in new[] { "type Login/accountID tester", "type Login/password secret", "click Login/uiDev/OnDevStartClick",
				"click Login/normalLoginButton", "click Login/uiSelectServer/OnStartButtonClick", "wait 2" }.Take(start ? 6 : 4))
				Player.Program.Command(command);
		}

		// Sets the reply to one request from now on.
		public void Reply(string request, JToken reply)
		{
			replies[request] = reply;
			File.WriteAllText(file, replies.ToString());
		}

		// The requests the server got with that name, oldest first: each as {cmd, args, access_token}.
		public JObject[] Sent(string request)
		{
			lock (server.Received)
				return server.Received.Where(r => (string)r["cmd"] == request).ToArray();
		}

		public void Dispose()
		{
			StageTests.Reset();
			server.Dispose();
			Directory.Delete(user, true);
			File.Delete(file);
		}
	}
}
