/*
 * Declares the payload types passed through the game's event system, each implementing EventData.
 * Damage, heal and target-health payloads also carry EventNeedsSync, and the actor-bearing ones
 * among them store ID<Actor> values instead of actor references, as the header comment asks. Most
 * are structs copied by value, but a few, such as MasterHit, TowerHit, SetMinimapInfo and
 * StartWave, are classes. Fields such as ActorHeal's reaction and statuses are marked JsonIgnore
 * and are left out when Newtonsoft.Json serializes the event.
 */
using UnityEngine;
using Coma.Game;
using Coma.Game.GUI;
using Coma;
using Network = Coma.Network;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Coma.Game;
#pragma warning disable 0414

namespace Coma.Game.Event
{
	// 구조체 데이터에 이벤트 발생자(Actor가 포함되어 있다면 ID<Actor>형으로 대체해야함, 구조체 배열은 지원하지 않음(ID배열로 우회))
	public struct ActorDamage : EventData, EventNeedsSync
	{
		/// <summary>
		/// Sender and target are kept as ID&lt;Actor&gt;, following the header rule for
		/// actor-carrying structs, so the payload names actors without holding their objects.
		/// </summary>
		public ID<Actor> sender;
		public ID<Actor> target;
		public Power power;

		/// <summary>
		/// Actor arguments are assigned straight to ID&lt;Actor&gt; fields, which compiles only
		/// through an implicit conversion from Actor to ID&lt;Actor&gt;.
		/// </summary>
		public ActorDamage(Actor sender, Actor target, Power power) { this.sender = sender; this.target = target; this.power = power; }
	}

	public struct ActorHeal : EventData, EventNeedsSync
	{
		public ID<Actor> sender;
		public ID<Actor> target;
		public float heal;
		public Power.Flags flags;
        /// <summary>
        /// JsonIgnore drops reaction and statuses from Newtonsoft.Json output, so a serialized heal
        /// carries only sender, target, heal and flags.
        /// </summary>
        [JsonIgnore]
		public AmmoOrder.Reaction reaction;
        [JsonIgnore]
        public StatusOrder[] statuses;
		/// <summary>
		/// The three shorter constructors default flags to None, reaction to Reaction.zero and
		/// statuses to an empty array, so those callers never leave statuses null.
		/// </summary>
		public ActorHeal(Actor sender, Actor target, float heal) {
			this.sender = sender; this.target = target; this.heal = heal;
			this.flags = Power.Flags.None; this.reaction = AmmoOrder.Reaction.zero;
            this.statuses = new StatusOrder[0];
		}
		public ActorHeal(Actor sender, Actor target, float heal, Power.Flags flags) {
			this.sender = sender; this.target = target; this.heal = heal;
			this.flags = flags; this.reaction = AmmoOrder.Reaction.zero;
            this.statuses = new StatusOrder[0];
		}
		public ActorHeal(Actor sender, Actor target, float heal, Power.Flags flags, AmmoOrder.Reaction reaction) {
			this.sender = sender; this.target = target; this.heal = heal;
			this.flags = flags; this.reaction = reaction;
            this.statuses = new StatusOrder[0];
		}
        /// <summary>
        /// Takes statuses as given, so a null or shared array passed here is stored as is.
        /// </summary>
        public ActorHeal(Actor sender, Actor target, float heal, Power.Flags flags, AmmoOrder.Reaction reaction, StatusOrder[] statuses) {
            this.sender = sender; this.target = target; this.heal = heal;
            this.flags = flags; this.reaction = reaction; this.statuses = statuses;
        }
    }

	public struct ActorUnhitable : EventData
	{
		// 슬라이딩 횟수가 끝나고, 슬라이딩 방지 시전을 하는 경우 보내진다.
		public ID<Character> actor;
		/// <summary>
		/// Holds the character as ID&lt;Character&gt;, so only its identity travels with the event.
		/// </summary>
		public ActorUnhitable(Character actor) { this.actor = actor; }
	}

	public struct ActorFatality : EventData
	{
		/// <summary>
		/// Both ends are Character IDs, which is narrower than the Actor IDs used by ActorDamage.
		/// </summary>
		public ID<Character> sender;
		public ID<Character> target;
		public ActorFatality(Character sender, Character target) { this.sender = sender; this.target = target; }
	}

	// 액션 제어
	public struct ActionPaused : EventData
	{
		/// <summary>
		/// Unlike the actor events, this holds the ActorAction object itself and is not marked
		/// EventNeedsSync.
		/// </summary>
		public ActorAction action;
		public ActionPaused(ActorAction action) { this.action = action; }
	}
	public struct ActionResumed : EventData
	{
		public ActorAction action;
		public ActionResumed(ActorAction action) { this.action = action; }
	}

	// 아이템.
	public struct ItemTakenEvent : EventData
	{
		/// <summary>
		/// Stores IDs for both the Master that took the item and the Item itself.
		/// </summary>
		public ID<Master> master;
		public ID<Item> item;
		public ItemTakenEvent(Master master, Item item) { this.master = master; this.item = item; }
	}

	public struct FieldTriggerEvent : EventData
	{
		/// <summary>
		/// Wraps a FieldTrigger.Event value unchanged.
		/// </summary>
		public FieldTrigger.Event trigger;
		public FieldTriggerEvent(FieldTrigger.Event trigger) {  this.trigger = trigger; }
	}

	// 타이틀 인트로 끝남
	public struct IntroEnd : EventData
	{
		/// <summary>
		/// The file and ID of the dialogue tied to the intro's end are copied as given, with no
		/// checks.
		/// </summary>
		public string dialogueFile;
		public string dialogueID;
		public IntroEnd(string dialogueFile, string dialogueID) { this.dialogueFile = dialogueFile; this.dialogueID = dialogueID; }
	}

	// 인게임 시작됨
	public struct GameStart : EventData { public float playTime; public GameStart(float playTime) { this.playTime = playTime; } }

	// 인게임 Pause
	public struct GamePause : EventData { public bool isPaused; public GamePause(bool paused) { isPaused = paused; } }

	// 인게임 끝남
	public struct GameFinished : EventData { public Data.UIStageResult uiStageResult; public bool byUser; public GameFinished(Data.UIStageResult stageResult, bool byUser = false) { this.uiStageResult = stageResult; this.byUser = byUser; } }

	// 인게임 게임 오버(부활하기)
	public struct GameOver : EventData { public Data.UIStageResult uiStageResult; public GameOver(Data.UIStageResult stageResult) { this.uiStageResult = stageResult; } }

	/// <summary>
	/// Wraps the same Data.UIStageResult type as GameFinished and GameOver, but without a byUser
	/// flag.
	/// </summary>
	public struct GameResult : EventData { public Data.UIStageResult uiStageResult; public GameResult(Data.UIStageResult stageResult) { this.uiStageResult = stageResult; } }

	/// <summary>
	/// round is the wave round whose end reward is requested.
	/// </summary>
	public struct AbyssNest_RequestWaveEndReward : EventData { public int round; public AbyssNest_RequestWaveEndReward(int round) {  this.round = round; } }

	/// <summary>
	/// Carries Data.ResultData, a different result type from the UIStageResult used by GameResult.
	/// </summary>
	public struct OpenGameResult : EventData { public Data.ResultData result; public OpenGameResult(Data.ResultData result) { this.result = result; } }

	// 대면 교체 시 게임매니저에서 체인지 마스터 모션 알리기 위함
	public struct ChangeMaster : EventData { public Master master; public ChangeMaster(Master master) { this.master = master; } }

	// 자동 진행
	public struct AutoPlay : EventData { public bool auto; public AutoPlay(bool auto) { this.auto = auto; } }

	// 버튼.
	public struct NotifyButton : EventData
	{
		/// <summary>
		/// Pairs the button type with Unity's TouchPhase, so receivers can tell Began, Ended and
		/// the other phases apart.
		/// </summary>
		public Controller.Button.Type type;
		public TouchPhase state;
		public NotifyButton(Controller.Button.Type type, TouchPhase state) { this.type = type; this.state = state; }
	}

	// UI.
	public struct UpdateHealthBar : EventData { public Character sender; public UpdateHealthBar(Character sender) { this.sender = sender; } }

	// CoreSplash
	public struct OpenCoreSplash : EventData
	{
		public CoreSplash.Type type;
		public string[] illust;
		/// <summary>
		/// Always builds a three-slot illust array in argument order, with master1 at index 0; null
		/// names are stored without checks.
		/// </summary>
		public OpenCoreSplash(CoreSplash.Type type, string master1, string master2, string master3) { 
			this.type = type; illust = new string[3]; illust[0] = master1; illust[1] = master2; illust[2] = master3; }
	}

	// 인게임 메뉴.
	public struct InGameMenuPopUp : EventData { public bool toggle; public InGameMenuPopUp(bool toggle) { this.toggle = toggle; } }

	// 인게임 보정 옵션.
	public struct ApplyOption : EventData { public int option; public ApplyOption(int option) { this.option = option; }
		// option carries SaveData.option.graphicQuality; each quality level names what Character.OnApplyOption changes.
		public static class Option { public const int ScreenAntialiasing = (int)Coma.Data.Option.Qualilty.best, Fog = (int)Coma.Data.Option.Qualilty.good, Lighting = (int)Coma.Data.Option.Qualilty.fast; } }

	// UIroot가 붙은 슈퍼 Camera의 Visible 설정
	public struct SetUIVisible : EventData { public bool visible; public float time; public SetUIVisible(bool visible, float time = 0) { this.visible = visible; this.time = time; } }

	// 카메라 초점 맞춤
	// target 이 null 이면 다시 플레이어에게로 돌아감
	public struct SetCameraFocus : EventData { public GameObject target; public float duration; public SetCameraFocus(GameObject target, float duration) { this.target = target; this.duration = duration; } }

	// 카메라 흔들림
	// 소유자 액터가 주어진다.
	// 해당 비트도로 일정시간 흔들림.
	// 만약 duration이 0이면 한 프레임만 흔들린다.
	[Serializable]
	public struct CameraShake : EventData
	{
		public Actor owner;				// 카메라를 흔들리게 한 액터
		public float duration;			// 지속시간
		public Vector3 magnitude;		// 흔들리는 축과 강도. x, y, z 값은 각각 각 축의 강도를 의미.
		public bool ignoreAIMaster;		// AI main character 교체에 따른 자동 카메라 락온 무시

		/// <summary>
		/// This is a plain copy: a zero duration is passed through unchanged, leaving the one-frame
		/// case to the receiver.
		/// </summary>
		public CameraShake(Actor owner, float duration, Vector3 magnitude, bool ignoreAIMaster) {
			this.owner = owner;
			this.duration = duration;
			this.magnitude = magnitude;
			this.ignoreAIMaster = ignoreAIMaster;
		}
	}

	// 스크린 페이드 시작
	public struct StartScreenFade : EventData {
		public SceneBase.ScreenFadeType type;
		public float duration;
		public Color color;
		/// <summary>
		/// Optional parameters need compile-time constants and Color.white is not one, so the color
		/// is nullable and null is turned into white.
		/// </summary>
		public StartScreenFade(SceneBase.ScreenFadeType type, float duration, Color? color = null) {
			this.type = type;
			this.duration = duration;
			this.color = (color == null) ? Color.white : (Color)color;
		}
	}

	// 크루에선 다이얼로그.
	public struct Dialog : EventData {
		public string file;
		public string key;
		/// <summary>
		/// The callback is null by default, so a receiver invoking it needs a null check.
		/// </summary>
		public System.Action callback;
		public Dialog(string file, string key, System.Action callback = null) { this.file = file; this.key = key; this.callback = callback; }
	}

	// 서버에서 클라이언트로 메시지
	public struct ServerResponsed : EventData { public string message; public ServerResponsed(Network.CMMCMsgType message) { this.message = message.ToString(); } }

	// 씬 전환
	public struct ChangeScene : EventData
	{
		/// <summary>
		/// sceneParam defaults to null when only the scene name is given.
		/// </summary>
		public string sceneName;
		public SceneParam sceneParam;
		public ChangeScene(string sceneName, SceneParam sceneParam = null) { this.sceneName = sceneName; this.sceneParam = sceneParam; }
	}

	// 스테이지 도전 과제 업데이트
	public struct UpdateStageQuest : EventData
	{
		public bool[] cleared;
		/// <summary>
		/// There are three fixed slots: q1, q2 and q3 land at indices 0, 1 and 2.
		/// </summary>
		public UpdateStageQuest(bool q1, bool q2, bool q3) { cleared = new bool[3]; cleared[0] = q1; cleared[1] = q2; cleared[2] = q3; }
	}

	public struct ShowBossWarning : EventData
	{
		public string title;
		public ShowBossWarning(string title) { this.title = title;}
	}

	// 텍스트 UI 가 나옴
	public struct ShowText : EventData
	{
		public string text				; // text (Template Key)
		public Color gradientTop		; // 색상 그라디언트 위
		public Color gradientBottom		; // 색상 그라디언트 아래
		public Color shadow				; // shadow 색상
		public float duration			; // 노출 시간
		public ShowText(string text, float duration, Color gradientTop, Color gradientBottom, Color shadow) 
		{ 
			this.text = text; 
			this.duration = duration;
			this.gradientTop = gradientTop;
			this.gradientBottom = gradientBottom;
			this.shadow = shadow;
		}
		/// <summary>
		/// In the single-color form one color fills both gradient ends and the shadow; red, for
		/// example, gives flat red text with a red shadow.
		/// </summary>
		public ShowText(string text, float duration, Color color)
		{
			this.text = text;
			this.duration = duration;
			this.gradientTop = color;
			this.gradientBottom = color;
			this.shadow = color;
		}
	}

	// 인게임리저트
	public struct InGameResult_BookClearEffectOpen : EventData { public int clearedBookID; public List<int> unlockedBookIDList; public InGameResult_BookClearEffectOpen(int clearedBookID = 0, List<int> unlockedBookIDList = null) { this.clearedBookID = clearedBookID; this.unlockedBookIDList = unlockedBookIDList; } }
	/// <summary>
	/// Carries which result-screen button was pressed, as Result.ButtonType.
	/// </summary>
	public struct InGameResult_ButtonClick : EventData { public Result.ButtonType type; public InGameResult_ButtonClick(Coma.Game.GUI.Result.ButtonType type) { this.type = type; } }
	// UI
	public struct SetMasterIcon : EventData { public Master master; public string icon; public SetMasterIcon(Master master, string icon) { this.master = master; this.icon = icon; } }
	/// <summary>
	/// Pairs an actor and a skill slot index with an icon name.
	/// </summary>
	public struct SetSkillIcon : EventData { public Actor actor; public int skillIndex; public string icon; public SetSkillIcon(Actor actor, int skillIndex, string icon) { this.actor = actor; this.skillIndex = skillIndex; this.icon = icon; } }
	/// <summary>
	/// ratio is passed through unclamped, so any range checking is left to the receiver.
	/// </summary>
	public struct UpdateMasterHealth : EventData { public Master master; public float ratio; public UpdateMasterHealth(Master master, float ratio) { this.master = master; this.ratio = ratio; } }
	/// <summary>
	/// Like the two synced events after it, this holds only strings and numbers, with no actor
	/// references.
	/// </summary>
	public struct SetTargetHealthBar : EventData, EventNeedsSync { public string name; public string iconName; public float hp; public int multiplier; public SetTargetHealthBar(string name, string iconName, float hp, int multiplier) { this.name = name; this.iconName = iconName; this.hp = hp; this.multiplier = multiplier;} }
	public struct UpdateTargetHealth : EventData, EventNeedsSync { public float hp; public UpdateTargetHealth(float hp) { this.hp = hp; } }
	public struct SetTargetHealthBarVisible : EventData, EventNeedsSync { public bool visible; public SetTargetHealthBarVisible(bool visible) { this.visible = visible; } }

    // 수호 전장
    public class MasterHit : EventData { public ID<Character> sender; public ID<Master> target; public Power power; public MasterHit(Character sender, Master target, Power power) { this.sender = sender; this.target = target; this.power = power; } }
    /// <summary>
    /// Declared as a class like MasterHit above it, so unlike most events here it is a reference
    /// type and a null instance is possible.
    /// </summary>
    public class TowerHit : EventData { public ID<Character> sender; public ID<Tower> target; public TowerHit(Character sender, Tower target) { this.sender = sender; this.target = target; } }
    /// <summary>
    /// icons starts as an empty list that the constructor never fills, so senders add icons after
    /// construction.
    /// </summary>
    public class SetMinimapInfo : EventData { public string fileName; public Bounds bounds; public float rotation; public Vector2 border; public List<string> icons = new List<string>(); public SetMinimapInfo(string fileName, Bounds bounds, float rotation, Vector2 border) { this.fileName = fileName; this.bounds = bounds; this.rotation = rotation; this.border = border; } }
    /// <summary>
    /// The parameterless constructor leaves tower at its default, and masters always starts as an
    /// empty list for the sender to fill.
    /// </summary>
    public class UpdateMinimap : EventData { public ID<Tower> tower; public List<Vector3> masters = new List<Vector3>(); public UpdateMinimap() { } public UpdateMinimap(Tower tower) { this.tower = tower; } }
	// 수호 전장에서 A,B팀의 전체 처치 수 갱신시
	public class UpdateKillScore : EventData { public int ateam; public int bteam; public UpdateKillScore(int ateam, int bteam) { this.ateam = ateam; this.bteam = bteam; } }

	/// <summary>
	/// Carries the two icon names and the combo count exactly as given.
	/// </summary>
	public struct KillCombo : EventData { public string iconNameSender; public string iconNameTarget; public int count; public KillCombo(string iconNameSender, string iconNameTarget, int count) { this.iconNameSender = iconNameSender; this.iconNameTarget = iconNameTarget; this.count = count; } }

	// 마스터 해치
	public struct StartMasterRespawnCountdown : EventData { public Master master; public float respawnTime;  public StartMasterRespawnCountdown(Master master, float respawnTime ) { this.master = master; this.respawnTime = respawnTime; } }

    // 웨이브 시작 알림
	public class StartWave : EventData { public int wave; public string spawnIndex; public string actorGroup; public float interval; public StartWave(int wave, string spawnIndex, string actorGroup, float interval) { this.wave = wave;  this.spawnIndex = spawnIndex; this.actorGroup = actorGroup; this.interval = interval; } }
    
	//  디펜스 웨이브 UI 갱신
    public struct DefenseUI : EventData { public int wave; public int maxWave; public int towerHP; public DefenseUI(int wave, int maxWave, int towerHP) { this.wave = wave; this.maxWave = maxWave; this.towerHP = towerHP; } }

	// 트레져 헌터 UI 갱신
	public struct TreasureHunterUI : EventData { public int acquired; public float fever; public TreasureHunterUI(int acquired, float fever) { this.acquired = acquired; this.fever = fever; } }

	// 수호 전장 대면 교체 소환 준비
	public struct ReserveMasterSpawn : EventData { public Master dead; public Master spawned;  public ReserveMasterSpawn(Master dead, Master spawned) { this.dead = dead; this.spawned = spawned; } }

	// 인게임 입장 후 몇 초 남았는지
	public struct ModeStartCount : EventData { public int count; public ModeStartCount(int count) { this.count = count; } }


}
