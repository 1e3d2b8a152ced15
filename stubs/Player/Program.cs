// Stands in for the Unity player: the program's start. Starts the game-server stand-in, loads the first scene, runs frames and takes typed commands.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Coma;
using Coma.Data;
using Coma.OutGame;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Program
	{
		// Prefabs whose component is not named after the path's last part.
		static readonly (string path, string cls)[] Prefabs = { ("UI/Common/MessageBox", "MessageBoxNew"), ("UI/Common/AccountLevelUP", "AccountLevelup") };

		// Overlay scenes loaded additively: their root is an AdditiveUIRoot whose actual root, named after the scene,
		// holds the overlay's class and lists it as its child UI.
		static readonly (string scene, string cls)[] Overlays =
		{
			("ResultSweep", "ResultSweep"), ("StageReward", "StageReward"), ("MasterMemories", "PopupMasterMemories"), ("Relationship", "RelationshipPopup"), ("ItemCompare", "ItemCompare"),
		};

		public static int Main(string[] args)
		{
			string scene = SceneBase.ENTRY_SCENE, replies = Path.Combine(Host.DataFolder, "..", "..", "stubs", "GameServer", "replies.json"), server = null, user = "player";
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
			System.Console.WriteLine("[Player] server {0}, commands: click <path> | type <path> <text> | wait <seconds> | show | quit", stand?.Address ?? server);
			Host.LoadScene(scene);
			Host.RunFor(1f);
			string line;
			while (!Host.QuitRequested && (line = System.Console.ReadLine()) != null && Command(line.Trim()))
				;
			stand?.Dispose();
			return 0;
		}

		// What the player sets before the first scene: the dev server address, where PlayerPrefs are written, the prefab names.
		public static void Start(string serverAddress, string writeFolder)
		{
			Host.Settings["com.bratabex.cmm.DevDummySDK.GetServerAddress"] = serverAddress;
			Host.WriteFolder = Directory.CreateDirectory(writeFolder).FullName;
			foreach (var (path, cls) in Prefabs)
				Host.PrefabClasses[path] = cls;
			foreach (var (scene, _) in Overlays)
				Host.SceneClasses[scene] = "AdditiveUIRoot";
			Host.Building = Building;
		}

		// Objects that the scenes and prefabs hold and their code reaches by path: the owner (a component's class or a
		// prefab's name), the path under it, the components there.
		static readonly (string owner, string path, string components)[] Parts =
		{
			("Lobby", "TopBar/AccountInfo/GaugeFrame/nickname", "UILabel"),
			("Lobby", "TopBar/AccountInfo/level", "UILabel"),
			("Lobby", "BottomBar/GameCenter", "UISprite"),
			("Lobby", "BottomBar/LeftTab/Core", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Property", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Rune", "LevelLimitter"),
			("Chat", "* TextInput", "UIInput"), ("Chat", "* Button_General", "UIToggle"), ("Chat", "* Button_Guild", "UIToggle"), ("Chat", "* ScrollView", "UIScrollView"), ("Chat", "* ScrollView/* TextArea", "UILabel"),
			("GlobalMessage", "Scroll View/Label", "UILabel TypewriterEffect"),
			("PopupStage", "stage/cleared", ""), ("PopupStage", "challenge/Textcount/count", "UILabel"),
			("ResultSweep", "InfoArea/Reward/Item/1", ""), ("ResultSweep", "InfoArea/Reward/Gold/Label", "UILabel"), ("ResultSweep", "InfoArea/UserInfo/LevelBar", "UISlider ResultLevelExp"),
			("ResultSweep", "InfoArea/MasterInfo", ""), ("ResultSweep", "Win/Stars", ""),
			("MessageBoxOld", "window/yes", "UIButton BoxCollider"), ("MessageBoxOld", "window/no", "UIButton BoxCollider"), ("MessageBoxOld", "window/label", "UILabel"), ("PopupStage", "resetMsgBox/window/history", "UILabel"),
			("Theme1", "MyCharacters/1", ""), ("Theme1", "MyCharacters/2", ""), ("Theme1", "MyCharacters/3", ""),
		};

		// Inspector fields that the scenes and prefabs fill beyond what the engine gives: the owner class, the field (a
		// path through [Serializable] values), and for an array its elements: component classes, each on a new child
		// named after it (Class*n: n of them, numbered from 1), or a count of plain values; for a reference, the
		// subclass that the object named after the field holds in its place.
		static readonly (string owner, string field, string elements)[] Fields =
		{
			("SelectChapter", "__UI_childUIs", "PopupStage MasterSelect"), ("SelectChapter", "uiElements.Array_ColorByDifficulty", "1"),
			("StageItemGroup", "uiElements.stageItemList", "StageItem*6"), ("StageItemGroup", "uiElements.stageItemLinkerList", "StageItemLinker*5"),
			("StageButtonNormal", "uiElements2.spriteNames", "7"), ("MasterSelect", "uiElements.Array_MasterSelectSlot", "MasterSelectSlot*3"),
			("PopupStage", "resetMsgBox", "MessageBoxOld"),
		};

		// What the scenes and prefabs hold beyond their class's inspector references: a UI scene's root is NGUI's
		// UIRoot, and the UIManager prefab comes with it where none runs yet (as SceneManager brings it to a stage);
		// Splash holds the localization text; the message box's buttons carry the UIEventTrigger it hangs its handlers on.
		static void Building(GameObject go)
		{
			if (go.GetComponent<SceneBase>() != null)
			{
				go.AddComponent<UIRoot>();
				if (Object.FindObjectOfType<UIManager>() == null)
					Object.Instantiate(Resources.Load("UIManager"));
			}
			if (go.GetComponent<Splash>() is Splash splash)
				splash.localization = Resources.Load<TextAsset>("Localization");
			if (go.GetComponent<AdditiveUIRoot>() is AdditiveUIRoot overlay)
			{
				GameObject actual = overlay.uiElements.additiveUIActualRoot.gameObject;
				actual.name = go.name;
				actual.GetComponent<AdditiveUIActualRoot>().uiElements.Array_childUIList = new[] { (ZENMETORContainerBase)Host.AddComponent(actual, Class(Overlays.First(o => o.scene == go.name).cls)) };
			}
			if (go.GetComponent<MessageBoxNew>() != null)
				foreach (UIButton button in go.GetComponentsInChildren<UIButton>(true))
					button.gameObject.AddComponent<UIEventTrigger>();
			foreach (MonoBehaviour owner in go.GetComponentsInChildren<MonoBehaviour>(true))
				FillFields(owner);
			foreach (Transform owner in go.GetComponentsInChildren<Transform>(true))
				foreach (var (name, path, components) in Parts)
					if (owner.name == name || owner.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == name))
					{
						Transform at = owner;
						foreach (string part in path.Split('/'))
							at = at.Find(part) ?? new GameObject(part) { transform = { parent = at } }.transform;
						foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
							Host.AddComponent(at.gameObject, Class(component));
					}
		}

		static void FillFields(Component owner)
		{
			foreach (var (name, field, elements) in Fields)
				if (owner.GetType().Name == name)
					SetField(owner, field.Split('.'), 0, (type, old) => int.TryParse(elements, out int count) ? Array.CreateInstance(type.GetElementType(), count)
						: type.IsArray ? Elements(owner.transform, type.GetElementType(), elements) : Elements(owner.transform, type, elements, old as Component).GetValue(0));
		}

		static Array Elements(Transform owner, Type type, string elements, Component old = null)
		{
			var list = elements.Split(' ').SelectMany(e => e.Split('*') is [string c, string n] ? Enumerable.Range(1, int.Parse(n)).Select(i => (c, c + i)) : new[] { (e, e) }).ToArray();
			Array array = Array.CreateInstance(type, list.Length);
			for (int i = 0; i < list.Length; i++)
			{
				GameObject child = new GameObject(old != null ? old.name : list[i].Item2) { transform = { parent = owner } };
				if (old != null)
					Object.DestroyImmediate(old.gameObject);
				Component c = Host.AddComponent(child, Class(list[i].Item1));
				foreach (MonoBehaviour inner in child.GetComponentsInChildren<MonoBehaviour>(true))
					FillFields(inner);
				array.SetValue(c, i);
			}
			return array;
		}

		// A component class by its short name: NGUI's, the engine's or the project's.
		static Type Class(string name) => typeof(UILabel).Assembly.GetType(name) ?? typeof(Component).Assembly.GetType("UnityEngine." + name) ?? typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == name);

		// Sets a field through a path of fields, boxed structs written back on the way out.
		static object SetField(object target, string[] path, int at, Func<Type, object, object> value)
		{
			var f = target.GetType().GetField(path[at], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			f.SetValue(target, at == path.Length - 1 ? value(f.FieldType, f.GetValue(target)) : SetField(f.GetValue(target), path, at + 1, value));
			return target;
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
					System.Console.Write(Show());
					return true;
				case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
					Host.RunFor(seconds);
					return true;
				case "click" when target != null:
					if (!UICamera.Click(target))
						System.Console.WriteLine("[Player] takes no touch: " + words[1]);
					break;
				case "type" when target != null && target.GetComponent<UIInput>() != null:
					UIInput input = target.GetComponent<UIInput>();
					input.isSelected = true;
					input.Insert(words.Length > 2 ? words[2] : "");
					break;
				case "click":
				case "type":
					System.Console.WriteLine("[Player] no such object" + (words[0] == "type" ? " with an input" : "") + ": " + (words.Length > 1 ? words[1] : ""));
					return true;
				default:
					System.Console.WriteLine("[Player] commands: click <path> | type <path> <text> | wait <seconds> | show | quit");
					return true;
			}
			Host.RunFor(1f);
			return true;
		}

		// A button that the scene would hold, wired to a public method of the object or of its nearest parent that has
		// one: "<object path>/<method>" adds it there, named after the method, when no object has that path.
		static GameObject Button(string path)
		{
			int cut = path.LastIndexOf('/');
			GameObject owner = cut > 0 ? Host.Find(path.Substring(0, cut)) : null;
			string method = path.Substring(cut + 1);
			MonoBehaviour target = null;
			for (Transform t = owner?.transform; t != null && target == null; t = t.parent)
				target = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetMethod(method, Type.EmptyTypes) != null);
			if (target == null)
				return null;
			GameObject button = new GameObject(method);
			button.transform.SetParent(owner.transform, false);
			EventDelegate.Set(button.AddComponent<UIButton>().onClick, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, method));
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
