/*
 * Drives one game stage from scene setup to game over, as an abstract base that concrete stage
 * modes extend. Start loads config, lighting, the field and stage-table data. A UIWasLoaded event
 * triggers spawning, and AllSpawned moves the state machine into Ready. From there the fsm steps
 * through Intro, Play, Finish and Outro. Do only sends ChangeModeState when this peer is server or
 * offline, and OnChangeModeState forwards the received path to the fsm. The stage result is set by
 * DoFinish or a SetStageResult event, then read by the Finish and Outro states to choose the fade
 * colour and whether the ending dialogue plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coma.Data;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.Game.Test;
using Coma.Network;
using Coma.OutGame;

namespace Coma.Game
{
	public abstract class Stage : Mode
	{
		/// <summary>
		/// Per-phase settings. Start fills the dialogue fields and the play time from the stage
		/// table, and can fill null cameras by child name.
		/// </summary>
		[System.Serializable]
		public class ModeAttributes
		{
			[System.Serializable]
			public class Intro
			{
				/// <summary>
				/// Seconds the Intro state waits before moving to Play; it is used only when no
				/// intro sequence is set.
				/// </summary>
				public float introTime = 1f;

				public Camera camera;
				public AnimationClip sequence;
				public string dialogueFile;
				public string dialogueID;
			}

			[System.Serializable]
			public class Play
			{
				public Camera camera;
				/// <summary>
				/// Time limit in seconds; 0 disables the countdown, because UpdatePlay only counts
				/// down when this is above zero.
				/// </summary>
				public float playTime;
				/// <summary>
				/// Seconds over which UpdateFinish ramps Time.timeScale from finishTimeScale back
				/// to 1 before entering Outro.
				/// </summary>
				public float finishTime = 2f;
				public float finishTimeScale = 0.1f;
			}

			/// <summary>
			/// A struct, but it is held in a field, so Start's assignments to modeAttributes.outro
			/// members change the stored value in place.
			/// </summary>
			[System.Serializable]
			public struct Outro
			{
				public Camera camera;
				public AnimationClip sequence;
				public string dialogueFile;
				public string dialogueID;
			}

			public Intro intro;
			public Play play;
			public Outro outro;
		}

		[Serializable]
		public struct Objective
		{
			public Tower[] towers;
		}

		/// <summary>
		/// Lets a stage report, per camp, the tower groups that make up its objectives.
		/// </summary>
		public interface SiegeMode
		{
			Objective[] GetObjectives(Actor.Camp camp);
		}

	    /// <summary>
	    /// Awake registers a handler for every value except StartCount.
	    /// </summary>
	    public enum State
		{
			Ready     = 0,
			Intro     = 1,
			StartCount= 2,
			Play      = 3,
			Cut       = 4,
			Finish    = 5,
			Outro     = 6,
		}
	    
	    public abstract Type type { get; }

	    public enum Type
		{
			Normal          = 0,
			Survive         = 1,
			Chaos           = 2,
			Defense         = 3,
			Abyss           = 4,
			Pvp1            = 5,
			Pvp2            = 6,
			Raid            = 7,
			Arena           = 8,
			Treasure        = 9,
			Unexpected      = 10,
			Training        = 11,
			RoadOfTest      = 12,
            Oad             = 13,
		}

		public ModeAttributes modeAttributes;

		/// <summary>
		/// Created in Awake, passed to the fsm and started in Start.
		/// </summary>
		protected Timer timer;

		protected Fsm fsm;
		protected Field field;

		/// <summary>
		/// Created in the constructor so it exists before Awake; started in Start with the scene id
		/// and torn down in OnDestroy.
		/// </summary>
		protected StageQuest quest;

		/// <summary>
		/// Found by InitializeConfig, either on this object or under the GameManager.
		/// </summary>
		[NonSerialized] public StageConfig m_config;
		/// <summary>
		/// Written by DoFinish and OnSetStageResult; UpdateFinish picks the fade colour from it and
		/// UpdateOutro decides between dialogue and direct GameOver.
		/// </summary>
		[NonSerialized] public UIStageResult stageResult;

		protected Stage()
		{
			quest = new StageQuest();
		}

		/// <summary>
		/// Result passed to DoFinish when the Play countdown reaches zero.
		/// </summary>
		protected virtual UIStageResult TimeOutResult
		{
			get { return UIStageResult.Lose; }
		}

		public StageConfig config
		{
			get
			{
				return m_config;
			}
		}

		public List<StageQuest.QuestData> QuestList
		{
			get { return quest.QuestList; }
		}

		/// <summary>
		/// Subscribes to events and builds the state machine. Handlers are removed as a group by
		/// EventManager.Remove(this) in OnDestroy. ActorDead is subscribed later, on entering
		/// Ready, so deaths during setup are not handled.
		/// </summary>
		protected virtual void Awake()
		{
		    EventManager.Add<SetCameraFocus>(OnSetCameraFocus);
		    EventManager.Add<SetStageResult>(OnSetStageResult);
		    EventManager.Add<ChangeModeState>(OnChangeModeState);
		    EventManager.Add<ChangeMaster>(OnChangeMaster);
		    EventManager.Add<UIWasLoaded>(OnUIWasLoaded);
		    EventManager.Add<AllSpawned>(OnAllSpawned);
		    EventManager.Add<CharacterCreated>(OnCharacterCreated);
		    EventManager.Add<FieldTriggerEvent>(OnFieldTriggerEvent);
		    EventManager.Add<AllMasterRevive>(OnAllMasterRevive);

		    timer = Timer.Create(this, true);
		    fsm = Fsm.Create(this, timer);
		    if(fsm != null)
		    {
		        fsm.AddState(State.Ready, UpdateReady);
		        fsm.AddState(State.Intro, UpdateIntro);
		        fsm.AddState(State.Play, UpdatePlay);
		        fsm.AddState(State.Cut, UpdateCut);
		        fsm.AddState(State.Finish, UpdateFinish);
		        fsm.AddState(State.Outro, UpdateOutro);
		    }
		}

		/// <summary>
		/// Setup order matters: the config must exist before later code reads config.field, and the
		/// field must exist before Spawn runs from OnUIWasLoaded.
		/// </summary>
		protected virtual void Start()
		{
		    if(timer != null)
		        timer.Play();
			
		    InitializeConfig();
		    InitializeWorld();
		    InitializeField();

		    SceneManager sceneManager = transform.parent.GetComponent<SceneManager>();

		    if(sceneManager != null)
		    {
		        StageTable stage = StageTable.Get(sceneManager.attributes.id);
		        if(stage != null)
		        {
		            // 인트로 대화
		            modeAttributes.intro.dialogueFile = stage.storyFileName;
		            modeAttributes.intro.dialogueID = stage.storyOpening;
					
		            // 아웃로 대화
		            modeAttributes.outro.dialogueFile = stage.storyFileName;
		            modeAttributes.outro.dialogueID = stage.storyEnding;

		            // 시간 제한
		            modeAttributes.play.playTime = stage.timeLimit;
		            // The CharTimeExpands property skill adds 60 seconds, for example a 180 second
		            // limit becomes 240. A limit of 0 stays 0 so that an untimed stage does not
		            // become timed.
		            ItemSkillTable charTimeExpandsSkill = DataManager.Instance.accountInfo.GetPropertySkills().Find(e => e.ID == (int)ItemSkillTable.Id.CharTimeExpands);
		            if (charTimeExpandsSkill != null && modeAttributes.play.playTime != 0)
		            {
		                modeAttributes.play.playTime += 60;
		            }
		        }
		    }

		    PrepareMasters();

		    quest.Start(sceneManager.attributes.id,this);
			
		    // Fills only cameras not set in the inspector, matching child cameras named "Intro",
		    // "Play" and "Outro".
		    if (Config.field.findStageCameraIsNull)
		    {
		        Camera[] cameras = GetComponentsInChildren<Camera>();

		        if(modeAttributes.intro.camera == null)
		        {
		            modeAttributes.intro.camera = cameras.Find(e => e.name.Equals("Intro"));
		        }

		        if(modeAttributes.play.camera == null)
		        {
		            modeAttributes.play.camera = cameras.Find(e => e.name.Equals("Play"));
		        }

		        if(modeAttributes.outro.camera == null)
		        {
		            modeAttributes.outro.camera = cameras.Find(e => e.name.Equals("Outro"));
		        }
		    }

		    if (DataManager.Instance.accountInfo.tut_step == 0)
		    {
		        GameLog.Log("30100");
		    }
		}

		/// <summary>
		/// Runs once the game UI is loaded: spawns actors, reports to the room that this peer has
		/// spawned, then sets skill icons on the masters that now exist.
		/// </summary>
		private void OnUIWasLoaded(UIWasLoaded data)
		{
		    Spawn();	// Now Game Scene is Actived, so Spawn

		    RoomManager.Instance.SendSpawned();

		    for (int i = 0; i < field.masters.Count; ++i)
		    {
		        field.masters[i].SetSkillIcons();
		    }
		}

		/// <summary>
		/// Entering Ready starts the Ready, Intro, Play chain driven by the fsm.
		/// </summary>
		private void OnAllSpawned(AllSpawned data)
		{
		    Do(State.Ready);
		    // Now All Actors is Spawned, so start game
		}

		/// <summary>
		/// Sets owner and stats on the FieldMasters elements before Spawn uses them. Offline,
		/// allied masters get the local account uid and others get the uid of accounts[1] when
		/// present. When the tutorial step is Invalid, only allied masters get the local uid.
		/// Otherwise each element takes owner, stars, level and prefab path from the network master
		/// at the same index.
		/// </summary>
		protected virtual void PrepareMasters()
		{
		    FieldMasters fieldMasters = GetComponent<FieldMasters>();

		    if (fieldMasters == null)
		        return;

		    if (NetworkManager.Instance.HasFlag(NetworkManager.Flag.Offline))
		    {
		        for (int i = 0; i < fieldMasters.elements.Length; ++i)
		        {
		            if (fieldMasters.elements[i].camp == Actor.Camp.Allies)
		            {
		                fieldMasters.elements[i].ownerAUID = DataManager.Instance.accountInfo.uid;
		            }
		            else
		            {
		                if (GameManager.Instance.accounts[1] != null)
		                {
		                    fieldMasters.elements[i].ownerAUID = GameManager.Instance.accounts[1].uid;
		                }
		            }
		        }

		        return;
		    }

		    if (DataManager.Instance.GetTutorialStep() == TutorialTable.Id.Invalid)
		    {
		        for (int i = 0; i < fieldMasters.elements.Length; ++i)
		        {
		            if (fieldMasters.elements[i].camp == Actor.Camp.Allies)
		            {
		                fieldMasters.elements[i].ownerAUID = DataManager.Instance.accountInfo.uid;
		            }
		        }

		        return;
		    }

		    // Elements are matched to network masters by index. For example, with 3 elements and 2
		    // network masters, element 2 is set to null unless it is marked regular.
		    List<GameManager.Master> networkMasters = GameManager.Instance.masters;
		    for (int i = 0; i < fieldMasters.elements.Length; ++i)
		    {
		        if (i < networkMasters.Count && networkMasters[i] != null)
		        {
		            var m = Coma.Data.Master.Get(networkMasters[i].master_sid);
		            fieldMasters.elements[i].ownerAUID = networkMasters[i].owner.uid;
		            fieldMasters.elements[i].stars = networkMasters[i].star_grade;
		            fieldMasters.elements[i].level = networkMasters[i].level;
		            // Builds a path such as Assets/Resources/X.prefab from the costume prefab name
		            // X.
		            fieldMasters.elements[i].actor.uri = string.Format("Assets/Resources/{0}.prefab", m.GetCostumePrefab(false));
		        }
		        else
		        {
		            if (fieldMasters.elements[i].regular == false)
		            {
		                fieldMasters.elements[i] = null;
		            }
		        }
		    }
		}

		/// <summary>
		/// Finds the config component by naming convention: a stage of type Coma.Game.XStage looks
		/// for a type named Coma.Game.XStageConfig. It looks on this object first, then anywhere
		/// under the GameManager. Type.GetType with no assembly name only searches the calling
		/// assembly and mscorlib, so the config class must live in the same assembly.
		/// </summary>
		private void InitializeConfig()
		{
		    string code = string.Format("{0}Config", GetType());

		    System.Type t = System.Type.GetType(code);
		    m_config = GetComponent(t) as StageConfig;

		    if (m_config == null)
		    {
		        m_config = GameManager.Instance.GetComponentInChildren(t) as StageConfig;
		    }
		}

		/// <summary>
		/// Applies the scene's skybox every time. Lightmap, fog and ambient settings are applied
		/// only when light.use is set.
		/// </summary>
		private void InitializeWorld()
		{
		    RenderSettings.skybox = sceneAttributes.skybox.skybox;

		    if(sceneAttributes.light.use == false)
		        return;

		    // Lightmap
		    if(sceneAttributes.light.lightmap.Length > 0)
		    {
		        // The lightmap name is stored without an extension; ".exr" is appended before
		        // loading.
		        Texture2D lightmap = ResourceManager.Load<Texture2D>(string.Format("{0}.exr", sceneAttributes.light.lightmap));
		        if (lightmap != null)
		        {
		            const int size = 1;
		            // Replaces every scene lightmap with a single entry whose far lightmap is the
		            // loaded texture.
		            LightmapData[] lightmaps = new LightmapData[size];
		            for (int i = 0; i < size; ++i)
		            {
		                lightmaps[i] = new LightmapData();
		            }
		            lightmaps[0].lightmapFar = lightmap;

		            LightmapSettings.lightmaps = lightmaps;
		        }
		    }

		    RenderSettings.fogDensity = sceneAttributes.light.fogDensity;
		    RenderSettings.fogStartDistance = sceneAttributes.light.fogStartDistance;
		    RenderSettings.fogEndDistance = sceneAttributes.light.fogEndDistance;
		    RenderSettings.fogColor = sceneAttributes.light.fog;
		    RenderSettings.ambientLight = sceneAttributes.light.ambient;
		}

		/// <summary>
		/// Creates the Field from the "Game/Field" prefab. It then registers characters and items
		/// already placed under this stage, so the field tracks them alongside spawned actors.
		/// Returns with field left null if the prefab or component is missing, which makes Spawn do
		/// nothing.
		/// </summary>
		private void InitializeField()
		{
		    GameObject gameObject = ResourceManager.InstantiatePrefab("Game/Field");
		    if(gameObject == null)
		        return;

		    field = gameObject.GetComponent<Field>();
		    if(field == null)
		        return;

		    field.name = field.GetType().Name;

		    {
		        // 배치된 캐릭터들
		        Character[] characters = GetComponentsInChildren<Character>();
		        if (characters != null)
		        {
		            for (int i = 0; i < characters.Length; ++i)
		            {
		                Character character = characters[i];

		                if(character != null)
		                    field.RegisterActor(character);
		            }
		        }
		    }

		    {
		        // 배치된 아이템들
		        Item[] items = GetComponentsInChildren<Item>();
		        if (items != null)
		        {
		            for (int i = 0; i < items.Length; ++i)
		            {
		                Item item = items[i];

		                if(item != null)
		                    field.RegisterActor(item);
		            }
		        }
		    }
		}

		/// <summary>
		/// Masters are spawned on every peer. Placed actors, towers, items and triggers are spawned
		/// only on the server or offline, and actors, towers and items only when autoSpawn is set.
		/// </summary>
		protected virtual void Spawn()
		{
		    if(field == null)
		        return;

		    {
		        // 사령관 set
		        FieldMasters[] masters = GetComponents<FieldMasters>();
		        if(masters != null)
		        {
		            for(int i = 0; i < masters.Length; ++i)
		            {
		                field.SpawnMasters(masters[i]);
		            }
		        }
		    }

		    if (LanManager.Instance.IsServerOrOffline())
		    {
		        {
		            // 배치된 캐릭터들	
		            FieldActors[] actors = GetComponents<FieldActors>();
		            if(actors != null)
		            {
		                for(int i = 0; i < actors.Length; ++i)
		                {
		                    if(actors[i].autoSpawn)
		                    {
		                        field.SpawnActors(actors[i], actors[i].autoPlay);
		                    }
		                }
		            }
		        }

		        {
		            // 배치된 포탑들
		            FieldTowers[] towers = GetComponents<FieldTowers>();
		            if(towers != null)
		            {
		                for(int i = 0; i < towers.Length; ++i)
		                {
		                    if(towers[i].autoSpawn)
		                    {
		                        // Towers are always spawned with false, while actors pass their
		                        // own autoPlay flag.
		                        field.SpawnTowers(towers[i], false);
		                    }
		                }
		            }
		        }

		        {
		            // 배치된 아이템들
		            FieldItems[] items = GetComponents<FieldItems>();
		            if (items != null)
		            {
		                for (int i = 0; i < items.Length; ++i)
		                {
		                    if (items[i].autoSpawn)
		                    {
		                        field.SpawnItems(items[i]);
		                    }
		                }
		            }
		        }

		        {
		            // 생성될 트리거들
		            FieldTriggers[] triggers = GetComponents<FieldTriggers>();
		            if(triggers != null)
		            {
		                for(int i = 0; i < triggers.Length; ++i)
		                {
		                    field.SpawnTriggers(triggers[i]);
		                }
		            }
		        }
		    }
		}

		/// <summary>
		/// EventManager.Remove(this) detaches every handler this stage added, including ActorDead
		/// from UpdateReady.
		/// </summary>
		protected virtual void OnDestroy()
		{
		    EventManager.Remove(this);

		    quest.OnDestroy();
		}

		/// <summary>
		/// Converts each path element to a string before sending. For example, Do(State.Play) sends
		/// ["Play"] because an enum's ToString gives its name. Clients never send; they only react
		/// to the received event.
		/// </summary>
		public void Do(params object[] path)
		{
		    if (LanManager.Instance.IsServerOrOffline())
		    {
		        EventManager.Send(new ChangeModeState(path.Select(x=> x.ToString()).ToArray()));
		    }
		}

		/// <summary>
		/// Passing the play camera turns off all three mode cameras and enables the field
		/// director's camera, so gameplay is seen through the director. Any other camera is enabled
		/// alone among the mode cameras, and the director camera is turned off. A null camera
		/// changes nothing.
		/// </summary>
		private void ChangeCamera(Camera camera)
		{
		    if(camera != null)
		    {
		        if(camera == modeAttributes.play.camera)
		        {
		            ChangeCameraProperty(modeAttributes.intro.camera, null);
		            ChangeCameraProperty(modeAttributes.play.camera, null);
		            ChangeCameraProperty(modeAttributes.outro.camera, null);
		            ChangeCameraProperty(field.director.camera, field.director.camera);
		        }
		        else
		        {
		            ChangeCameraProperty(modeAttributes.intro.camera, camera);
		            ChangeCameraProperty(modeAttributes.play.camera, camera);
		            ChangeCameraProperty(modeAttributes.outro.camera, camera);
		            ChangeCameraProperty(field.director.camera, null);
		        }
		    }
		}

		/// <summary>
		/// Enables the camera and its audio listener only when it is the focused one, and disables
		/// both otherwise.
		/// </summary>
		private void ChangeCameraProperty(Camera camera, Camera focused)
		{
		    if(camera != null)
		    {
		        if(camera == focused)
		        {
		            camera.enabled = true;
		            camera.SetEnableAudioListener(true);
		        }
		        else
		        {
		            camera.enabled = false;
		            camera.SetEnableAudioListener(false);
		        }
		    }
		}

		/// <summary>
		/// Pairs players and dummy positions by index and stops at the shorter list. For example, 3
		/// players and 2 dummies warp only the first two players.
		/// </summary>
		protected void WarpPlayerToDummies(string id)
		{
		    FieldDummies dummies = FieldElements.Get<FieldDummies>(id);
		    if(dummies == null)
		        return;

		    for(int i = 0; i < field.players.Count && i < dummies.elements.Length; ++i)
		    {
		        Master master = field.players[i];
		        FieldDummies.Element element = dummies.elements[i];

		        master.Warp(element.position, element.angle);
		    }
		}

		protected virtual void Update()
		{
			
		}

		/// <summary>
		/// Points the director at the target along a track from the play camera for the event's
		/// duration. It is ignored without a field, director or target.
		/// </summary>
		private void OnSetCameraFocus(SetCameraFocus data)
		{
		    if(field != null && field.director != null && data.target != null)
		    {
		        field.director.SetTrack(new CameraTrack(modeAttributes.play.camera), data.duration);
		        field.director.SetTarget(data.target.gameObject, 1);
		    }
		}

		protected virtual void OnSetStageResult(SetStageResult data)
		{
		    stageResult = data.stageResult;
		}

		private void OnChangeModeState(ChangeModeState data)
		{
		    if (fsm != null)
		        fsm.SetState(data.path.ToArray());
		}

		/// <summary>
		/// Polls the stage's Animation once per frame until playback stops, then reports the clip
		/// as finished.
		/// </summary>
		private System.Collections.IEnumerator PlayAnimation(AnimationClip clip)
		{
		    animation.Play(clip.name);
		    while (animation.isPlaying)
		        yield return 0;
		    OnSequenceFinished(clip);
		}

		/// <summary>
		/// StartCoroutine is called with the method name as a string, so renaming PlayAnimation
		/// breaks this silently.
		/// </summary>
		public void PlaySequence(AnimationClip sequence)
		{
		    if(animation != null &&
		       sequence != null )
		    { 
		        StartCoroutine("PlayAnimation", sequence);
		   }
		}
		
		/// <summary>
		/// Finishing the intro sequence moves to Play. Finishing the outro sequence exits the fsm,
		/// which runs Outro's Leave branch. Other clips only send the completion and UI events.
		/// </summary>
		protected virtual void OnSequenceFinished(AnimationClip sequence)
		{
		    EventManager.Send(new SceneAnimationComplete(sequence.name));
		    EventManager.Send(new SetUIVisible(true,0));
			
		    if(sequence == modeAttributes.intro.sequence)
		    {
		        EventManager.Send(new SetUIVisible(true,0));
		        EventManager.Send(new SetTargetHealthBarVisible(true));

		        Do(State.Play);
		    }
		    else if(sequence == modeAttributes.outro.sequence)
		    {
		        fsm.ExitState();
		    }
		}

		/// <summary>
		/// Returns false when no fsm exists.
		/// </summary>
		public bool IsState<T>(T id)
		{
		    if(fsm != null)
		        return fsm.IsState(id);

		    return false;
		}

		/// <summary>
		/// Ends the match. It records the result, sends it to peers when server or offline, and
		/// optionally stops character logic and detaches the controlled character. It can also
		/// frame the given actors with the play camera for 30% of finishTime, then requests the
		/// Finish state.
		/// </summary>
		public virtual void DoFinish(UIStageResult stageResult, params Actor[] views)
		{
		    this.stageResult = stageResult;
		    if (LanManager.Instance.IsServerOrOffline())
		    {
		        LanManager.Instance.SendGameEvent(new SetStageResult(stageResult, field.localPlayerCamp));
		    }

		    if (field != null)
		    {
		        if (Config.character.stopLogicWhenGameFinished)
		        {
		            for (int i = 0; i < field.actors.Count; ++i)
		            {
		                Character character = field.actors[i] as Character;
		                if (character != null && character.logic != null && character.logic.playing)
		                {
		                    character.logic.Stop();
		                }
		            }
		        }

		        if (Config.character.releaseControllerWhenGameFinished && field.controller != null && field.controller.target != null)
		        {
		            field.controller.target.controller = null;
		            field.controller.target.OnFocusChanged(false);
		            field.controller.target = null;
		        }

		        // VS, The last desired view is seen.
		        if (config.field.playCameraTraceFinishObject && field.director != null && views != null && views.Length > 0)
		        {
		            CameraTrack track = new CameraTrack(modeAttributes.play.camera);
		            field.director.SetTrack(track, modeAttributes.play.finishTime * 0.3f);

		            for (int i = 0; i < views.Length; i++)
		            {
		                Actor actor = views[i];
		                if (actor != null && actor.gameObject != null)
		                    field.director.AddTarget(actor.gameObject, 1);
		            }

		            // Moves the camera to the new framing at once instead of easing toward it.
		            track.UpdateImmediately();
		        }
		    }

		    Do(State.Finish);
		}

		/// <summary>
		/// On entry it announces ReadyStart and starts listening for deaths. On the first update it
		/// asks for Intro, so Ready lasts a single tick.
		/// </summary>
		protected virtual void UpdateReady(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        EventManager.Send<ReadyStart>();
		        EventManager.Add<ActorDead>(OnActorDeadEvent);
		        break;

		    case FsmCondition.Update:
		        Do(State.Intro);
		        break;
		    }
		}

		/// <summary>
		/// With an intro sequence, the sequence's end advances to Play. Without one, the intro
		/// camera is used and Update advances once introTime has passed.
		/// </summary>
		protected virtual void UpdateIntro(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        if(modeAttributes.intro.sequence != null)
		        {
		            PlaySequence(modeAttributes.intro.sequence);
		        }
		        else
		        {
		            ChangeCamera(modeAttributes.intro.camera);

		            // NavMeshAgent에 AttachToGround 를 하는 코드 넣어주기.
		            // intro cam에서 마스터가 비정상적으로 보이는 문제가 있어서 삽입.
		            if (Config.character.attachNavAgentToGroundOnPlayStart && field != null)
		            {
		                foreach (Actor actor in field.actors)
		                {
		                    Character character = actor as Character;

		                    // Snaps non-NPC, non-tower characters that have a nav agent onto the
		                    // nearest navmesh point within the agent's height, raised by the
		                    // agent's base offset.
		                    if (character != null && character.nav != null && !(character is Tower)
		                        && character.flags.HasNot(Actor.Flags.NPC))
		                    {
		                        NavMeshHit hitInfo = new NavMeshHit();
		                        if (NavMesh.SamplePosition(character.position, out hitInfo, character.nav.height, 1))
		                        {
		                            character.gameObject.transform.position = hitInfo.position + new Vector3(0, character.nav.baseOffset, 0);
		                        }
		                    }
		                }
		            }

		            // When no intro camera exists, the play camera and director are used for the
		            // intro instead.
		            if (Config.field.usePlayCameraInsteadOfEmptyIntroCamera && modeAttributes.intro.camera == null && field != null && field.director != null)
		            {
		                field.director.SetTrack(new CameraTrack(modeAttributes.play.camera));
		                if (config.field.playCameraTraceMaster)
		                {
		                    // Assumes at least one player is present.
		                    field.director.SetTarget(field.players[0].gameObject, 1);
		                }

		                ChangeCamera(modeAttributes.play.camera);
		            }
		        }

		        EventManager.Send<IntroStart>();
		        break;
				
		    case FsmCondition.Update:
		        if (Camera.current != null)
		        {
		            Camera.current.SetEnableAudioListener(true);
		        }

		        if(modeAttributes.intro.sequence == null && status.elapsed > modeAttributes.intro.introTime)
		        {
		            Do(State.Play);
		        }
		        break;
				
		    case FsmCondition.Leave:
		        // Passes the intro dialogue chosen in Start on to the dialogue listeners.
		        EventManager.Send(new IntroEnd(modeAttributes.intro.dialogueFile, modeAttributes.intro.dialogueID));
		        break;
		    }
		}

		/// <summary>
		/// On entry it starts the game with the time limit and points sound and camera at the
		/// controlled master. Each update publishes the countdown and finishes with TimeOutResult
		/// at zero.
		/// </summary>
		protected virtual void UpdatePlay(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        EventManager.Send(new GameStart(modeAttributes.play.playTime));

		        if(field != null)
		        {
		            Master master = field.GetSelectedMaster();
		            if(master != null)
		            {
		                SoundManager.Instance.listener = master.gameObject;
		            }

		            field.Play();

		            if(field.director != null)
		            {
		                field.director.SetTrack(new CameraTrack(modeAttributes.play.camera));
		                if (config.field.playCameraTraceMaster)
		                {
		                    field.director.SetTarget(field.controller.target.gameObject, 1); 
		                }
		            }

		            ChangeCamera(modeAttributes.play.camera);
		        }
		        break;
				
		    case FsmCondition.Update:
		        if(modeAttributes.play.playTime > 0)
		        {
		            // Rounds up and clamps at zero. For example, with playTime 90 and elapsed 88.3
		            // the remaining time is 2. At elapsed 90.2 it is clamped to 0, which triggers
		            // DoFinish.
		            float remaining = Mathf.Max(Mathf.Ceil(modeAttributes.play.playTime - status.elapsed), 0);
					
		            if(GameScene.Instance != null)
		            {
		                GameScene.Instance.gameTime = remaining;
		                GameScene.Instance.elapsedTime = status.elapsed;
		            }

		            if(remaining == 0)
		            {
		                DoFinish(TimeOutResult);
		            }
		        }
		        break;
				
		    case FsmCondition.Leave:
		        SoundManager.Instance.listener = null;
		        break;
		    }
		}

		protected virtual void UpdateCut(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        break;

		    case FsmCondition.Update:
		        break;

		    case FsmCondition.Leave:
		        break;
		    }
		}

		/// <summary>
		/// Entry drops time to slow motion, fades to white on a win and red otherwise, calls
		/// damage.Up on every character and announces GameFinished. Updates then restore the time
		/// scale over finishTime before moving to Outro.
		/// </summary>
		protected virtual void UpdateFinish(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        Time.timeScale = modeAttributes.play.finishTimeScale;

		        EventManager.Send(new StartScreenFade(SceneBase.ScreenFadeType.FadeIn, 0.5f, stageResult == UIStageResult.Win ? Color.white : Color.red));

		        if(field != null)
		        {
		            for(int i = 0; i < field.characters.Length; ++i)
		            {
		                List<Character> list = field.characters[i];
		                if(list != null)
		                {
		                    for(int j = 0; j < list.Count; ++j)
		                    {
		                        Character character = list[j];
		                        if(character != null)
		                            character.conditions.regist.damage.Up();
		                    }
		                }
		            }
		        }
		        EventManager.Send(new GameFinished(stageResult));
		        break;
				
		    case FsmCondition.Update:
		        // With finishTime 2 and finishTimeScale 0.1, at 1 second the ratio is 0.5 and the
		        // time scale is 0.1 + 0.9 × 0.5 = 0.55. At 2 seconds or more the ratio is clamped
		        // to 1 and Outro is requested.
		        float elapsed = Mathf.Min(status.elapsed / modeAttributes.play.finishTime, 1);
		        Time.timeScale = modeAttributes.play.finishTimeScale + (1 - modeAttributes.play.finishTimeScale) * elapsed;

		        if(elapsed == 1)
		        {
		            Do(State.Outro);
		        }
		        break;
				
		    case FsmCondition.Leave:
		        // Restores normal speed even if Finish is left before the ramp completes.
		        Time.timeScale = 1;
		        break;
		    }
		}

		/// <summary>
		/// Stops the field and plays the outro sequence. Without a sequence, it switches to the
		/// outro camera, warps players to the "Outro" dummies and exits the fsm at once. On
		/// leaving, a win goes through the ending dialogue and any other result goes straight to
		/// GameOver.
		/// </summary>
		protected virtual void UpdateOutro(FsmStatus status)
		{
		    switch(status.condition)
		    {
		    case FsmCondition.Enter:
		        EventManager.Send(new OutroStart());
		        if(field != null)
		        {
		            field.Stop();
		        }

		        if(modeAttributes.outro.sequence != null)
		        {
		            PlaySequence(modeAttributes.outro.sequence);
		        }
		        else
		        {
		            ChangeCamera(modeAttributes.outro.camera);
		            WarpPlayerToDummies(State.Outro.ToString());

		            fsm.ExitState();
		        }
		        break;

		    case FsmCondition.Leave:
		        if (this.stageResult == UIStageResult.Win)
		        {
		            // When stories are skipped and an ending dialogue exists, it reports the
		            // dialogue as finished and ends immediately. Otherwise GameOver is sent from
		            // the dialogue's completion callback.
		            if (PublisherSDK.Instance.SkipStory && !String.IsNullOrEmpty(modeAttributes.outro.dialogueFile))
		            {
		                EventManager.Send<DialogFinished>();
		                EventManager.Send(new GameOver(this.stageResult));
		            }
		            else
		            {
		                EventManager.Send(new Event.Dialog(modeAttributes.outro.dialogueFile, modeAttributes.outro.dialogueID,
		                    () =>
		                    {
		                        EventManager.Send(new GameOver(this.stageResult));
		                    }));
		            }
		        }
		        else
		        {
		            EventManager.Send(new GameOver(this.stageResult));
		        }
		        break;
		    }
		}

		/// <summary>
		/// Sends ActorGroupDestroy when the dead target's group has no members left. Ends the stage
		/// as a loss, framing the target, once no players remain.
		/// </summary>
		protected virtual void OnActorDeadEvent(ActorDead data)
		{
		    Character attacker = data.sender.instance;
		    Character target = data.target.instance;

		    // 이벤트 처리.

		    string groupID = target.fieldInfo.groupID;
		    if (string.IsNullOrEmpty(groupID) == false)
		    {
		        // 적이 그룹에 속하고, 같은 그룹 몬스터가 하나도 없으면 그룹 몬스터가 전멸했다는 이벤트를 날림.
		        if (Field.instance.GetCountOfGroupActors(groupID) == 0)
		        {
		            EventManager.Send(new ActorGroupDestroy(attacker, target));
		        }
		    }

		    // 패배 체크
		    if (field.players.Count == 0)
		    {
		        DoFinish(UIStageResult.Lose, target);
		    }
		}

		/// <summary>
		/// Moves the sound listener, and optionally the camera target, to the newly selected
		/// master.
		/// </summary>
		protected virtual void OnChangeMaster(ChangeMaster data)
		{
		    if(data.master != null)
		    {
		        SoundManager.Instance.listener = data.master.gameObject;

		        if (config.field.playCameraTraceMaster &&
		            field != null &&
		            field.director != null)
		        {
		            field.director.SetTarget(data.master.gameObject, 1);
		        }
		    }
		}

		/// <summary>
		/// Masters in a slot below Support take level, stars, ability and costume from the matching
		/// entry in GameManager.Instance.masters. Every other character falls back to the
		/// AbilityValues row matching its level and group.
		/// </summary>
		protected virtual void OnCharacterCreated(CharacterCreated data)
		{
		    Character character = data.character;

		    SceneManager sceneManager = transform.parent.GetComponent<SceneManager>();
		    if (sceneManager == null)
		        return;

		    Master master = character as Master;
		    if (master != null && master.slotIndex < (int)UserMaster.SlotIndex.Support)
		    {
		        GameManager.Master userMaster = GameManager.Instance.masters[master.slotIndex];
		        if (userMaster != null)
		        {
		            master.level = userMaster.level;
		            master.stars = userMaster.star_grade;
					
		            master.SetAbility(userMaster.GetMaster().GetEvaluateAbility(userMaster));

		            if (userMaster.skin_sid != 0)
		            {
		                CostumeTable costume = CostumeTable.Get(userMaster.skin_sid);
		                if (costume != null)
		                {
		                    GameObject prefab = ResourceManager.LoadPrefab(costume.actorprefab);
		                    master.SetCostume(prefab);
		                }
		            }

		            if (userMaster.owner != null)
		            {
		                List<ItemSkillTable> skills = DataManager.GetAccountPropertySkills(userMaster.owner.properties);

		                // 오라효과
		                List<ItemSkillTable> auraSkills = skills.FindAll(e => e.itemSkillType == (int)ItemSkillTable.Kind.Aura);
		                if (auraSkills.Count > 0)
		                {
		                    // The AccountProperty prefab holds one child per aura, each named by
		                    // its skill ID. Children whose ID is not among the owner's aura skills
		                    // are destroyed. int.Parse throws if a child name is not a number.
		                    GameObject prefab = ResourceManager.InstantiatePrefab("Game/Logic/AccountProperty");
		                    if (prefab != null)
		                    {
		                        prefab.transform.parent = master.transform;
		                        prefab.transform.localScale = Vector3.one;
		                        prefab.transform.localPosition = Vector3.zero;

		                        for (int i = 0; i < prefab.transform.childCount; ++i)
		                        {
		                            Transform child = prefab.transform.GetChild(i);
		                            int id = int.Parse(child.name);

		                            // 받아온 오라가 가지고 있지 않는 오라인 경우
		                            if (auraSkills.Find(e => e.ID == id) == null)
		                            {
		                                // Destroy is deferred until the end of the frame, so
		                                // removing children inside this index loop does not shift
		                                // later indices.
		                                GameObject.Destroy(child.gameObject);
		                            }
		                        }                               
		                    }
		                }
		            }

		            return;
		        }
		    }

		    // Try set AbilityValue
		    AbilityValues stageAbility = AbilityValues.Find(e => e.level == character.level && e.groupID == character.group);
		    if (stageAbility != null)
		        character.SetAbility(stageAbility);
		}

		private void OnFieldTriggerEvent(FieldTriggerEvent data)
		{
		    if(data.trigger != null)
		    {
		        OnFieldTriggerEvent(data.trigger.id, data.trigger.values);		
		    }
		}

		/// <summary>
		/// Handles trigger commands whose first value selects the action. For "npc", "activate"
		/// starts allied NPC masters, and "battle" moves them to the Enemies camp and refreshes
		/// their health bars. For "dialog", it reads a file and an ID from the first two values, or
		/// reports the dialogue as finished when stories are skipped.
		/// </summary>
		protected virtual void OnFieldTriggerEvent(string key, string[] values)
		{
		    if(string.IsNullOrEmpty(key) || values == null || values.Length == 0) 
		        return;

		    switch(key)
		    {
		        case "npc":
		            switch (values[0])
		            {
		                case "activate":
		                    if (field != null && field.allies != null)
		                    {
		                        for (int i = 0; i < field.allies.Count; ++i)
		                        {
		                            Master master = field.allies[i] as Master;
		                            if (master != null && master.flags.Has(Actor.Flags.NPC))
		                                master.Play();
		                        }
		                    }
		                    break;

		                case "battle":
		                    if (field != null && field.allies != null)
		                    {
		                        for (int i = 0; i < field.allies.Count; ++i)
		                        {
		                            Master master = field.allies[i] as Master;
		                            if (master != null && master.flags.Has(Actor.Flags.NPC))
		                            {
		                                master.camp = Actor.Camp.Enemies;
		                                EventManager.Send(new UpdateHealthBar(master));
		                            }
		                        }
		                    }
		                    break;
		            }
		            break;

		        case "dialog":
		            if (!PublisherSDK.Instance.SkipStory)
		            {
		                EventManager.Send(new Event.Dialog(values[0], values[1]));
		            }
		            else
		            {
		                EventManager.Send<DialogFinished>();
		            }
		            break;
		    }
		}

		/// <summary>
		/// Calls damage.Down on every character, the counterpart of the damage.Up call made when
		/// entering Finish.
		/// </summary>
		private void OnAllMasterRevive(AllMasterRevive data)
		{
		    if (field != null)
		    {
		        for (int i = 0; i < field.characters.Length; ++i)
		        {
		            List<Character> list = field.characters[i];
		            if (list != null)
		            {
		                for (int j = 0; j < list.Count; ++j)
		                {
		                    Character character = list[j];
		                    if (character != null)
		                        character.conditions.regist.damage.Down();
		                }
		            }
		        }
		    }
		}
	}
}
