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
		static readonly (string path, string cls)[] Prefabs = { ("UI/Common/MessageBox", "MessageBoxNew"), ("UI/Common/AccountLevelUP", "AccountLevelup"), ("Game/Lobby/Master*", "LobbyMaster"),
			("UI/Common/CombatPower", "CBPNotification"), ("LobbyMaster/*", "LobbyMaster") };
		// Scenes whose class is not named after them.
		static readonly (string scene, string cls)[] Scenes = { ("MineJewelEnchant", "Mine") };
		// Scenes and the classes of the child UIs that they initialize (SceneBase.__UI_childUIs), each on a child named after it.
		static readonly (string scene, string cls)[] ChildUIs = { ("Rune", "RuneEquipped RuneLarge RuneDetail RuneEnchant RuneEnchantSuccess RuneEnchantFail RuneDisassemble RuneDisassembleResult RuneSlotBuy RuneEffect") };
		// Additive UI scenes and their popups' classes: the scene holds an AdditiveUIRoot whose actual root is the first popup
		// and holds the others.
		static readonly (string scene, string cls)[] AdditiveUIs = { ("Attendance", "Attendance"), ("Event", "EventMain PopUpLottery"), ("EventNDay", "EventNDay"), ("EventFirstCharge", "EventFirstCharge"),
			("Mail", "Mail"), ("ItemAcquire", "ItemAcquirePopup"), ("Relationship", "RelationshipPopup"), ("GameSetting", "GameSetting"),
			("MasterMemories", "PopupMasterMemories"), ("Visit", "VisitPopup"), ("ContentsGuide", "ContentsGuide") };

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

		// What the player sets before the first scene: the dev server address, where PlayerPrefs are written (and the
		// saved data and language read from them, as the boot scene reads them), the prefab and scene names.
		public static void Start(string serverAddress, string writeFolder)
		{
			Host.Settings["com.bratabex.cmm.DevDummySDK.GetServerAddress"] = serverAddress;
			Host.WriteFolder = Directory.CreateDirectory(writeFolder).FullName;
			SaveData.LoadAll();
			Localization.language = SaveData.option.language;
			foreach (var (path, cls) in Prefabs)
				Host.PrefabClasses[path] = cls;
			foreach (var (scene, cls) in Scenes)
				Host.SceneClasses[scene] = cls;
			foreach (var (scene, _) in AdditiveUIs)
				Host.SceneClasses[scene] = nameof(AdditiveUIRoot);
			Host.Building = Building;
		}

		// Objects that the scenes and prefabs hold and their code reaches by path: the owner (a component's class or a
		// prefab's name), the path under it ("" for itself), the components there.
		static readonly (string owner, string path, string components)[] Parts =
		{
			("Lobby", "TopBar/AccountInfo/GaugeFrame/nickname", "UILabel"),
			("Lobby", "TopBar/AccountInfo/level", "UILabel"),
			("Lobby", "BottomBar/GameCenter", "UISprite"),
			("Lobby", "masterLabelPrefab", "MasterLabel"),
			("Lobby", "BottomBar/LeftTab/Core", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Property", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Rune", "LevelLimitter"),
			("Chat", "* TextInput", "UIInput"), ("Chat", "* Button_General", "UIToggle"), ("Chat", "* Button_Guild", "UIToggle UIButton"), ("Chat", "", "TweenPosition"), ("Chat", "* ScrollView", "UIScrollView"), ("Chat", "* ScrollView/* TextArea", "UILabel"),
			("AccountInfoPopup", "NickName", "UILabel"), ("AccountInfoPopup", "BasicInfo/Level", "UILabel"), ("AccountInfoPopup", "BasicInfo/Exp/gauge", "UISprite"),
			("AccountInfoPopup", "Wealth/ActionPoint/ChargeTime", "UILabel"), ("AccountInfoPopup", "Wealth/PvpPoint/ChargeTime", "UILabel"),
			("AccountInfoPopup", "Wealth/ActionPoint", "UILabel"), ("AccountInfoPopup", "Wealth/PvpPoint", "UILabel"),
			("AccountLevelup", "LevelUP", "UILabel"),
			("GlobalMessage", "Scroll View/Label", "UILabel TypewriterEffect"),
			("Theme1", "MyCharacters/1", ""), ("Theme1", "MyCharacters/2", ""), ("Theme1", "MyCharacters/3", ""),
			("Mail", "__UI_ScrollView/__UI_ItemRenderer", "UIButton"), ("ChargeVIPPopup", "rewardSlot", "RewardSlot"),
			("EventMain", "__UI_ScrollView/__UI_ItemRenderer", "UIButton EventMenuListItem"), ("ContentLevelUp", "__UI_ScrollView/__UI_ItemRenderer", "ContentLevelUpListItem"),
			("ContentServerOpenFund", "scrollView/__UI_ItemRenderer", "ContentServerOpenFundListItem"), ("ContentServerOpenFund", "button_serverOpenFund", "UIToggle"), ("ContentServerOpenFund", "button_wholeGift", "UIToggle"),
			("ContentNConnect", "scrollView/__UI_ItemRenderer", "UIButton ContentNConnectListItem"), ("ContentKeepConnect", "scrollView/__UI_ItemRenderer", "ContentKeepConnectListItem"),
			("ContentVIPPackageDisposable", "scrollView/__UI_ItemRenderer", "ContentVIPPackageDisposableListItem"), ("ContentVIPPackageRepeatable", "scrollView/__UI_ItemRenderer", "ContentVIPPackageRepeatableListItem"),
			("ContentHotSale", "scrollView/__UI_ItemRenderer", "ContentHotSaleListItem"), ("ContentCashCharge", "scrollView/__UI_ItemRenderer", "ContentCashChargeListItem"),
			("ContentCashConsume", "scrollView/__UI_ItemRenderer", "ContentCashConsumeListItem"),
			("RuneLarge", "__UI_RuneSlotLargeContainer/1", "UIButton RuneSlotLarge"),
			("EventNDay", "ScrollView_Day/__UI_ItemRenderer", "UIButton DayListItem"), ("EventNDay", "ScrollView_Reward/__UI_ItemRenderer", "RewardListItem"),
		};

		// Inspector arrays that the scenes and prefabs fill: the owner's class, the array field, how many elements where the
		// engine made none (children named after the field and their index, holding the element's class), and the components
		// each element holds beyond it.
		static readonly (string owner, string field, int count, string components)[] Arrays =
		{
			("Mail", "__UI_RewardSlot", 5, ""),
			("RuneEquipped", "__UI_RuneSlot1_Array", 7, "UIButton"), ("RuneDetail", "__UI_RuneSlot_Array", 6, "UIButton"),
		};

		// What the scenes and prefabs hold beyond their class's inspector references: a UI scene's root is NGUI's
		// UIRoot holding its child UIs, and the UIManager prefab comes with it where none runs yet (as SceneManager brings it to a stage);
		// Splash holds the localization text; an additive UI scene's actual root is its popup; the Event scene's menu has
		// an entry a kind of event, its content the panel named after it; the message box's buttons carry the UIEventTrigger
		// it hangs its handlers on.
		static void Building(GameObject go)
		{
			if (go.GetComponent<SceneBase>() is SceneBase scene)
			{
				scene.__UI_childUIs = ChildUIs.Where(c => c.scene == go.name).SelectMany(c => c.cls.Split(' ')).Select(cls => (ZENMETORContainerBase)Host.AddComponent(
					new GameObject(cls) { transform = { parent = go.transform } }, typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == cls && typeof(ZENMETORContainerBase).IsAssignableFrom(t)))).ToArray();
				go.AddComponent<UIRoot>();
				if (Object.FindObjectOfType<UIManager>() == null)
					Object.Instantiate(Resources.Load("UIManager"));
			}
			if (go.GetComponent<Splash>() is Splash splash)
				splash.localization = Resources.Load<TextAsset>("Localization");
			if (go.GetComponent<AdditiveUIRoot>() is AdditiveUIRoot additive)
			{
				AdditiveUIActualRoot actual = additive.uiElements.additiveUIActualRoot;
				actual.name = go.name;
				actual.uiElements.Array_childUIList = AdditiveUIs.First(a => a.scene == go.name).cls.Split(' ').Select((cls, i) => (ZENMETORContainerBase)Host.AddComponent(i == 0 ? actual.gameObject
					: new GameObject(cls) { transform = { parent = actual.transform } }, typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == cls && typeof(ZENMETORContainerBase).IsAssignableFrom(t)))).ToArray();
			}
			foreach (Coma.OutGame.Event.EventMain events in go.GetComponentsInChildren<Coma.OutGame.Event.EventMain>(true))
				events.__UI_MenuDataArray = Enum.GetValues<Coma.OutGame.Event.EventMenuType>().Where(type => type >= 0).Select(type => new Coma.OutGame.Event.MenuData { type = type, icon = type.ToString(), content = Host.AddComponent(
					new GameObject(type.ToString()) { transform = { parent = events.transform } }, typeof(SceneBase).Assembly.GetType("Coma.OutGame.Event.Content" + type)).gameObject }).ToArray();
			if (go.GetComponentInChildren<ItemAcquirePopup>(true) is ItemAcquirePopup acquire)
				Host.AddComponent(acquire.itemAttributes.prefab, typeof(Coma.Game.GUI.RewardSlot));
			foreach (ChargeVIPPopup vip in go.GetComponentsInChildren<ChargeVIPPopup>(true))
				vip.attritbues.levelupDuration = 1f;
			foreach (AccountInfoPopup info in go.GetComponentsInChildren<AccountInfoPopup>(true))
			{
				info.nicknameChangePopup.nicknameChangeConfirm = info.nicknameChangeConfirm;
				info.nicknameChangeConfirm.nicknameChangePopup = info.nicknameChangePopup;
			}
			if (go.GetComponent<MessageBoxNew>() != null)
				foreach (UIButton button in go.GetComponentsInChildren<UIButton>(true))
					button.gameObject.AddComponent<UIEventTrigger>();
			foreach (Transform owner in go.GetComponentsInChildren<Transform>(true))
				foreach (var (name, path, components) in Parts)
					if (owner.name == name || owner.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == name))
					{
						Transform at = owner;
						foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
							at = at.Find(part) ?? new GameObject(part) { transform = { parent = at } }.transform;
						foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
							Host.AddComponent(at.gameObject, typeof(UILabel).Assembly.GetType(component) ?? typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == component));
					}
			FillArrays(go);
		}

		static void FillArrays(GameObject go)
		{
			foreach (MonoBehaviour owner in go.GetComponentsInChildren<MonoBehaviour>(true))
				foreach (var (name, field, count, components) in Arrays)
					if (owner.GetType().Name == name && owner.GetType().GetField(field) is var f && f != null)
					{
						Type type = f.FieldType.GetElementType();
						Array items = (Array)f.GetValue(owner);
						if (items.Length == 0)
							items = Array.CreateInstance(type, count);
						for (int i = 0; i < items.Length; i++)
						{
							GameObject item = (items.GetValue(i) as Component)?.gameObject ?? items.GetValue(i) as GameObject;
							if (item == null)
							{
								item = new GameObject(field + i);
								item.transform.SetParent(owner.transform, false);
								items.SetValue(type == typeof(GameObject) ? item : Host.AddComponent(item, type), i);
							}
							foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
								Host.AddComponent(item, typeof(UILabel).Assembly.GetType(component) ?? typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == component));
							FillArrays(item);
						}
						f.SetValue(owner, items);
					}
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
