// Stands in for the Unity player: the program's start. Starts the game-server stand-in, loads the first scene, runs frames and takes typed commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		// Prefabs whose component is not named after the path's last part.
		static readonly (string path, string cls)[] Prefabs = { ("UI/Common/MessageBox", "MessageBoxNew") };
		// Asset references that the scenes hold: "<class>.<field>", resource.
		static readonly (string field, string resource)[] Assets = { ("Splash.localization", "Localization") };

		public static int Main(string[] args)
		{
			string scene = "Patch", replies = Path.Combine(Host.DataFolder, "..", "..", "stubs", "GameServer", "replies.json"), server = null, user = "player";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--replies") replies = args[++i];
				else if (args[i] == "--server") server = args[++i];
				else if (args[i] == "--port") server = "127.0.0.1:" + args[++i];
				else if (args[i] == "--user") user = args[++i];
				else scene = args[i];
			}
			GameServer.Server stand = server == null ? new GameServer.Server(Path.GetFullPath(replies)) : null;
			Start(stand?.Address ?? server, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Coma", user));
			Console.WriteLine("[Player] server {0}, commands: click <path> | type <path> <text> | wait <seconds> | show | quit", stand?.Address ?? server);
			Host.LoadScene(scene);
			Host.RunFor(1f);
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null && Command(line.Trim()))
				;
			stand?.Dispose();
			return 0;
		}

		// What the player sets before the first scene: the dev server address, where PlayerPrefs are written, the prefab names.
		public static void Start(string serverAddress, string writeFolder)
		{
			Assembly.Load("Coma");
			Host.Settings["com.bratabex.cmm.DevDummySDK.GetServerAddress"] = serverAddress;
			Host.WriteFolder = Directory.CreateDirectory(writeFolder).FullName;
			foreach (var (path, cls) in Prefabs)
				Host.PrefabClasses[path] = cls;
			foreach (var (field, resource) in Assets)
				Host.InspectorAssets[field] = resource;
		}

		// Runs one typed command; false on quit.
		public static bool Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = words.Length > 1 ? Host.Find(words[1]) ?? (words[0] == "click" ? Button(words[1]) : null) : null;
			switch (words.FirstOrDefault())
			{
				case null:
					return true;
				case "quit":
					return false;
				case "show":
					Console.Write(Show());
					return true;
				case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
					Host.RunFor(seconds);
					return true;
				case "click" when target != null:
					if (!UICamera.Click(target))
						Console.WriteLine("[Player] takes no touch: " + words[1]);
					break;
				case "type" when target != null && target.GetComponent<UIInput>() != null:
					UIInput input = target.GetComponent<UIInput>();
					input.isSelected = true;
					input.Insert(words.Length > 2 ? words[2] : "");
					break;
				case "click":
				case "type":
					Console.WriteLine("[Player] no such object" + (words[0] == "type" ? " with an input" : "") + ": " + (words.Length > 1 ? words[1] : ""));
					return true;
				default:
					Console.WriteLine("[Player] commands: click <path> | type <path> <text> | wait <seconds> | show | quit");
					return true;
			}
			Host.RunFor(1f);
			return true;
		}

		// A button that the scene would hold, wired to a public method: "<object path>/<method>" adds it
		// there, named after the method, when no object has that path.
		static GameObject Button(string path)
		{
			int cut = path.LastIndexOf('/');
			GameObject owner = cut > 0 ? Host.Find(path.Substring(0, cut)) : null;
			string method = path.Substring(cut + 1);
			MonoBehaviour target = owner?.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetMethod(method, Type.EmptyTypes) != null);
			if (target == null)
				return null;
			GameObject button = new GameObject(method);
			button.transform.SetParent(owner.transform, false);
			EventDelegate.Set(button.AddComponent<UIButton>().onClick, new EventDelegate(target, method));
			return button;
		}

		// The active hierarchy, one object a line, with label texts, toggle and input values and sprite names.
		public static string Show()
		{
			var text = new StringBuilder();
			foreach (GameObject root in Host.Roots.Where(g => g.activeSelf))
				Show(root.transform, 0, text);
			return text.ToString();
		}

		static void Show(Transform t, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(t.name);
			foreach (Component c in t.GetComponents<Component>())
				if (c is UILabel label) text.Append(" [label \"").Append(label.text).Append("\"]");
				else if (c is UIToggle toggle) text.Append(" [toggle ").Append(toggle.value ? "on" : "off").Append(']');
				else if (c is UIInput input) text.Append(" [input \"").Append(input.value).Append("\"]");
				else if (c is UISprite sprite) text.Append(" [sprite ").Append(sprite.spriteName).Append(']');
			text.AppendLine();
			for (int i = 0; i < t.childCount; i++)
				if (t.GetChild(i).gameObject.activeSelf)
					Show(t.GetChild(i), depth + 1, text);
		}
	}
}
