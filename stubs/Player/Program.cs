// Stands in for the Unity player: the program's start. Starts the game-server stand-in, loads the first scene, runs frames and takes typed commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Coma;
using Coma.Data;
using Coma.OutGame;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class Program
	{
		// Prefabs whose component is not named after the path's last part.
		static readonly (string path, string cls)[] Prefabs = { ("UI/Common/MessageBox", "MessageBoxNew"), ("UI/Common/AccountLevelUP", "AccountLevelup"), ("Game/Lobby/Master*", "LobbyMaster"),
			("UI/Common/CombatPower", "CBPNotification"), ("UI/Common/Highlight", "TutorialHighlight"), ("LobbyMaster/*", "LobbyMaster"),
			("Game/Oad/Map*", "Map") };
		// Additive UI scenes whose actual root is not named after them.
		static readonly (string scene, string root)[] AdditiveRoots = { ("ContentsGuide", "PopupGuide"), ("MasterMemories", "PopupMasterMemories") };
		// Scenes whose class is not named after them.
		static readonly (string scene, string cls)[] Scenes = { ("MineJewelEnchant", "Mine") };
		// Additive UI scenes and their popups' classes: the scene holds an AdditiveUIRoot whose actual root is the first popup
		// and holds the others.
		static readonly (string scene, string cls)[] AdditiveUIs = { ("Attendance", "Attendance AttendanceCharge AttendanceNormal AttendanceAccumulation AttendanceContinuous RewardResult"), ("Event", "EventMain PopUpLottery"), ("EventNDay", "EventNDay"), ("EventFirstCharge", "EventFirstCharge"),
			("Mail", "Mail"), ("ItemAcquire", "ItemAcquirePopup"), ("Relationship", "RelationshipPopup"), ("GameSetting", "GameSetting"),
			("MasterMemories", "PopupMasterMemories"), ("Visit", "VisitPopup"), ("ContentsGuide", "ContentsGuide"), ("WarriorPerformNotification", "WarriorPerformNotification"),
			("Result", "Result"), ("ResultOAD", "ResultOAD"), ("ResultSweep", "ResultSweep"), ("StageReward", "StageReward"), ("ItemCompare", "ItemCompare"), ("AdminUI", "AdminUI") };

		public static int Main(string[] args)
		{
			// The first scene is whichever argument is not an option, defaulting to
			// SceneBase.ENTRY_SCENE. A built Unity player always starts at the first scene in its
			// build settings, whatever its command line holds.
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
			System.Console.WriteLine("[Player] server {0}, commands: click <path> | type <path> <text> | enter <path> | wait <seconds> | show | quit", stand?.Address ?? server);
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
			StartBattles();
			Host.Building = Building;
		}

		// Objects that the scenes and prefabs hold and their code reaches by path: the owner (a component's class or a
		// prefab's name), the path under it ("" for itself), the components there.
		static readonly (string owner, string path, string components)[] Parts =
		new[]
		{
			("Lobby", "TopBar/AccountInfo/GaugeFrame/nickname", "UILabel"),
			("Lobby", "TopBar/AccountInfo/level", "UILabel"),
			("Lobby", "BottomBar/GameCenter", "UISprite"),
			("Lobby", "masterLabelPrefab", "MasterLabel"),
			("LobbyMaster", "", "BoxCollider"), ("Lobby", "info/right/skill", ""), ("Lobby", "info/right/frame/CombatPower/Value", "UILabel"),
			("Lobby", "BottomBar/LeftTab/Core", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Property", "LevelLimitter"), ("Lobby", "BottomBar/LeftTab/Rune", "LevelLimitter"),
			("Chat", "* TextInput", "UIInput"), ("Chat", "* Button_General", "UIToggle"), ("Chat", "* Button_Guild", "UIToggle UIButton"), ("Chat", "", "TweenPosition"), ("Chat", "* ScrollView", "UIScrollView"), ("Chat", "* ScrollView/* TextArea", "UILabel UIURLLabel"),
			("uiSelectServer", "window/SingleAccount/server", "UILabel"), ("uiSelectServer", "window/MultiAccount/server", "UILabel"), ("uiSelectServer", "window/MultiAccount/account", "UILabel"),
			("uiSingleAccount", "change", ""), ("Login", "accountScrollview/__UI_ItemRenderer", "UIButton"), ("Login", "accountScrollview/__UI_ItemRenderer/Name", "UILabel"), ("Login", "accountScrollview/__UI_ItemRenderer/Button", ""),
			("ServerListPopup", "categoryPrefab/Label", "UILabel"),
			("ServerListPopup", "serverScrollview/__UI_ItemRenderer", "UIButton"), ("ServerListPopup", "serverScrollview/__UI_ItemRenderer/name", "UILabel"), ("ServerListPopup", "serverScrollview/__UI_ItemRenderer/status", "UILabel"),
			("ServerListPopup", "accountScrollview/__UI_ItemRenderer", "UIButton"), ("ServerListPopup", "accountScrollview/__UI_ItemRenderer/nickname", "UILabel"), ("ServerListPopup", "accountScrollview/__UI_ItemRenderer/serverstatus", "UILabel"),
			("ServerListPopup", "accountScrollview/__UI_ItemRenderer/portrait/level", "UILabel"), ("ServerListPopup", "accountScrollview/__UI_ItemRenderer/servername", "UILabel"), ("Notice", "noticePrefab", "NoticeItem"),
			("AccountInfoPopup", "NickName", "UILabel"), ("AccountInfoPopup", "BasicInfo/Level", "UILabel"), ("AccountInfoPopup", "BasicInfo/Exp/gauge", "UISprite"), ("AccountInfoPopup", "BasicInfo/Exp", "UILabel"),
			("AccountInfoPopup", "BasicInfo/CombatPower", "UILabel"), ("AccountInfoPopup", "BasicInfo/VIP", "UILabel"), ("AccountInfoPopup", "Wealth/Cash", "UILabel"), ("AccountInfoPopup", "Wealth/Gold", "UILabel"),
			("AccountInfoPopup", "Wealth/FriendPoint", "UILabel"), ("AccountInfoPopup", "Wealth/BloodStone", "UILabel"), ("AccountInfoPopup", "Wealth/RankingWarPoint", "UILabel"), ("AccountInfoPopup", "Wealth/GuildCoin", "UILabel"),
			("AccountInfoPopup", "Wealth/ActionPoint/ChargeTime", "UILabel"), ("AccountInfoPopup", "Wealth/PvpPoint/ChargeTime", "UILabel"),
			("AccountInfoPopup", "Wealth/ActionPoint", "UILabel"), ("AccountInfoPopup", "Wealth/PvpPoint", "UILabel"),
			("AccountLevelup", "LevelUP", "UILabel"), ("PickMaster", "guideLabel", "TypewriterEffect"),
			("MissionNotification", "window", "UISprite TweenScale"), ("MissionNotification", "window/Title", "UILabel"), ("MissionNotification", "window/Description", "UILabel"),
			("GlobalMessage", "Scroll View/Label", "UILabel TypewriterEffect UIURLLabel"),
			("PopupStage", "stage/cleared", ""), ("PopupStage", "challenge/Textcount/count", "UILabel"),
			("ResultSweep", "InfoArea/Reward/Item/1", ""), ("ResultSweep", "InfoArea/Reward/Gold/Label", "UILabel"), ("ResultSweep", "InfoArea/UserInfo/LevelBar", "UISlider ResultLevelExp"),
			("ResultSweep", "InfoArea/MasterInfo", ""), ("ResultSweep", "Win/Stars", ""), ("ResultSweep", "rewardPrefab", "RewardSlot"),
			("MessageBoxOld", "window/yes", "UIButton BoxCollider"), ("MessageBoxOld", "window/no", "UIButton BoxCollider"), ("MessageBoxOld", "window/label", "UILabel"), ("PopupStage", "resetMsgBox/window/history", "UILabel"),
			("SelectMasterPopup", "scrollView/__UI_ItemRenderer", "UIButton"),
			("Theme1", "MyCharacters/1", ""), ("Theme1", "MyCharacters/2", ""), ("Theme1", "MyCharacters/3", ""),
			("Mail", "__UI_ScrollView/__UI_ItemRenderer", "UIButton"), ("ChargeVIPPopup", "rewardSlot", "RewardSlot"),
			("EventMain", "__UI_ScrollView/__UI_ItemRenderer", "UIButton EventMenuListItem"), ("ContentLevelUp", "__UI_ScrollView/__UI_ItemRenderer", "ContentLevelUpListItem"),
			("ContentServerOpenFund", "scrollView/__UI_ItemRenderer", "ContentServerOpenFundListItem"), ("ContentServerOpenFund", "button_serverOpenFund", "UIToggle"), ("ContentServerOpenFund", "button_wholeGift", "UIToggle"),
			("ContentNConnect", "scrollView/__UI_ItemRenderer", "UIButton ContentNConnectListItem"), ("ContentKeepConnect", "scrollView/__UI_ItemRenderer", "ContentKeepConnectListItem"),
			("ContentVIPPackageDisposable", "scrollView/__UI_ItemRenderer", "ContentVIPPackageDisposableListItem"), ("ContentVIPPackageRepeatable", "scrollView/__UI_ItemRenderer", "ContentVIPPackageRepeatableListItem"),
			("ContentHotSale", "scrollView/__UI_ItemRenderer", "ContentHotSaleListItem"), ("ContentCashCharge", "scrollView/__UI_ItemRenderer", "ContentCashChargeListItem"),
			("ContentCashConsume", "scrollView/__UI_ItemRenderer", "ContentCashConsumeListItem"),
			("RuneLarge", "__UI_RuneSlotLargeContainer/1", "UIButton RuneSlotLarge"), ("AttendanceCharge", "__UI_ScrollView/__UI_ItemRenderer", "AttendanceChargeListItem"),
			("EventNDay", "ScrollView_Day/__UI_ItemRenderer", "UIButton DayListItem"), ("EventNDay", "ScrollView_Reward/__UI_ItemRenderer", "RewardListItem"),
			("RewardSlot", "grade", "GradeStars"),
			("ContentsGuide", "__UI_ItemRenderer/Icon", "UISprite"), ("ContentsGuide", "__UI_ItemRenderer/Label", "UILabel"),
			("ContentsGuide", "__UI_ItemRenderer/Button", "UIButton"), ("ContentsGuide", "__UI_ItemRenderer/Button/Label", "UILabel"),
			("Mission", "__UI_ScrollView/__UI_ItemRenderer", "MissionListItem"),
			("ContentFriend", "__UI_ScrollView/__UI_ItemRenderer", "ContentFriendListItem"), ("ContentSent", "__UI_ScrollView/__UI_ItemRenderer", "ContentSentListItem"),
			("ContentReceived", "__UI_ScrollView/__UI_ItemRenderer", "ContentReceivedListItem"),
			("Coma.OutGame.Friend.ContentSearch", "__UI_ScrollView/__UI_ItemRenderer", "Coma.OutGame.Friend.ContentSearchListItem"),
			("ContentKakaoFriend", "ScrollView/__UI_ItemRenderer", "ContentKakaoFriendListItem"),
			("Guild", "TabButton_Search", "UIToggle"), ("Guild", "TabButton_Create", "UIToggle"), ("Guild", "TabButton_Guild", "UIToggle"), ("Guild", "TabButton_Log", "UIToggle"), ("Guild", "TabButton_Config", "UIToggle"),
			("Coma.OutGame.Guild.ContentSearch", "UIInput_SearchText", "UILabel"), ("ContentCreate", "UIInput_GuildName", "UILabel"), ("ContentConfig", "UIInput_SearchText", "UILabel"),
			("Coma.OutGame.Guild.ContentSearch", "SBBUIScrollView_Guild/__UI_ItemRenderer", "Coma.OutGame.Guild.ContentSearchListItem"),
			("Coma.OutGame.Guild.ContentSearch", "SBBUIScrollView_Join/__UI_ItemRenderer", "ContentSearchJoinListItem"),
			("ContentGuild", "UIButton_TabComment", "UIToggle"), ("ContentGuild", "UIButton_TabIntroduction", "UIToggle"), ("ContentGuild", "SBBUIScrollView_Member/__UI_ItemRenderer", "ContentGuildMemberListItem"),
			("ContentLog", "SBBUIScrollView_Log/__UI_ItemRenderer", "ContentLogListItem"),
			("ContentConfig", "SBBUIScrollView_GuildMember/__UI_ItemRenderer", "ContentConfigMemberListItem"), ("ContentConfig", "SBBUIScrollView_GuildJoin/__UI_ItemRenderer", "ContentConfigJoinListItem"),
			("ContentConfigMemberMenu", "UIButton_Master", "UISprite"), ("PopUpGuildInfo", "SBBUIScrollView_Member/__UI_ItemRenderer", "PopUpGuildInfoMemberListItem"),
			("StorePopup", "itemSmallPrefab/free", ""), ("StorePopup", "itemSmallPrefab/timer", "UILabel"), ("StorePopup", "itemSmallPrefab/price", "UIGrid"), ("StorePopup", "itemSmallPrefab/price/0/Label", "UILabel"), ("StorePopup", "itemSmallPrefab/price/1", ""),
			("StorePopup", "popupBuyOne/UIGrid_Price/0/Label", "UILabel"), ("StorePopup", "popupBuyOne/UIGrid_Price/1", ""),
			("StorePopup", "itemLargePrefab/free", ""), ("StorePopup", "itemLargePrefab/timer", "UILabel"), ("StorePopup", "itemLargePrefab/price", "UIGrid"), ("StorePopup", "itemLargePrefab/price/0/Label", "UILabel"),
			("StorePopup", "itemLargePrefab/price/1", ""), ("StorePopup", "itemLargePrefab", "StoreItem"), ("StorePopup", "vipItemPrefab", "StoreVIPItem"), ("StorePopup", "vipItemPrefab/grid", "UIGrid"), ("StorePopup", "vipItemPrefab/rewardPrefab", "RewardSlot"),
			("StorePopup", "resource/Label", "UILabel"), ("StorePopup", "resource/Icon", "UISprite"),
			("Guild", "storePopupPrefab", "StorePopup"), ("StorePopup", "itemSmallPrefab", "StoreItem"),
			("Store", "storePopupPrefab", "StorePopup"), ("Store", "storeLink/grid", "UIGrid"), ("Store", "storeLink/grid/Gold", "UIButton"), ("Store", "storeLink/grid/Summon", "UIButton"),
			("Store", "storeLink/grid/Peri", "UIButton"), ("Store", "storeLink/grid/Vip", "UIButton"), ("Store", "storeLink/grid/BloodStone", "UIButton"), ("Store", "storeLink/grid/RankingCoin", "UIButton"), ("Store", "storeLink/grid/MineJewel", "UIButton"),
			("ArenaRank", "storePopupPrefab", "StorePopup"), ("DailyQuest", "storePopupPrefab", "StorePopup"),
			("StorePopup", "Window/Top/CurrentVIP", "UISlider"), ("StorePopup", "Window/Top/CurrentVIP/vip", "UISprite"), ("StorePopup", "Window/Top/CurrentVIP/spend", "UILabel"),
			("PopUpItemSell", "SBBUIScrollView_ItemsMine/__UI_ItemRenderer", "PopUpItemSellMyListItem"), ("PopUpItemSell", "SBBUIScrollView_ItemsToSell/__UI_ItemRenderer", "PopUpItemSellSellListItem"),
			("SelectGameMode", "GameModeList/scrollview", "UIScrollView"), ("SelectGameMode", "modeItemPrefab", "UIButton"), ("SelectGameMode", "modeItemPrefab/restrictionLevel/label", "UILabel"),
			("SelectGameMode", "modeItemPrefab/ModeText", "UILabel"), ("SelectGameMode", "modeItemPrefab/ModeDesc", "UILabel"),
			("Mine", "__UI_childUIs0", "Coma.OutGame.Mine.HourChoice"), ("Mine", "line/1", ""), ("Mine", "line/2", ""), ("Mine", "deployMasterPrefab", "Coma.OutGame.Mine.Miner"), ("Mine", "adviceLabel", "TweenPosition"),
			("MineInfoPopup", "scrollview/__UI_ItemRenderer/Giveup", "UIButton"), ("MineInfoPopup", "scrollview/__UI_ItemRenderer/Fast", "UIButton"),
			("MineResultPopup", "scrollview/__UI_ItemRenderer/0", "RewardSlot"), ("MineResultPopup", "scrollview/__UI_ItemRenderer/1", "RewardSlot"), ("MineResultPopup", "scrollview/__UI_ItemRenderer/2", "RewardSlot"),
			("WarriorPerform", "__UI_childUIs0", "Send"), ("WarriorPerform", "__UI_childUIs0/__UI_LockedCash", "UIButton"),
			("WarriorPerform", "__UI_childUIs1", "Receive"), ("WarriorPerform", "__UI_childUIs1/__UI_ScrollView/__UI_ItemRenderer", "ReceiveListItem"),
			("WarriorPerform", "__UI_childUIs2", "FriendSelect"), ("WarriorPerform", "__UI_childUIs2/__UI_ScrollView/__UI_ItemRenderer", "FriendSelectListItem"),
			("WarriorPerform", "__UI_childUIs3", "Coma.OutGame.WarriorPerform.HourChoice"), ("WarriorPerform", "__UI_childUIs4", "SlotBuy"),
			("WarriorPerform", "selectMasterPrefab", "SelectMasterPopup"), ("WarriorPerform", "selectMasterPrefab/scrollView/__UI_ItemRenderer", "UIButton"),
			("ArenaRank", "ScrollView/__UI_ItemRenderer", "Coma.OutGame.ArenaRank.UserListItem"), ("RecentRecord", "__UI_ScrollView/__UI_ItemRenderer", "RecentRecordListItem"), ("ContentRanking", "scrollView/__UI_ItemRenderer", "Coma.OutGame.ContentRanking.ListItem"),
			("ContentRanking", "Button_1", "UIToggle"), ("ContentRanking", "Button_2", "UIToggle"), ("ContentRanking", "Button_3", "UIToggle"),
			("ArenaReady", "Slots/0", "ArenaReadySlot"), ("ArenaReady", "Slots/1", "ArenaReadySlot"), ("ArenaReady", "Slots/2", "ArenaReadySlot"),
			("ArenaReady", "Slots/3", "ArenaReadySlot"), ("ArenaReady", "Slots/4", "ArenaReadySlot"), ("ArenaReady", "Slots/5", "ArenaReadySlot"),
			("ArenaReady", "bottom/player0/name", "UILabel"), ("ArenaReady", "bottom/player0/lv", "UILabel"), ("ArenaReady", "bottom/player0/ready", ""),
			("ArenaReady", "bottom/player1/name", "UILabel"), ("ArenaReady", "bottom/player1/lv", "UILabel"), ("ArenaReady", "bottom/player1/ready", ""),
			("ArenaReady", "selectMastersPrefab", "SelectMasterPopup"), ("ArenaReady", "selectMastersPrefab/scrollView/__UI_ItemRenderer", "UIButton"),
			("AbyssNest", "selectMasterPrefab", "SelectMasterPopup"), ("AbyssNest", "selectMasterPrefab/scrollView/__UI_ItemRenderer", "UIButton"),
			("RoadOfTest", "selectMasterPrefab", "SelectMasterPopup"), ("RoadOfTest", "selectMasterPrefab/scrollView/__UI_ItemRenderer", "UIButton"),
			("RoadOfTest", "ScrollView/__UI_ItemRenderer", "Coma.OutGame.RoadOfTest.ListItem"),
			("SelectExtraStage", "RaidStageList/Ticket", "UISprite"), ("SelectExtraStage", "RaidStageList/Ticket/Value", "UILabel"), ("SelectExtraStage", "RaidStageList/GameOption/WifiPlay", ""), ("SelectExtraStage", "RaidStageList/GameOption/SoloPlay", "UIToggle"),
			("SelectExtraStage", "scrollview/__UI_ItemRenderer/Start", "UIButton"), ("RaidReady", "masterItemPrefab", "RaidReadyMasterItem"),
			("RaidReady", "selectMasterPrefab", "SelectMasterPopup"),
			("CoreSystem", "CoreInfo/UpgradeCore", "UIButton"), ("CoreSystem", "CoreInfo/CoreType", "UILabel"), ("CoreSystem", "CoreInfo/CorePartsCount", "UISlider"),
			("CoreSystem", "CoreInfo/CorePartsCount/Label", "UILabel"), ("CoreSystem", "CoreInfo/CoreGrade", "GradeStars"), ("CoreSystem", "EquipCore", "UIButton"),
			("ItemButton", "slotTooltip/window", "UISprite"), ("ItemButton", "slotTooltip/name", "UILabel"), ("ItemButton", "slotTooltip/description", "UILabel"), ("ItemButton", "slotTooltip/lock", "UILabel"),
			("SynthesisPanel", "MoneySection/money", "UILabel"), ("SynthesisPanel", "ComposeFrame/text/chance", "UILabel"), ("ItemResult", "Label", "UILabel"),
			("PopupEnhance", "window/Section2/slider", "UISlider"), ("PopupEnhance", "window/Section4/Cost", "UILabel"), ("PopupEnhance", "window/Section4/StartLabel", "UILabel"), ("PopupEnhance", "window/Section4/EndLabel", "UILabel"),
			("PopupSell", "window/CostLabel", "UILabel"), ("PopupSell", "window/title", "UILabel"), ("PopupSell", "window/desc", "UILabel"), ("PopupSell", "window/ConfirmBTN/label", "UILabel"),
			("PopupSelectSell", "scrollview/__UI_ItemRenderer/CancelBtn", "UIButton"), ("PopupPackage", "scrollview/__UI_ItemRenderer/RewardSlot", "RewardSlot"),
			("PopupPackage", "scrollview/__UI_ItemRenderer/Name", "UILabel"), ("PopupPackage", "scrollview/__UI_ItemRenderer/Probability", "UILabel"),
			("ChaosForest", "ChaosForestList/PageGrid", "UIGrid"), ("ChaosForest", "ChaosForestList/StageGrid", "UIGrid"), ("ChaosForest", "ChaosForestList/Refresh/price", "UILabel"),
			("ChaosForest", "pagePrefab", "UIToggle"), ("ChaosForest", "stagePrefab", "UIToggle"), ("ChaosForest", "AreaInfo/EnterBTN", "UIButton"), ("ChaosForest", "AreaInfo/EnterBTN/Label", "UILabel"),
			("ChaosForest", "AreaInfo/Buff/FreeBuff", "ToolTip"), ("ChaosForest", "AreaInfo/Buff/FreeBuff/Label", "UILabel"), ("ChaosForest", "AreaInfo/Buff/PayBuff", "UIButton"),
			("OAD", "__UI_childUIs0", "Coma.OutGame.OAD.MainUI"), ("OAD", "__UI_childUIs1", "MapContainer"), ("OAD", "__UI_childUIs2", "CardList"),
			("OAD", "__UI_childUIs3", "CardPlacementStatus"), ("OAD", "__UI_childUIs4", "PopUpMatching"), ("OAD", "__UI_childUIs5", "PopUpMatchingResult"), ("OAD", "__UI_childUIs6", "PopUpInfoUnit"), ("OAD", "__UI_childUIs7", "PopUpMyInfo"),
			("OAD", "__UI_childUIs8", "PopUpRewardReceive"), ("OAD", "__UI_childUIs9", "PopUpInfoMaster"), ("OAD", "__UI_childUIs10", "PopUpHelp"), ("OAD", "__UI_childUIs9/Transform_MasterInfoRoot/name", "UILabel"), ("OAD", "__UI_childUIs8/scrollView/__UI_ItemRenderer", "PopUpRewardReceiveListItem"),
			("OAD", "__UI_childUIs5/ScrollView_CardList/__UI_ItemRenderer", "PopUpMatchingResultListItem"), ("OAD", "GameObject_MapSpawnPointPrefab", "MapSpawnPoint"),
			("ArenaResult", "main/TeamA/score", "UILabel"), ("ArenaResult", "main/TeamA/lv", "UILabel"), ("ArenaResult", "main/TeamA/name", "UILabel"), ("ArenaResult", "main/TeamA/1", ""), ("ArenaResult", "main/TeamA/2", ""), ("ArenaResult", "main/TeamA/3", ""),
			("GameScene", "Ingame/HUDPanel", "HUDPanel"), ("GameScene", "Ingame/UIJoystick", "Joystick"), ("GameScene", "Ingame/MasterList", ""),
			("GameScene", "Ingame/UIJoystick/Thumb", ""), ("GameScene", "Ingame/UIJoystick/ThumbOrigin", ""),
			("GameScene", "Ingame/mode/GoldRoom/Label", "UILabel"), ("GameScene", "Ingame/mode/CandyRoom/Label", "UILabel"), ("Field", "director", "Camera"),
			("TargetHealthBar", "Texture", "UITexture"), ("TargetHealthBar", "HealthBar", "UIWidget"), ("TargetHealthBar", "HealthBar/Name", "UILabel"), ("TargetHealthBar", "HealthBar/Multiplier", "UILabel"),
			("TargetHealthBar", "HealthBar/Health", "UISprite"), ("TargetHealthBar", "HealthBar/HealthDiff", "UISprite"), ("TargetHealthBar", "HealthBar/HealthBG", "UISprite"),
			("ChaosForestUI", "restartPopup/Area/Text", "UILabel"), ("ChaosForestUI", "restartPopup/Area/Cash", "UILabel"), ("ChaosForestUI", "restartPopup/OKButton", "UIButton"),
			("ChaosForestUI", "restartPopup/CancelButton", "UIButton"), ("ChaosForestUI", "clearPopup/Title", "UILabel"), ("ChaosForestUI", "clearPopup/Area/Time", "UILabel"), ("ChaosForestUI", "clearPopup/Button", "UIButton"),
			("ChaosForestUI", "clearPopup/Area/grid", "UIGrid"), ("ChaosForestUI", "clearPopup/Area/grid/0", "RewardSlot"), ("ChaosForestUI", "clearPopup/Area/grid/1", "RewardSlot"),
			("ChaosForestUI", "failPopup/Label", "UILabel"), ("ChaosForestUI", "failPopup/Area/Time", "UILabel"), ("ChaosForestUI", "failPopup/Area/FreeBuff", "ToolTip"), ("ChaosForestUI", "failPopup/Button", "UIButton"),
			("ChaosForestUI", "waveNotice/Label01", "UILabel"), ("ChaosForestUI", "waveNotice/Label02", "UILabel"),
			("TreasureHunterUI", "score/Label", "UILabel"), ("TreasureHunterUI", "PopupEnd/time", "UILabel"),
			("Result", "Win", "UIPlaySound"), ("Result", "Win/Stars", ""), ("Result", "InfoArea/UserInfo/LevelBar", "UISlider ResultLevelExp"), ("Result", "InfoArea/MasterInfo", ""), ("Result", "InfoArea/MissionBox", ""),
			("Result", "InfoArea/Reward/Gold/Label", "UILabel"), ("Result", "InfoArea/Reward/Item", ""),
			("ResultOAD", "Win", "UIPlaySound"), ("ResultOAD", "Win/Stars", ""), ("ResultOAD", "Lose", "UIPlaySound"),
			("Result", "Lose", "UIPlaySound"), ("Result", "ContentsGuide/Info/Core", "LevelLimitter"), ("Result", "ContentsGuide/Info/Property", "LevelLimitter"), ("Result", "ContentsGuide/Info/Rune", "LevelLimitter"),
			("MasterSetting", "skinItemPrefab", "SkinListItem UIButton"), ("Coma.OutGame.MasterInfo", "MasterSetting/info/NextCharacter/prev", "UIButton"), ("Coma.OutGame.MasterInfo", "MasterSetting/info/NextCharacter/next", "UIButton"),
			("RelationshipPopup", "StarTabButton", "UIToggle"), ("PopupMasterMemories", "Window/Portrait/Texture", "UISprite"), ("PopupMasterMemories", "Window/Portrait/GradeStars", "GradeStars"),
			("PopupMasterMemories", "Window/Info/Name", "UILabel"), ("PopupMasterMemories", "Window/Info/Parts", "UISlider"), ("PopupMasterMemories", "Window/Info/Parts/Label", "UILabel"),
			("PopupMasterGradeUp", "Portrait/PrevSlot/Texture", "UISprite"), ("PopupMasterGradeUp", "Portrait/PrevSlot/GradeStars", "GradeStars"), ("PopupMasterGradeUp", "Portrait/NextSlot/Texture", "UISprite"),
			("PopupMasterGradeUp", "Portrait/NextSlot/GradeStars", "GradeStars"), ("PopupMasterGradeUp", "Stat/Grid", "UIGrid"),
			("Coma.OutGame.MasterInfo", "itemPrefab", "MasterListItem BoxCollider"), ("MasterListItem", "portrait", "UISprite"), ("MasterListItem", "selected", ""), ("MasterListItem", "placed", ""), ("MasterListItem", "piece/Slider", "UISprite"),
			("ArenaResult", "main/TeamB/score", "UILabel"), ("ArenaResult", "main/TeamB/lv", "UILabel"), ("ArenaResult", "main/TeamB/name", "UILabel"), ("ArenaResult", "main/TeamB/1", ""), ("ArenaResult", "main/TeamB/2", ""), ("ArenaResult", "main/TeamB/3", ""),
		}.Concat(Enumerable.Range(0, 10).Select(i => ("ItemAcquirePopup", "slots/" + i, ""))).Concat(Enumerable.Range(0, 5).Select(i => ("MasterListItem", "stars/" + i, "UISprite")))
			// An item's info as the pop-ups and the comparison show it; the enhance pop-up's four materials.
			.Concat(new[] { ("ItemCompareTooltip", "info"), ("PopupEnhance", "window/Section1"), ("PopupGrow", "window/Section1"), ("PopupSell", "window/Section1"), ("PopupSelectSell", "scrollview/__UI_ItemRenderer") }
				.SelectMany(i => new[] { ("ItemFrame/ItemTexture", "UISprite"), ("ItemFrame/ItemBG", "UISprite"), ("ItemStars", "GradeStars"), ("ItemName", "UILabel"), ("ItemAbility/grid", "AbilityGrid") }.Select(c => (i.Item1, i.Item2 + "/" + c.Item1, c.Item2))))
			.Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { ("PopupEnhance", "window/Section3/Materials/" + i + "/Texture", "UISprite"), ("PopupEnhance", "window/Section3/Materials/" + i + "/Label", "UILabel") }))
		.Concat(Enumerable.Range(0, 28).Select(i => ("AttendanceNormal", "__UI_Grid/" + i, "AttendanceItem"))).Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { ("RewardResult", "__UI_RewardSlotEffectGrid/" + i, ""), ("RewardResult", "__UI_RewardSlotGrid/" + i, "RewardSlot") }))
		.Concat(Enumerable.Range(1, 6).SelectMany(i => new[] { ("ItemUpgradeResultPopup", "Items/" + i, "ItemButton BoxCollider"), ("ItemUpgradeResultPopup", "Items/" + i + "/slotTooltip/window", "UISprite"), ("ItemUpgradeResultPopup", "Levelups/" + i + "/Effect_MaxGrowth", ""), ("ItemUpgradeResultPopup", "Levelups/" + i + "/Label", "UILabel") })).ToArray();

		// The child UIs that a scene lists to be initialized (SceneBase.__UI_childUIs), in order: the scene, the path under
		// it, the UI's class. The friend scene's tab contents are named after their tab.
		static readonly (string scene, string path, string cls)[] ChildUIs =
		{
			("Friend", "GameFriend", "ContentFriend"), ("Friend", "InviteSend", "ContentSent"), ("Friend", "InviteReceive", "ContentReceived"),
			("Friend", "GameFriendSearch", "Coma.OutGame.Friend.ContentSearch"), ("Friend", "KakaoFriend", "ContentKakaoFriend"), ("Friend", "KakaoFriendInvite", "ContentKakaoFriendInvite"),
			("Guild", "GameObject_Search", "Coma.OutGame.Guild.ContentSearch"), ("Guild", "GameObject_Create", "ContentCreate"), ("Guild", "GameObject_Guild", "ContentGuild"),
			("Guild", "GameObject_Guild/MyBuff", "ContentGuildMyBuff"), ("Guild", "GameObject_Log", "ContentLog"), ("Guild", "GameObject_Config", "ContentConfig"),
			("Guild", "GuildInfo", "PopUpGuildInfo"), ("Guild", "TextEdit", "PopUpGuildTextEdit"), ("Guild", "MemberMenu", "ContentConfigMemberMenu"),
			("Guild", "ItemSell", "PopUpItemSell"), ("Guild", "ManyItemsSelector", "PopUpManyItemsSelector"),
			("MasterInfo", "PopupTranscendenceAbilitySelect", "PopupTranscendenceAbilitySelect"),
			("Rune", "RuneEquipped", "RuneEquipped"), ("Rune", "RuneLarge", "RuneLarge"), ("Rune", "RuneDetail", "RuneDetail"), ("Rune", "RuneEnchant", "RuneEnchant"), ("Rune", "RuneEnchantSuccess", "RuneEnchantSuccess"),
			("ArenaRank", "Formation", "Coma.OutGame.ArenaRank.Formation"), ("ArenaRank", "SkillOrderSetting", "Coma.OutGame.ArenaRank.SkillOrderSetting"), ("ArenaRank", "GradeInfo", "Coma.OutGame.ArenaRank.GradeInfo"),
			("ArenaRank", "RecentRecord", "Coma.OutGame.ArenaRank.RecentRecord"), ("ArenaRank", "RewardInfo", "Coma.OutGame.ArenaRank.RewardInfo"),
			("Rune", "RuneEnchantFail", "RuneEnchantFail"), ("Rune", "RuneDisassemble", "RuneDisassemble"), ("Rune", "RuneDisassembleResult", "RuneDisassembleResult"), ("Rune", "RuneSlotBuy", "RuneSlotBuy"), ("Rune", "RuneEffect", "RuneEffect"),
		};

		// The child UIs that a scene stores inactive: its pop-ups (and the OAD card list), whose Initialize turns them on to wake them.
		static readonly string[] StoredInactive =
		{
			"PopUpGuildInfo", "PopUpGuildTextEdit", "ContentConfigMemberMenu", "PopUpItemSell", "PopUpManyItemsSelector",
			"RuneDetail", "RuneEnchant", "RuneEnchantSuccess", "RuneEnchantFail", "RuneDisassemble", "RuneDisassembleResult", "RuneSlotBuy", "RuneEffect",
			"Coma.OutGame.Mine.HourChoice", "PopupStage", "CardList", "PopUpMatching", "PopUpMatchingResult", "PopUpInfoUnit", "PopUpMyInfo", "PopUpRewardReceive", "PopUpInfoMaster", "PopUpHelp",
			"Formation", "SkillOrderSetting", "GradeInfo", "RecentRecord", "RewardInfo", "SlotBuy",
		};

		// Inspector arrays that the scenes and prefabs fill: the owner's class, the array field (a path through nested
		// values), how many elements (children
		// named after the field and their index, each holding the element's class and these components; a child of that
		// name that Parts adds is the element; where the engine has filled the array, its elements get these components).
		static readonly (string owner, string field, int count, string components)[] Arrays =
		{
			("Mail", "__UI_RewardSlot", 5, ""), ("GameSetting", "uiElements.coupon.UIInput_Text", 4, ""), ("Mission", "__UI_TabButtonArray", 3, "UIToggle"), ("MissionListItem", "__UI_RewardSlot", 3, ""),
			("Mine", "__UI_childUIs", 1, ""), ("Mine", "mineAttribute.advices", 2, ""), ("WarriorPerform", "__UI_childUIs", 5, ""),
			("ContentGuildMyBuff", "uiElements.buffSlotList", 5, ""), ("PopUpManyItemsSelector", "uiElements.Array_Buttons", 7, ""),
			("UserListItem", "__UI_Label_Grade", 5, ""), ("UserListItem", "__UI_GradeSpriteName", 5, ""), ("UserListItem", "__UI_RankingSpriteName", 3, ""),
			("UserListItem", "__UI_Texture_Master", 3, ""), ("RankingInfo", "__UI_Label_Grade", 5, ""),
			("GradeInfo", "__UI_Label_GradeName", 5, ""), ("GradeInfo", "__UI_Label_GradeInfo", 5, ""),
			("ArenaNormal", "__UI_UserListItemArray", 4, ""), ("ListItem", "uiElements.RankingBGSpriteName", 4, ""),
			("AbyssNest", "__UI_DifficultyButtonArray", 4, "UIButton"), ("AbyssNest", "__UI_MasterSlotArray", 6, "UIButton"),
			("OAD", "__UI_childUIs", 11, ""),
			("RuneEquipped", "__UI_RuneSlot1_Array", 7, "UIButton"), ("RuneDetail", "__UI_RuneSlot_Array", 6, "UIButton"),
		};

		// Inspector fields that the scenes and prefabs fill beyond what the engine gives: the owner class, the field (a
		// path through [Serializable] values), and for an array its elements: component classes, each on a new child
		// named after it (Class*n: n of them, numbered from 1), or a count of plain values; for a reference, the
		// subclass that the object named after the field holds in its place.
		static readonly (string owner, string field, string elements)[] Fields =
		{
			("SelectChapter", "__UI_childUIs", "PopupStage MasterSelect"), ("SelectChapter", "uiElements.Array_ColorByDifficulty", "1"),
			("StageItemGroup", "uiElements.stageItemList", "StageItem*6"), ("StageItemGroup", "uiElements.stageItemLinkerList", "StageItemLinker*5"),
			("StageButtonNormal", "uiElements2.spriteNames", "7"), ("PopupStage", "resetMsgBox", "MessageBoxOld"), ("ChaosForest", "buyBuffPopup", "MessageBoxOld"), ("MasterSelect", "uiElements.Prefab_SelectMasterPopUp", "SelectMasterPopup"),
			("Coma.OutGame.MasterInfo", "uiElements.Prefab_SelectMasterPopUp", "SelectMasterPopup"), ("PopupTranscendenceAbilitySelect", "uiElements.list_item", "PopupTranscendenceAbilityItem*6"),
			("TargetHealthBar", "colorArray", "3"),
			("Coma.OutGame.OAD.MainUI", "uiElements.storePopupPrefab", "StorePopup"),
		};

		// What the scenes and prefabs hold beyond their class's inspector references: a UI scene's root is NGUI's
		// UIRoot, and the UIManager prefab comes with it where none runs yet (as SceneManager brings it to a stage);
		// Splash holds the localization text; an additive UI scene's actual root is its popup; the Event scene's menu has
		// an entry a kind of event, its content the panel named after it; the message box's buttons carry the UIEventTrigger
		// it hangs its handlers on.
		static void Building(GameObject go)
		{
			// In Unity, a scene's or prefab's objects, components and inspector values are read
			// from its serialized data. Here, missing objects and references are made by code, so
			// the waits, durations, groups and names set below are constants of this code, not
			// values read from the game's scenes.
			BuildBattle(go);
			if (go.GetComponent<SceneBase>() != null)
			{
				go.AddComponent<UIRoot>();
				if (Object.FindObjectOfType<UIManager>() == null)
					Object.Instantiate(Resources.Load("UIManager"));
			}
			if (go.GetComponent<Splash>() is Splash splash)
				splash.localization = Resources.Load<TextAsset>("Localization");
			if (go.GetComponent<AdditiveUIRoot>() is AdditiveUIRoot additive)
			{
				AdditiveUIActualRoot actual = additive.uiElements.additiveUIActualRoot;
				actual.name = AdditiveRoots.FirstOrDefault(a => a.scene == go.name).root ?? go.name;
				actual.uiElements.Array_childUIList = AdditiveUIs.First(a => a.scene == go.name).cls.Split(' ').Select((cls, i) => (ZENMETORContainerBase)Host.AddComponent(i == 0 ? actual.gameObject
					: new GameObject(cls) { transform = { parent = actual.transform } }, typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == cls && typeof(ZENMETORContainerBase).IsAssignableFrom(t)))).ToArray();
			}
			foreach (Coma.OutGame.Event.EventMain events in go.GetComponentsInChildren<Coma.OutGame.Event.EventMain>(true))
				events.__UI_MenuDataArray = Enum.GetValues<Coma.OutGame.Event.EventMenuType>().Where(type => type >= 0).Select(type => new Coma.OutGame.Event.MenuData { type = type, icon = type.ToString(), content = Host.AddComponent(
					new GameObject(type.ToString()) { transform = { parent = events.transform } }, typeof(SceneBase).Assembly.GetType("Coma.OutGame.Event.Content" + type)).gameObject }).ToArray();
			if (go.GetComponentInChildren<ItemAcquirePopup>(true) is ItemAcquirePopup acquire)
				Host.AddComponent(acquire.itemAttributes.prefab, typeof(Coma.Game.GUI.RewardSlot));
			// The relationship pop-up's three related masters; the master memories' grade-up pop-up, and its wait of two
			// seconds after each master.
			foreach (RelationshipPopup relation in go.GetComponentsInChildren<RelationshipPopup>(true))
				relation.uiElements.relatedMasters = Enumerable.Range(1, 3).Select(i => Child<RelatedMaster>(relation.transform, "RelatedMaster" + i, "")).ToList();
			foreach (PopupMasterMemories memories in go.GetComponentsInChildren<PopupMasterMemories>(true))
			{
				Host.AddComponent(memories.attributes.popupGrade, typeof(PopupMasterGradeUp));
				memories.attributes.waitTime = 2f;
			}
			foreach (ChargeVIPPopup vip in go.GetComponentsInChildren<ChargeVIPPopup>(true))
				vip.attritbues.levelupDuration = 1f;
			foreach (ContentsGuide guide in go.GetComponentsInChildren<ContentsGuide>(true))
			{
				// The row that the guide's list copies is not one of its rows, which the guide drops as it wakes.
				guide.scrollView.__UI_ItemRenderer.transform.SetParent(guide.transform, false);
				guide.scrollView.__UI_ItemRenderer.SetActive(false);
			}
			// The server list's category tabs are one group of toggles, in a scroll view.
			foreach (ServerListPopup servers in go.GetComponentsInChildren<ServerListPopup>(true))
			{
				Part(servers.transform, "categoryPrefab", "UIToggle").GetComponent<UIToggle>().group = 1;
				servers.attributes.category.transform.SetParent(Part(servers.transform, "categoryScrollView", "UIScrollView").transform, false);
			}
			if (go.GetComponent<PickMaster>() is PickMaster pick)
				Prologue(pick);
			if (go.name == "Theme1")
				Village(go.transform);
			// The master list's rows and a master's skins are made from their item prefabs; a toggle a kind of master filters it, all of them at the start.
			if (go.GetComponent<Coma.OutGame.MasterInfo>() is Coma.OutGame.MasterInfo masters)
			{
				Part(go.transform, "MasterList/scrollview", "Coma.UI.Component.SBBUIScrollView").GetComponent<Coma.UI.Component.SBBUIScrollView>().__UI_ItemRenderer = masters.itemPrefab;
				MasterSetting setting = Part(go.transform, "MasterSetting", "MasterSetting").GetComponent<MasterSetting>();
				setting.skinScrollView.__UI_ItemRenderer = setting.skinItemPrefab;
				MasterGrowth(setting);
				foreach (MasterType type in Enum.GetValues<MasterType>())
				{
					UIToggle toggle = Part(go.transform, "MasterList/Frame/category/" + type, "UIButton UIToggle").GetComponent<UIToggle>();
					(toggle.group, toggle.startsActive) = (1, type == MasterType.None);
					EventDelegate.Set(toggle.onChange, masters.OnFilter);
				}
			}
			if (go.GetComponent<Lobby>() is Lobby lobby)
				lobby.uiElements.fixedChargeAlarm.attributes.type = FixedChargeAlarm.Type.Monthly;
			foreach (AccountInfoPopup info in go.GetComponentsInChildren<AccountInfoPopup>(true))
			{
				info.nicknameChangePopup.nicknameChangeConfirm = info.nicknameChangeConfirm;
				info.nicknameChangeConfirm.nicknameChangePopup = info.nicknameChangePopup;
			}
			if (go.GetComponent<MessageBoxNew>() != null)
				foreach (UIButton button in go.GetComponentsInChildren<UIButton>(true))
					button.gameObject.AddComponent<UIEventTrigger>();
			if (go.GetComponent<SceneBase>() is SceneBase scene && ChildUIs.Any(c => c.scene == go.name))
				scene.__UI_childUIs = ChildUIs.Where(c => c.scene == go.name).Select(c => Part(go.transform, c.path, c.cls).GetComponent<ZENMETORContainerBase>()).ToArray();
			// The friend scene's tabs: each button, with its toggle, in the tab grid, named after the tab as its content is.
			if (go.GetComponent<Coma.OutGame.Friend.Friend>() is Coma.OutGame.Friend.Friend friend)
				friend.uiElements.Array_TabData = Enum.GetValues<Coma.OutGame.Friend.Friend.TabType>().Skip(1).Select(t => new Coma.OutGame.Friend.Friend.TabData { tabType = t,
					tabButton = Part(friend.uiElements.Grid_TabButton.transform, t.ToString(), "UIButton UIToggle").GetComponent<UIButton>(), tabContent = go.transform.Find(t.ToString()).gameObject }).ToArray();
			if (go.GetComponentInChildren<Coma.OutGame.Friend.ContentKakaoFriendInvite>(true) is Coma.OutGame.Friend.ContentKakaoFriendInvite invite)
			{
				Part(invite.uiElementsReward.ScrollView.transform, "__UI_ItemRenderer", "ContentKakaoFriendInviteRewardListItem");
				Part(invite.uiElementsFriend.ScrollView.transform, "__UI_ItemRenderer", "ContentKakaoFriendInviteFriendListItem");
			}
			if (go.GetComponent<Equipment>() is Equipment equipment)
				Equipment(equipment);
			foreach (MonoBehaviour owner in go.GetComponentsInChildren<MonoBehaviour>(true))
				FillFields(owner);
			foreach (Transform owner in go.GetComponentsInChildren<Transform>(true))
				foreach (var (name, path, components) in Parts)
					if (owner.name == name || owner.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == name || c.GetType().FullName == name))
						Part(owner, path, components);
			// The chat waits three seconds between lines; its tabs are one group.
			foreach (Chat chat in go.GetComponentsInChildren<Chat>(true))
			{
				chat.attribute.chatDelay = 3f;
				foreach (UIToggle tab in chat.GetComponentsInChildren<UIToggle>(true))
					tab.group = 2;
			}
			// The OAD map areas' spawn point places, and the card list's tab per placement type.
			foreach (Coma.OutGame.OAD.MapArea area in go.GetComponentsInChildren<Coma.OutGame.OAD.MapArea>(true))
				area.uiElements.Array_SpawnPoint = Enumerable.Range(0, 4).Select(i => Part(area.transform, "SpawnPoint" + i, "")).ToArray();
			if (go.GetComponentInChildren<Coma.OutGame.OAD.CardList>(true) is Coma.OutGame.OAD.CardList cards)
				cards.uiElements.Array_UITabContent = Enum.GetValues<Coma.OutGame.OAD.PlacementType>().Select(t => new Coma.OutGame.OAD.CardList.UITabContent { placementType = t,
					TabButton = Part(cards.transform, t + "Tab", "UIButton UIToggle").GetComponent<UIButton>(), GameObject_ContentRoot = Part(cards.transform, t.ToString(), ""),
					ScrollView = Part(Part(cards.transform, t + "/ScrollView", "SBBUIScrollView").transform, "__UI_ItemRenderer", "CardListItem" + t).GetComponentInParent<Coma.UI.Component.SBBUIScrollView>() }).ToArray();
			// The OAD main UI, which the scene's child UIs hold, has its inspector fields too.
			if (go.GetComponentInChildren<Coma.OutGame.OAD.MainUI>(true) is Coma.OutGame.OAD.MainUI oadMain)
				FillFields(oadMain);
			if (go.GetComponentInChildren<Coma.OutGame.OAD.PopUpMyInfo>(true) is Coma.OutGame.OAD.PopUpMyInfo myInfo)
				myInfo.uiElements.Array_TabData = new[] { ("LogDefense", "LogDefense"), ("LogOffense", "LogOffense"), ("Ranking", "LogRanking"), ("RewardInfo", "RewardInfo") }.Select(t =>
					new Coma.OutGame.OAD.PopUpMyInfo.TabData { tabType = Enum.Parse<Coma.OutGame.OAD.PopUpMyInfo.TabType>(t.Item1), tabButton = Part(myInfo.transform, t.Item1 + "Tab", "UIButton UIToggle").GetComponent<UIButton>(),
						tabContent = Part(Part(myInfo.transform, t.Item1, "PopUpMyInfo" + t.Item2).transform, "ScrollView/__UI_ItemRenderer", "PopUpMyInfo" + t.Item2 + "ListItem").transform.parent.parent.gameObject }).ToArray();
			// The core enhance pop-up's grades before and after: a slot with its grade stars, the description in its scroll view.
			foreach (CoreEnhancePopup enhance in go.GetComponentsInChildren<CoreEnhancePopup>(true))
				enhance.attributes = Enumerable.Range(0, 2).Select(i => new CoreEnhancePopup.Attributes { slot = Part(enhance.transform, "slot" + i + "/GradeStars", "").transform.parent.gameObject,
					description = Part(enhance.transform, "scrollView" + i + "/description", "UILabel").GetComponent<UILabel>(), scrollView = Part(enhance.transform, "scrollView" + i, "UIScrollView").GetComponent<UIScrollView>() }).ToArray();
			// The extra stage list's solo toggle is on, in the group that the list reads.
			if (go.GetComponent<SelectExtraStage>() is SelectExtraStage extra && extra.transform.Find("RaidStageList/GameOption/SoloPlay").GetComponent<UIToggle>() is UIToggle solo)
				(solo.group, solo.startsActive) = (1, true);
			FillArrays(go);
			foreach (ZENMETORContainerBase child in go.GetComponent<SceneBase>()?.__UI_childUIs ?? new ZENMETORContainerBase[0])
				if (child != null && (StoredInactive.Contains(child.GetType().Name) || StoredInactive.Contains(child.GetType().FullName)))
					child.gameObject.SetActive(false);
		}

		// The object at the path under the owner, made where missing, with these components.
		static GameObject Part(Transform owner, string path, string components)
		{
			Transform at = owner;
			foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
				at = at.Find(part) ?? new GameObject(part) { transform = { parent = at } }.transform;
			foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				Host.AddComponent(at.gameObject, Class(component));
			return at.gameObject;
		}

		static Type Class(string name) => typeof(UILabel).Assembly.GetType(name) ?? typeof(Component).Assembly.GetType("UnityEngine." + name) ?? typeof(SceneBase).Assembly.GetType(name) ?? typeof(SceneBase).Assembly.GetTypes().First(t => t.Name == name);

		static void FillFields(Component owner)
		{
			foreach (var (name, field, elements) in Fields)
				if (owner.GetType().Name == name || owner.GetType().FullName == name)
					SetField(owner, field.Split('.'), 0, (type, old) => Value(owner.transform, type, elements, old as Object));
		}

		static object Value(Transform owner, Type type, string elements, Object old)
		{
			if (int.TryParse(elements, out int count))
				return Array.CreateInstance(type.GetElementType(), count);
			if (type.IsArray)
				return Elements(owner, type.GetElementType(), elements);
			GameObject was = old as GameObject ?? (old as Component)?.gameObject;
			string name = was?.name;
			if (was != null)
				Object.DestroyImmediate(was);
			// A prefab reference is the prefab that Resources holds for that class.
			if (type == typeof(GameObject))
				return Resources.Load<GameObject>(elements);
			Component c = (Component)Elements(owner, type, elements).GetValue(0);
			c.gameObject.name = name ?? c.gameObject.name;
			return c;
		}

		static Array Elements(Transform owner, Type type, string elements)
		{
			var list = elements.Split(' ').SelectMany(e => e.Split('*') is [string c, string n] ? Enumerable.Range(1, int.Parse(n)).Select(i => (c, c + i)) : new[] { (e, e) }).ToArray();
			Array array = Array.CreateInstance(type, list.Length);
			for (int i = 0; i < list.Length; i++)
			{
				GameObject child = new GameObject(list[i].Item2) { transform = { parent = owner } };
				Component c = Host.AddComponent(child, Class(list[i].Item1));
				foreach (MonoBehaviour inner in child.GetComponentsInChildren<MonoBehaviour>(true))
					FillFields(inner);
				array.SetValue(c, i);
			}
			return array;
		}

		// Sets a field through a path of fields, boxed structs written back on the way out.
		static object SetField(object target, string[] path, int at, Func<Type, object, object> value)
		{
			var f = target.GetType().GetField(path[at], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			f.SetValue(target, at == path.Length - 1 ? value(f.FieldType, f.GetValue(target)) : SetField(f.GetValue(target), path, at + 1, value));
			return target;
		}

		static void FillArrays(GameObject go)
		{
			foreach (MonoBehaviour owner in go.GetComponentsInChildren<MonoBehaviour>(true))
				foreach (var (name, path, count, components) in Arrays)
					if (owner.GetType().Name == name && Value(owner, path) is Array found)
					{
						Type type = found.GetType().GetElementType();
						string field = path.Split('.').Last();
						if (found.Length > 0)
						{
							foreach (Component element in found)
								foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
									Host.AddComponent(element.gameObject, Class(component));
							continue;
						}
						Array items = Array.CreateInstance(type, count);
						for (int i = 0; i < count; i++)
						{
							if (type == typeof(string))
							{
								items.SetValue(field + i, i);
								continue;
							}
							GameObject item = owner.transform.Find(field + i)?.gameObject ?? new GameObject(field + i);
							item.transform.SetParent(owner.transform, false);
							items.SetValue(type == typeof(GameObject) ? item : item.GetComponent(type) ?? Host.AddComponent(item, type), i);
							foreach (string component in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
								Host.AddComponent(item, Class(component));
							FillArrays(item);
						}
						SetValue(owner, path, items);
					}
		}

		// The master screen's overview panel (its skills, kind, colour, name, common parts, level, exp, grade, parts and stat
		// grids) and combat power, and its pop-ups as their prefabs hold them: the level-up's portrait, level bar (counting
		// up over a second) and its total, a potion item a kind of potion (tapped, it goes into a slot), four slots (tapped,
		// the potion goes back) and OK; the common parts pop-up's window; the item level-up result's item slots and levels.
		static void MasterGrowth(MasterSetting setting)
		{
			Transform panel = Part(setting.transform, "info/category/contents/overviewpanel", "").transform;
			foreach (Coma.OutGame.SkillButton.Type type in new[] { Coma.OutGame.SkillButton.Type.activeSkill01, Coma.OutGame.SkillButton.Type.activeSkill02, Coma.OutGame.SkillButton.Type.activeSkill03 })
				Child<Coma.OutGame.SkillButton>(panel, "Skill/" + type, "").type = type;
			Child<Transform>(panel, "master", "", "type UISprite", "name UILabel", "CommonParts UILabel", "level UILabel", "exp UISlider", "parts/slider UISlider", "parts/Label UILabel", "UseButton UIButton");
			Child<GradeStars>(panel, "master/stargrade", "", Enumerable.Range(1, 5).Select(i => i + " UISprite").ToArray());
			Child<Transform>(panel, "Stat/scroll_view", "", "basic_grid UIGrid AbilityGrid", "advanced_grid UIGrid AbilityGrid");
			Part(panel, "CharacterColorBack/bg", "UISprite");
			Part(setting.transform, "info/CombatPower/Value", "UILabel");
			EventDelegate.Set(panel.Find("master/UseButton").GetComponent<UIButton>().onClick, setting.OnCommonPartsUseClick);

			PopupMasterLevelUp levelUp = setting.popupLevelUp;
			Part(levelUp.attributes.levelup.transform, "", "UISlider");
			Part(levelUp.attributes.levelup.transform, "Total", "UILabel");
			levelUp.attributes.levelup.attributes.levelupDuration = 1f;
			Part(levelUp.attributes.portrait, "", "UISprite");
			foreach (int sid in new[] { 501, 502 })
			{
				LevelUpPotionItem item = Child<LevelUpPotionItem>(levelUp.transform, "Potions/" + sid, "UIButton", "Texture UISprite", "Amount UILabel");
				item.itemSID = sid;
				EventDelegate.Set(item.GetComponent<UIButton>().onClick, () => levelUp.OnClickPotionItem(item));
			}
			for (int i = 1; i <= 4; i++)
			{
				LevelUpPotionSlot slot = Child<LevelUpPotionSlot>(levelUp.transform, "Slots/" + i, "UIButton", "Texture UISprite");
				EventDelegate.Set(slot.GetComponent<UIButton>().onClick, () => levelUp.OnClickPotionSlot(slot));
			}
			EventDelegate.Set(Part(levelUp.transform, "OK", "UIButton").GetComponent<UIButton>().onClick, levelUp.OnClickOK);

			PopupCommonParts common = setting.popupCommonParts;
			Child<Transform>(common.transform, "Window", "", "Info/Description UILabel", "Info/Owned UILabel", "Info/CommonParts UILabel", "Info/UseButton UIButton", "Info/Name UILabel",
				"Info/Parts UISlider", "Info/Parts/Masterpiece/Label UILabel", "Portrait/Texture UISprite", "Portrait/GradeStars GradeStars");
			EventDelegate.Set(common.transform.Find("Window/Info/UseButton").GetComponent<UIButton>().onClick, common.OnButtonClick);
		}

		// The prologue's scene: the village it shows, the two slot buttons (named after their slot), the candidates (named
		// after their master).
		static void Prologue(PickMaster pick)
		{
			pick.theme = "Game/Lobby/Theme1";
			pick.slots = new[] { "1", "2" }.Select(slot => Child<UIButton>(pick.transform, slot, "")).ToArray();
			PickMaster.InfoAttributes info = pick.infoAttribute;
			info.candidates = new[] { "1001", "1002", "1003" }.Select(sid => Child<UIButton>(pick.transform, sid, "UIToggle", "Texture UITexture", "MasterName UILabel")).ToArray();
			pick.infoAttribute = info;
		}

		// The village theme (the lobby's and the prologue's) holds the camera with its path (overview, then a point a slot).
		static void Village(Transform theme)
		{
			Child<Camera>(theme, "Main Camera", "").gameObject.tag = "MainCamera";
			iTweenPath path = Child<iTweenPath>(theme, "CameraPath", "");
			path.pathName = "CameraPath";
			path.nodes.AddRange(new[] { Vector3.zero, -Vector3.right, Vector3.up, Vector3.right });
		}

		// The equipment scene: its slots are equipment buttons of the six gear types in slot order; the inventory's rows,
		// the fusion panel's five slots (numbered from 1), its failure's four recoverable materials and the results'
		// items are item buttons (a slot's tap is its OnItemClick), the fusion's confirm button fuses, the fusion's result,
		// failure and recovery question (a MessageBoxOld) are closed; the sort pop-up's toggles are named after the gear
		// type that they filter or the key that they sort by.
		static void Equipment(Equipment equipment)
		{
			for (int i = 0; i < equipment.equipSlots.Length; i++)
				(equipment.equipSlots[i].itemButtonType, equipment.equipSlots[i].slotType) = (ItemButton.ItemButtonType.Equipment, (CommonDataClass.ItemType)(i + 1));
			Part(equipment.inventory.transform, "__UI_ItemRenderer", "ItemButton UIButton");
			for (int i = 1; i <= 5; i++)
				Part(equipment.synthesisPanel.transform, "Slots/" + i, "ItemButton");
			foreach (ItemButton slot in equipment.equipSlots.Concat(equipment.synthesisPanel.transform.Find("Slots").GetComponentsInChildren<ItemButton>()))
				EventDelegate.Set(slot.gameObject.AddComponent<UIButton>().onClick, slot.OnItemClick);
			for (int i = 0; i < 4; i++)
				Part(equipment.synthesisPanel.popupSynthesisFail.recoveryAttributes.grid.transform, i.ToString(), "ItemButton");
			foreach (ItemResult result in equipment.GetComponentsInChildren<ItemResult>(true))
				Part(result.transform, "EquipItem", "ItemButton");
			PopupSynthesisFail fail = equipment.synthesisPanel.popupSynthesisFail;
			PopupSynthesisFail.RecoveryAttributes recovery = fail.recoveryAttributes;
			Object.DestroyImmediate(recovery.confirm.gameObject);
			recovery.confirm = Part(fail.transform, "confirm", "MessageBoxOld").GetComponent<MessageBox>();
			fail.recoveryAttributes = recovery;
			foreach (PopupBase popup in new PopupBase[] { recovery.confirm, fail, equipment.synthesisPanel.popupSynthesisResult })
				popup.gameObject.SetActive(false);
			EventDelegate.Set(equipment.synthesisPanel.confirmButton.onClick, equipment.synthesisPanel.OnSynthesisClick);
			ItemSortPopup.Attributes sort = equipment.popupSort.attributes;
			sort.typeToggle = new[] { "weapon", "helmet", "armor", "jewelry", "special_weapon", "relic" }.Select(t => Part(equipment.popupSort.transform, t, "UIToggle").GetComponent<UIToggle>()).ToArray();
			sort.sortToggle = new[] { "lv_l", "grade_l" }.Select(t => Part(equipment.popupSort.transform, t, "UIToggle").GetComponent<UIToggle>()).ToArray();
			equipment.popupSort.attributes = sort;
		}

		// A child holding T and these components, and grandchildren ("name component...") holding theirs.
		static T Child<T>(Transform parent, string name, string components, params string[] children) where T : Component
		{
			GameObject go = Part(parent, name, components);
			foreach (string child in children)
				Part(go.transform, child.Split(' ')[0], string.Join(" ", child.Split(' ').Skip(1)));
			return go.GetComponent<T>() ?? (T)Host.AddComponent(go, typeof(T));
		}

		static object Value(object owner, string path) => path.Split('.').Aggregate(owner, (o, f) => o?.GetType().GetField(f)?.GetValue(o));

		// Sets a field through nested values, writing each struct back into its holder.
		static void SetValue(object owner, string path, object value)
		{
			int dot = path.IndexOf('.');
			FieldInfo f = owner.GetType().GetField(dot < 0 ? path : path.Substring(0, dot));
			if (dot < 0)
				f.SetValue(owner, value);
			else
			{
				object inner = f.GetValue(owner);
				SetValue(inner, path.Substring(dot + 1), value);
				f.SetValue(owner, inner);
			}
		}


		// Where the tap of a click lands, when not on the object's position.
		static Vector3? tapAt;

		// Runs one typed command; false on quit.
		public static bool Command(string line)
		{
			// The command, the path (in double quotes where a name holds a space) and the rest of the line.
			Match m = Regex.Match(line, "^(\\S+)\\s*(\"[^\"]*\"|\\S*)\\s*(.*)$");
			string[] words = new[] { m.Groups[1].Value, m.Groups[2].Value.Trim('"'), m.Groups[3].Value }.Where(w => w.Length > 0).ToArray();
			tapAt = null;
			// A Unity player takes clicks from its input devices. Here a click names an object by
			// path instead. When no object has that path, the click may make a new UIButton wired
			// to a public method (Button), or tap a label where it shows a given text (Link). A
			// Unity scene does neither.
			GameObject target = words.Length > 1 ? Host.Find(words[1]) ?? (words[0] == "click" ? Button(words[1]) ?? Link(words[1]) : null) : null;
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
					// A tap on an object of the world (a collider outside the UI) falls through the UI to the scene's root,
					// whose ray hits the object.
					Host.Touched = target;
					if (!UICamera.Click(target.GetComponent<Collider>() != null && target.GetComponentInParent<UIRoot>() == null ? Host.Find(Application.loadedLevelName) : target, tapAt ?? target.transform.position))
						System.Console.WriteLine("[Player] takes no touch: " + words[1]);
					Host.Touched = null;
					break;
				case "type" when target != null && target.GetComponent<UIInput>() != null:
					UIInput input = target.GetComponent<UIInput>();
					input.isSelected = true;
					input.Insert(words.Length > 2 ? words[2] : "");
					break;
				case "enter" when target != null && target.GetComponent<UIInput>() != null:
					target.GetComponent<UIInput>().Submit();
					break;
				case "click":
				case "type":
				case "enter":
					System.Console.WriteLine("[Player] no such object" + (words[0] != "click" ? " with an input" : "") + ": " + (words.Length > 1 ? words[1] : ""));
					return true;
				default:
					System.Console.WriteLine("[Player] commands: click <path> | type <path> <text> | enter <path> | wait <seconds> | show | quit");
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

		// A link that a label shows: "<label path>/<text>" taps the label where it shows that text, when no object has that path.
		static GameObject Link(string path)
		{
			int cut = path.LastIndexOf('/');
			UILabel label = cut > 0 ? Host.Find(path.Substring(0, cut))?.GetComponent<UILabel>() : null;
			tapAt = label?.PositionOf(path.Substring(cut + 1));
			return tapAt != null ? label.gameObject : null;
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
			text.Append(' ', depth * 2).Append(t.name).Append(Host.Nth(t) > 1 ? "#" + Host.Nth(t) : "");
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
