/*
 * Defines the abstract base for game actors: classification enums, a timer-driven state machine
 * with Ready, Play and End states, body and animator setup, and lookup and playback of effect,
 * sound and voice orders. Awake builds the states first, subscribes to death and item events,
 * prepares the body, animator and bounds, and picks a renderer for visibility checks. Start then
 * registers the actor, starts the timer, enters Ready if no state is set yet, and keeps the AI
 * only on the owning peer. State changes go through DoState, which may forward the state path to
 * other peers over RPC before changing the local machine. Animation events carry comma-separated
 * "key:value" commands that are routed to ammo, effect, shake, sfx, vfx and model handlers.
 * ActorBody adds keyed offsets to the owner's position for the model, and ActorBound reads radius
 * and height from the collider and the NavMeshAgent.
 */
using System.Collections.Generic;
using System.Linq;
using Coma.Game.AI;
using Coma.Game.Event;
using Coma.Utility;
using UnityEngine;

namespace Coma.Game {
	/// <summary>
	/// Unity's SelectionBase makes a click on a child model in the scene view select this actor's
	/// object.
	/// </summary>
	[SelectionBase]
	public abstract class Actor : NetworkActor {
		/// <summary>
		/// Each member is a single bit, so values combine with "|"; for example Master | Demon is
		/// 3, and None is 0.
		/// </summary>
		[System.Flags]
		public enum Class {
			None   = 0 << 0,
			Master = 1 << 0,
			Demon  = 1 << 1,
			Minion = 1 << 2,
			Slave  = 1 << 3,
			Tower  = 1 << 4,
			Item   = 1 << 5,
			Wall   = 1 << 6,
		}

		/// <summary>
		/// Bit flags like Class, so Key | NPC is 3.
		/// </summary>
		[System.Flags]
		public enum Flags {
			None = 0 << 0,
			Key  = 1 << 0,
			NPC  = 1 << 1,
		}

		/// <summary>
		/// Only Boss changes behavior here: it makes audibility always true.
		/// </summary>
		public enum Grade {
			Boss   = 0,
			Master = 1,
			Minion = 2,
			Creep  = 3,
			Prop   = 4,
		}

		public enum Size {
			Small	= 3000,
			Medium	= 5000,
			Large	= 7000,
		}

		/// <summary>
		/// These values are the keys of the state machine's states. Both ending and dead test End.
		/// </summary>
		public enum State {
			Ready = 1000,
			Play  = 2000,
			End   = 9000,
		}

		/// <summary>
		/// 우호성
		/// </summary>
		public enum Camp {
			Neutral,
			Allies,
			Enemies,
		}
		
		/// <summary>
		/// 타겟 유형
		/// </summary>
		[System.Flags]
		public enum Targets {
			/// <summary>
			/// Flags combine, so Self | Enemies is 5.
			/// </summary>
			None    = 0 << 0,
			Self    = 1 << 0,
			Friends = 1 << 1,
			Enemies = 1 << 2,
		}

		/// <summary>
		/// onAnimatorEvent receives the raw event before the built-in string commands are parsed.
		/// </summary>
		public delegate void AnimatorEventCallback(AnimationEvent e);

		/**
		 * 액터의 기본 속성
		 */
		[System.Serializable]
		public class ObjectAttributes {
			[Caption("크기", "오브젝트의 크기 분류.")]
			public Size size = Size.Medium;
		}

		/// <summary>
		/// This is set only for actors placed on a field: the group name and this object's index
		/// within that group.
		/// </summary>
		public class FieldInfo {
			public string groupID;	// 오브젝트 그룹 이름
			public int groupIndex;	// 현재 뭉탱이에서 몇번째에서 뽑혀진 오브젝트인가?
		}

		/**
		 * 속성
		 */
		[Caption("기본 속성", "오브젝트의 기본 속성. 외부 변수에 의해 변할 수 없는 고정 값.")]
		public ObjectAttributes objectAttributes;
		/// <summary>
		/// The timer drives the state machine. InitializeStates creates both, and Start plays the
		/// timer.
		/// </summary>
		public Timer timer;
		protected Fsm fsm;
		public string fieldID;			// 필드에 배치되어 있을 경우 에디터에서 등록 된 ID
		public GameObject model;		// 오브젝트의 몸체.. 실제 resource 모델
		/// <summary>
		/// model holds the prefab reference, and body holds the instance used at runtime, which
		/// PrepareBody or CreateBody returns.
		/// </summary>
		[System.NonSerialized] public GameObject body;	// 오브젝트의 몸체.. 'run' animation에 의해 위치나 방향이 변경될 수 있다.
		/// <summary>
		/// body1 must be given the new body each time body changes, so that its stored offsets are
		/// applied to the new model.
		/// </summary>
		[System.NonSerialized] public ActorBody body1;
		[System.NonSerialized] public Animator animator;
		[System.NonSerialized] public Coma.Game.AI.ActorAI logic;
		public FieldInfo fieldInfo = new FieldInfo();	// 필드에 배치해 놓았을 경우, 필드에 대한 정보들

		public Flags flags;
		public Grade grade;
		public Camp camp;
		public ActorBound bound;
		/// <summary>
		/// This is passed to effect events so that related animation, sound and particle commands
		/// share one ID.
		/// </summary>
		[System.NonSerialized] public ControlID controlID;		// 동작에 대한 명령 아이디 (애니메이션, 사운드, 파티클)
		[System.NonSerialized] public Actor owner;
		[System.NonSerialized] public Actor target;
		public AnimatorEventCallback onAnimatorEvent;

		protected Renderer bodyRenderer;

		/**
		 * 기본 property 함수
		 */
		protected enum NetType {
			Local,
			Remote,
		};

		/// <summary>
		/// Local when this peer holds network ownership, Remote otherwise.
		/// </summary>
		protected NetType netType { get { return (GetNetworkOwnership() == true) ? NetType.Local : NetType.Remote; } }
		/// <summary>
		/// This reads 0 until Awake has created bound.
		/// </summary>
		public float radius { get { return (bound != null) ? bound.physics.radius : 0f; } }
		public float height { get { return (bound != null) ? bound.physics.height : 0f; } }
		/// <summary>
		/// These state checks use fsm, which exists only after InitializeStates runs in Awake.
		/// Calling them earlier throws NullReferenceException.
		/// </summary>
		public bool readying { get { return fsm.IsState(State.Ready); } }
		public bool playing { get { return fsm.IsState(State.Play); } }
		public bool ending { get { return fsm.IsState(State.End); } }
		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }
		public bool dead { get { return fsm.IsState(State.End); } }	// 사망 여부 -> ending 상태와 같다. (사용 되는 의미만 다를 뿐)
		public bool shutdowned { get { return fsm.IsNull(); } }	// FSM 이 초기화 되어 아무 상태도 아닐 때 true
		/// <summary>
		/// Gates PlaySfx and PlayVfx. A boss is always audible. Any other actor is audible if its
		/// own renderer or the chosen body renderer is visible to a camera.
		/// </summary>
		public bool audibility {
			get {
				if (grade != Grade.Boss) {
					if (!(renderer && renderer.isVisible)) return bodyRenderer && bodyRenderer.renderer.isVisible;
				}
				return true;
			}
		}
		public virtual bool hitable { get { return false; } }

		/** 
		 * 네트워크 관련 함수
		 */
		protected override NetworkActor GetOwner() {
			return owner;
		}

		/**
		 * 컴포넌트 관련 함수
		 */
		public T AddComponent<T>() where T : MonoBehaviour {
			// Returns null instead of adding when the gameObject reference is null.
			return ((gameObject != null) ? gameObject.AddComponent<T>() : null);
		}

		/**
		 * 유니티 호출 함수
		 */
		protected override void Awake() {
			// InitializeStates runs before the body and abilities are set up, so an override can
			// create the timer and FSM that the rest of Awake and Start rely on.
			base.Awake();

			// state -> overrride 함수에서 초기화 할 수 있도록 순서 조정
			InitializeStates();

			// event
			EventManager.Add<ActorDead>(OnActorDead);
			// Both subscriptions are removed together in OnDestroy through
			// EventManager.Remove(this).
			EventManager.Add<ItemTakenEvent>(OnItemTakenEvent);

			// actor
			body = PrepareBody(model);
			// body1 is created after body exists, so giving it the model applies any offsets right
			// away. None are stored yet at this point.
			body1 = new ActorBody(this);
			body1.model = body;
			// This is the Animator on the actor itself. Animators on the model are destroyed in
			// PrepareBody and CreateBody.
			animator = PrepareAnimator();

			// bound
			bound = new ActorBound(this);

			// 능력치
			LoadAbilitiesFromUnityEngine();

			// 몸체
			if (body != null) {
				// Only direct children of the body are checked, and the last one with a renderer
				// wins. For children A (renderer), B (none) and C (renderer), C is chosen.
				for (int i1 = 0; i1 < body.transform.childCount; ++i1) {
					var child = body.transform.GetChild(i1);
					if (child != null && child.renderer != null) bodyRenderer = child.renderer;
				}
				// If no direct child has a renderer, this falls back to a deeper search that also
				// includes the body itself.
				if (bodyRenderer == null) bodyRenderer = body.GetComponentInChildren<Renderer>();
			}
			else {
				// Without a body, the renderer is taken from the actor's own hierarchy.
				bodyRenderer = GetComponentInChildren<Renderer>();
			}
			ResourceManager.UpdateShader(gameObject);
		}

		/**
		 * 상태 관련 함수
		 */
		protected virtual void InitializeStates() {
			// state-machine
			timer = Timer.Create(this, true);
			// Fsm.Create takes the timer, so the timer must be created first.
			fsm = Fsm.Create(this, timer);
			fsm.AddState(State.Ready, UpdateReadyState, FsmFlags.None);
			fsm.AddState(State.Play, UpdatePlayState, FsmFlags.None);
			fsm.AddState(State.End, UpdateEndState, FsmFlags.None);
		}
		protected abstract void UpdateReadyState(FsmStatus status);
		protected abstract void UpdatePlayState(FsmStatus status);
		protected abstract void UpdateEndState(FsmStatus status);

		/**
		 * 외형 제어 함수
		 * 2015.06.24
		 */
		protected virtual GameObject PrepareBody(GameObject prefab) {
			// 기존에 그놈이 이미 존재하는가?
			Transform model;
			// A child named "model" already under the actor is reused instead of instantiating the
			// prefab, and its own Animator is removed.
			model = transform.FindChild("model");
			if (model != null) {
				var gameObject = model.gameObject;
				if (gameObject != null) {
					// 현재 animator로 construct 되어 있다면 삭제
					var modelAnimator = gameObject.GetComponent<Animator>();
					if (modelAnimator != null) Destroy(modelAnimator);
					return gameObject;
				}
			}

			// The prefab is instantiated only when no "model" child exists.
			return CreateBody(prefab);	// 만들어 주고
		}
		/// <summary>
		/// The instance is named "model" so that PrepareBody and ChangeBody can find it later. It
		/// is reset to the actor's origin with identity rotation and unit scale. Its layer is
		/// copied from the actor, then ChangeLayer is called with the StageLight layer. A null
		/// prefab returns null and creates nothing.
		/// </summary>
		protected GameObject CreateBody(GameObject prefab) {
			// 몸체 만들기
			if (prefab != null) {
				var gameObject = Instantiate(prefab) as GameObject;
				gameObject.name = @"model";
				gameObject.transform.parent = transform;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
				gameObject.layer = this.gameObject.layer;
				gameObject.ChangeLayer(LayerMask.NameToLayer(@"StageLight"));

				// 현재 animator로 construct 되어 있다면 삭제
				var modelAnimator = gameObject.GetComponent<Animator>();
				if (modelAnimator != null) Destroy(modelAnimator);

				return gameObject;
			}
			return null;
		}
		/// <summary>
		/// Replaces the child named "model" only when a prefab is given; otherwise the current body
		/// is left as it is.
		/// </summary>
		protected void ChangeBody(GameObject prefab, bool local) {
			if (prefab != null) {
				// 기존 바디 지우기
				var bodyTransform = transform.FindChild(@"model");
				if (bodyTransform != null) Destroy(bodyTransform.gameObject);

				// 새로운 바디 만들기
				body = CreateBody(prefab);
				body1.model = body;
			}
		}
		/// <summary>
		/// Swaps the model, controller and avatar together, and does nothing unless all three are
		/// non-null.
		/// </summary>
		public virtual void ChangeBody(GameObject prefab, RuntimeAnimatorController controller, Avatar avatar) {
			// actor, animator controller, avatar 유효성 체크
			if ((prefab != null) && (controller != null) && (avatar != null)) {
				// animator를 element state 로 가져갈 것이므로 달리기 상태에 있는지 체크 해 둔다.
				var isRunning = false;
				if (animator != null) {
					// The run state is checked on layer 0 before the controller changes, because
					// Rebind resets the animator state.
					isRunning = animator.GetCurrentAnimatorStateInfo(0).IsName(@"run");
				}

				// 기존 바디 지우기
				if (body != null) {
					// Detaching first takes the old body out of the hierarchy at once, because
					// Destroy only completes at the end of the frame.
					body.transform.parent = null;
					Destroy(body);
				}

				// 새로운 바디 만들기
				body = CreateBody(prefab);
				body1.model = body;

				// 캐릭터의 animator 정보를 설정
				if (animator != null) {
					animator.runtimeAnimatorController = controller;
					animator.avatar = avatar;
					// Rebind makes the Animator bind again after the controller and avatar are
					// replaced. A running actor is then put back into "run", with replace forcing
					// a restart.
					animator.Rebind();
					if (isRunning == true) {
						animator.SetBool(@"run", true);
						PlayAnimation(@"run", true);
					}
				}

				// shader rebuild for animator
				ResourceManager.UpdateShader(body);
			}
		}
		/// <summary>
		/// Rebinds the actor's own Animator if it has one, and returns null otherwise.
		/// </summary>
		protected Animator PrepareAnimator() {
			Animator animator;
			animator = GetComponent<Animator>();
			if (animator != null) animator.Rebind();
			return animator;
		}
		/// <summary>
		/// This is a hook for subclasses. It is also called from OnDrawGizmos in the editor.
		/// </summary>
		protected virtual void LoadAbilitiesFromUnityEngine() {
		}

		/**
		 * 유니티 호출 함수
		 */
		protected virtual void Start() {
			// Registers with IDManager so that RPC_DoState can resolve this actor by id. OnDestroy
			// removes it.
			IDManager.Add(this);

			if (timer != null) timer.Play();
			// Enters Ready only when the FSM has no state, so a state set earlier is kept.
			if (fsm != null && fsm.IsNull()) DoReady();

			// AI는 네트워크에서 소유권 가지고 있는 것만 동작하도록 한다.
			if (logic == null) logic = GetComponent<ActorAI>();
			// On peers without ownership, logic is cleared, so the AI reference is used only by
			// the owner.
			if (GetNetworkOwnership() == false) logic = null;
		}
		public virtual void Pause(bool pause) {
			if (timer != null) timer.Pause(pause);
		}
		/// <summary>
		/// Looks in the actor's own stock first and falls back to the Field's stock. For example, a
		/// name missing here but present on the field returns the field's order, and a name missing
		/// in both returns null.
		/// </summary>
		private T GetActorOrder<T>(string name) where T : ActorOrder {
			T order = null;

			// 내 자신이 가지고 있는지?
			var stock = GetComponent<ActorStock<T>>();
			if (stock != null) order = stock.Get(name);

			// field에 리소스가 존재하는지?
			if (order == null) {
				if (Field.instance != null) {
					stock = Field.instance.GetComponent<ActorStock<T>>();
					if (stock != null) order = stock.Get(name);
				}
			}

			return order;
		}
		/// <summary>
		/// Picks, among several stocks on this actor, the one whose id matches case-insensitively.
		/// The field fallback ignores the id and uses the field's first stock of that type.
		/// </summary>
		private T GetActorOrder<T>(string id, string name) where T : ActorOrder {
			T order = null;

			// 내 자신이 가지고 있는지?
			var stock = GetComponents<ActorStock<T>>().Find(e => e.id.ToLower().Equals(id.ToLower()));
			if (stock != null) order = stock.Get(name);

			// field에 리소스가 존재하는지?
			if (order == null) {
				if (Field.instance != null) {
					stock = Field.instance.GetComponent<ActorStock<T>>();
					if (stock != null) order = stock.Get(name);
				}
			}

			return order;
		}
		private T GetActorOrder<T>(int index) where T : ActorOrder {
			T order = null;

			// 내 자신이 가지고 있는지?
			var stock = GetComponent<ActorStock<T>>();
			if (stock != null) order = stock.Get(index);

			// field에 리소스가 존재하는지?
			if (order == null) {
				if (Field.instance != null) {
					stock = Field.instance.GetComponent<ActorStock<T>>();
					if (stock != null) order = stock.Get(index);
				}
			}

			return order;
		}

		/**
		 * actor sequence access 함수
		 */
		public AmmoOrder GetAmmoOrder(string name) {
			return GetActorOrder<AmmoOrder>(name);
		}
		public AmmoOrder GetAmmoOrder(int index) {
			return GetActorOrder<AmmoOrder>(index);
		}

		public EffectOrder GetEffectOrder(string name) {
			return GetActorOrder<EffectOrder>(name);
		}
		public EffectOrder GetEffectOrder(int index) {
			return GetActorOrder<EffectOrder>(index);
		}

		public StatusOrder GetStatusOrder(string name) {
			return GetActorOrder<StatusOrder>(name);
		}
		public StatusOrder GetStatusOrder(int index) {
			return GetActorOrder<StatusOrder>(index);
		}

		public SFXOrder GetSFXOrder(string name) {
			return GetActorOrder<SFXOrder>(name);
		}
		public SFXOrder GetSFXOrder(int index) {
			return GetActorOrder<SFXOrder>(index);
		}

		public VfxOrder GetVFXOrder(string name) {
			// The stock id comes from the saved voice option, so the voice setting selects which
			// set of voice orders is used.
			return GetActorOrder<VfxOrder>(Coma.Data.SaveData.option.voice, name);
		}

		/**
		 * actor sequence access 함수
		 */
		protected void PlayEffect(string name) {
			PlayEffect(name, null);
		}
		protected void PlayEffect(string name, ControlID controlID) {
			// "a,b" sends two CreateEffect events. Names are not trimmed, so "a, b" looks up " b",
			// and names with no order are skipped.
			var effects = name.Split(',');
			for (int i1 = 0; i1 < effects.Length; ++i1) {
				var order = GetEffectOrder(effects[i1]);
				if (order != null)
					EventManager.Send<CreateEffect>(new CreateEffect(controlID, this, order), false);
			}
		}
		protected void StopEffect(string name) {
			StopEffect(name, null);
		}
		protected void StopEffect(string name, ControlID controlID) {
			var effects = name.Split(',');
			for (int i1 = 0; i1 < effects.Length; ++i1) {
				var order = GetEffectOrder(effects[i1]);
				if (order != null)
					EventManager.Send<RemoveEffect>(new RemoveEffect(controlID, this, order.name), false);
			}
		}

		/**
		 * sfx 재생 함수
		 */
		public void PlaySfx(string name) {
			// Nothing plays while audibility is false. Each comma-separated name plays at the
			// actor's position through its own AudioSource.
			if (audibility == true) {
				var sfxs = name.Split(',');
				for (int i1 = 0; i1 < sfxs.Length; ++i1) {
					var order = GetSFXOrder(sfxs[i1]);
					if (order != null) {
						Singleton<SoundManager>.Instance.PlaySFX(position, order.prefab.source, audio, order.prefab.volume, order.prefab.delay, order.prefab.ignoreDistance);
					}
				}
			}
		}
		public void PlaySfx(int index) {
			if (audibility == true) {
				var order = GetSFXOrder(index);
				if (order != null) {
					Singleton<SoundManager>.Instance.PlaySFX(position, order.prefab.source, audio, order.prefab.volume, order.prefab.delay, order.prefab.ignoreDistance);
				}
			}
		}

		/**
		 * vfx 재생 함수
		 */
		public void PlayVfx(string name) {
			if (audibility == true) {
				var vfxs = name.Split(',');
				for (int i1 = 0; i1 < vfxs.Length; ++i1) {
					var order = GetVFXOrder(vfxs[i1]);
					if (order != null) {
						// A voice plays only if it has an asset and a volume above zero, and
						// unlike SFX it never ignores distance.
						if (order.source != null && order.source.asset != null && order.volume > .0f) {
							Singleton<SoundManager>.Instance.PlaySFX(position, order.source.asset, audio, order.volume, order.delay, false);
						}
					}
				}
			}
		}

		/**
		 * 행동(animation, sound, particle) function
		 */
		public void PlayAnimation(string name, bool replace = false) {
			if (animator != null && !string.IsNullOrEmpty(name)) {
				// Without replace, a state already playing on layer 0 is not restarted.
				if (replace == true || !animator.GetCurrentAnimatorStateInfo(0).IsName(name)) animator.Play(name);
			}
		}
		public void PlayAnimation(string name, bool replace, ID<Actor> targetID) {
			// target is set first so that code reacting to the animation can use it.
			target = targetID.instance;
			PlayAnimation(name, replace);
		}

		/**
		 * 상태 처리 함수
		 */
		protected bool DoState(params object[] path) {
			// RPC로 상태 변화값 보내기
			if (NeedCallRPC()) {
				// An empty string stands for "no target" because the RPC needs a string. The
				// receiver checks its length.
				var targetId = (target != null) ? target.id : string.Empty;
				// Each part is turned into text and joined with '/', for example (State.Play)
				// gives "Play" and (State.Play, "Attack") gives "Play/Attack". The receiver passes
				// the split strings, not enum values, to the FSM.
				var statePath = string.Join("/", path.Select(x => x.ToString()).ToArray());
				// RPCMode.Others sends to every other peer, and the local change is made below.
				networkView.RPC("RPC_DoState", RPCMode.Others, targetId, statePath);
			}

			// 로컬 FSM 상태 변경
			if (fsm != null) {
				fsm.SetState(path);
			}

			// The result is always true, even when fsm is null and no state changed.
			return true;
		}
		[RPC] protected void RPC_DoState(string targetID, string statePath) {
			// target을 먼저 등록해주어야 한다.
			if (targetID.Length > 0) target = IDManager.Get(targetID);
			DoState(statePath.Split('/'));
		}
		public virtual bool DoReady() { return DoState(State.Ready); }	// 시작
		public virtual bool DoPlay() { return DoState(State.Play); }	// 동작 중
		public virtual bool DoEnd() {	// 끝났음
			// A second DoEnd logs a warning and returns false without sending an RPC.
			if (ending == false) return DoState(State.End);
			Debug.LogWarning(string.Format("actor already end. ({0})", gameObject.name));
			return false;
		}
		// manager에 알린다.. off state로 간다. 더 이상 할게 없다.
		// 이게 false라면.. 비동기 방식으로 할게 있어.. 하자마자 액터 지우지마.
		// 액터는 invalidate fsm으로 전이하고, 상태 모니터링은 actor manager 같은데서 한다.
		protected virtual void Shutdown() {
			// field character -> shutdown event broadcasting
			var character = this as Character;
			// Only Character actors send the shutdown event, but every actor is destroyed.
			if (character != null) EventManager.Send<ActorShutdown>(new ActorShutdown(character), false);

			// 액터 파괴
			Destroy(gameObject);
		}

		/**
		 * 액터 상태 관련 함수
		 */
		protected virtual void Update() {
			// virtual method
		}
		protected virtual void UpdateSpawn(FsmStatus status) {
			// virtual method
		}
		protected virtual void UpdateIdle(FsmStatus status) {
			// virtual method
		}
		protected virtual void UpdateDead(FsmStatus status) {
			// Acts only on the Update condition. For a Character without ActorPhysics, an enabled
			// NavMeshAgent is turned off.
			switch (status.condition) {
				case FsmCondition.Update:
				{
					// 죽으면 중지 시키는 컴포넌트들
					if (this is Character) {
						var physics = GetComponent<Coma.Game.ActorPhysics>();
						if (physics == null) {
							var navAgent = GetComponent<NavMeshAgent>();
							if (navAgent != null && navAgent.enabled == true) navAgent.enabled = false;
						}
					}
				}
				break;
			}
		}

		/** 
		 * 타겟 함수
		 */
		public Character FindTarget(Targets types, float radius) {
			// Returns the first element in the order Field gives, or null when the list is empty.
			var list = FindTargets(types, radius);
			return (list.Length > 0) ? list[0] : null;
		}
		public Character FindTarget(Targets types, ActorRange range) {
			var list = FindTargets(types, range);
			return (list.Length > 0) ? list[0] : null;
		}
		public Character FindTarget(Targets types, Vector3 direction, ActorRange range) {
			var list = FindTargets(types, direction, range);
			return (list.Length > 0) ? list[0] : null;
		}
		/// <summary>
		/// A plain radius becomes a Circle range around the actor.
		/// </summary>
		public Character[] FindTargets(Targets types, float radius) {
			var range = new ActorRange();
			range.type = ActorRange.Type.Circle;
			range.circle.radius = radius;
			return Field.instance.FindActors(this, types, range);
		}
		public Character[] FindTargets(Targets types, ActorRange range) {
			return Field.instance.FindActors(this, types, range);
		}
		public Character[] FindTargets(Targets types, Vector3 direction, ActorRange range) {
			// The direction becomes a rotation, and the search uses this actor's position and camp
			// explicitly.
			var newRotation = Coma.Utility.SBMath.RotationFromDirection(direction);
			return Field.instance.FindActors(this, position, newRotation, camp, types, range);
		}
		public Character[] FindEnemies(ActorRange range) {
			return Field.instance.FindEnemies(this, range);
		}
		public Character FindEnemy(ActorRange range) {
			var enemies = Field.instance.FindEnemies(this, range);
			return (enemies != null && enemies.Length > 0) ? enemies[0] : null;
		}
		public Character FindEnemy(float radius) {
			var range = new ActorRange();
			range.type = ActorRange.Type.Circle;
			range.circle.radius = radius;
			return FindEnemy(range);
		}
		public Character FindEnemy(Vector3 direction, ActorRange range) {
			var newRotation = Coma.Utility.SBMath.RotationFromDirection(direction);
			var enemies = Field.instance.FindEnemies(camp, position, newRotation, range);
			return (enemies != null && enemies.Length > 0) ? enemies[0] : null;
		}
		public Character[] FindFriends(ActorRange range) {
			return Field.instance.FindFriends(this, range, false);
		}
		public Character FindFriend(ActorRange range) {
			var friends = Field.instance.FindFriends(this, range, false);
			return (friends != null && friends.Length > 0) ? friends[0] : null;
		}
		protected virtual void SetTarget(Actor target) {
			// virtual method
		}

		/**
		 * 유니티 호출 함수
		 */
		protected virtual void OnDestroy() {
			// This removal pairs with IDManager.Add in Start and the subscriptions in Awake.
			IDManager.Remove(this);

			// event receiver 제거
			EventManager.Remove(this);
		}
		protected virtual void OnTriggerEnter(Collider collider) {
			// virtual method
		}
		protected void OnAnimatorEvent(AnimationEvent e) {
			if (onAnimatorEvent != null) onAnimatorEvent(e);

			// 넘어오는 명령들
			// ammo : ammo_name : null
			// effect : effect_name : null
			// shake : camera_shaker_name : 1.0f
			// sfx : sfx_name : null
			// vfx : vfx_name : null
			// model : [ show || hide ] : null

			var sequences = e.stringParameter.Split(',');
			// For example, "effect:hit,Sfx:3" yields ("effect","hit") and ("sfx","3"). Keys are
			// lowercased but values are not, and anything after a second ':' is dropped.
			for (int i1 = 0; i1 < sequences.Length; ++i1) {
				var sequence = sequences[i1].Split(':');
				var key = sequence[0].ToLower();
				var value = (sequence.Length > 1) ? sequence[1] : string.Empty;
				OnAnimatorEvent(key, value);
			}
		}
		protected virtual void OnAnimatorEvent(string key, string value) {
			// Unknown keys are ignored. Subclasses can override this to add commands.
			switch (key) {
				case "ammo":
				OnAnimatorAmmoEvent (value);
				break;

				case "effect":
				OnAnimatorEffectEvent (value);
				break;

				case "shake":
				OnAnimatorCameraShakeEvent (value, this);
				break;

				case "sfx":
				OnAnimatorSoundEvent (value);
				break;

				case "vfx":
				OnAnimatorVoiceEvent (value);
				break;

				case "model":
				OnAnimatorModelEvent (value);
				break;
			}
		}
		public virtual void OnAnimatorAmmoEvent(string name) {
			var character = this as Character;
			// The third argument is true only when the character's current action is a Skill.
			if (character != null)
				character.CreateAmmo(target, name, character.action != null && character.action.type == CharacterAction.Type.Skill);
		}
		public virtual void OnAnimatorEffectEvent(string name) { 
			var character = this as Character;
			if (character == null) return;

			// A name starting with a digit is read as an index, so "3" means stock index 3. A name
			// such as "3a" makes int.Parse throw FormatException.
			var order = (name != null && name.Length > 0 && name[0] >= '0' && name[0] <= '9') ? GetEffectOrder(int.Parse(name)) : GetEffectOrder(name);
			// The character's current action is passed as the effect's control ID.
			if (order != null) EventManager.Send<CreateEffect>(new CreateEffect(character.action, this, order), false);
		}
		public virtual void OnAnimatorCameraShakeEvent(string name, Actor owner) {
			// When IsNumeric accepts the name, it is parsed as an unsigned number for the
			// director's shake. Any other name is sent as a field camera shake event.
			if (name.IsNumeric()) {
				Field.instance.director.Shake0(owner, uint.Parse(name));
			}
			else {
				EventManager.Send<ShakeFieldCamera>(new ShakeFieldCamera(name), false);
			}
		}
		public virtual void OnAnimatorSoundEvent(string name) { 
			var character = this as Character;
			if (character == null) return;

			// Same digit rule as effects: the index overload for "2", the comma-separated name
			// overload otherwise.
			if (name != null && name.Length > 0 && name[0] >= '0' && name[0] <= '9') PlaySfx(int.Parse(name));
			else PlaySfx(name);
		}
		public virtual void OnAnimatorVoiceEvent (string name) {
			PlayVfx (name);
		}
		public virtual void OnAnimatorModelEvent (string name) {
			// Only "show" and "hide" do anything, and both assume body is not null.
			switch (name) {
			case "show":
				this.body.SetActive (true);
				break;
				
			case "hide":
				this.body.SetActive (false);
				break;
			}
		}
		protected virtual void OnActorDead(ActorDead data) {
			// data.target and data.sender are cast to Character, so a non-Character in either
			// throws InvalidCastException. Owner and target are cleared only after their callbacks
			// have received them.
			if ((Character)data.target == this) OnDead((Character)data.sender);
			if (owner != null && owner == (Character)data.target) {
				OnOwnerDead(owner);
				owner = null;
			}
			if (target != null) {
				if (target == (Character)data.target) {
					OnTargetDead(target);
					target = null;
				}
			}
		}
		protected virtual void OnDead(Actor sender) {
			// virtual method
		}
		protected virtual void OnOwnerDead(Actor owner) {
			// virtual method
		}
		protected virtual void OnTargetDead(Actor target) {
			// virtual method
		}
		protected virtual void OnItemTakenEvent(ItemTakenEvent data) {
			// target is dropped only when the taken item is no longer takable.
			if (data.item != null && data.item.instance.takable == false) {
				if (target == (Item)data.item) target = null;
			}
		}
		protected virtual void OnDrawGizmos() {
			// Runs in the editor so that gizmos reflect the current ability values.
			LoadAbilitiesFromUnityEngine();
		}
	}

	/// <summary>
	/// Keeps keyed position offsets and places the model at the owner's position plus their sum.
	/// </summary>
	public class ActorBody {
		public Actor owner;

		private GameObject _model;
		/// <summary>
		/// This is created on the first SetTranslate, and any object can serve as a key.
		/// </summary>
		private Dictionary<object, Vector3> translates;

		public ActorBody(Actor owner) {
			this.owner = owner;
		}

		public GameObject model {
			get { return _model; }
			set {
				_model = value;
				ApplyTranslates();
			}
		}

		/// <summary>
		/// Setting an existing id replaces its offset instead of adding a second one.
		/// </summary>
		public void SetTranslate(object id, Vector3 translate) {
			if (translates == null) translates = new Dictionary<object, Vector3>();
			if (translates.ContainsKey(id) == true) translates[id] = translate;
			else translates.Add(id, translate);
			ApplyTranslates();
		}
		/// <summary>
		/// Unknown ids are ignored and do not move the model.
		/// </summary>
		public void ResetTranslate(object id) {
			if (translates != null) {
				if (translates.ContainsKey(id) == true) {
					translates.Remove(id);
					ApplyTranslates();
				}
			}
		}

		/// <summary>
		/// For an owner at (1,0,0) with offsets (0,1,0) and (0,0.5,0), the model goes to (1,1.5,0).
		/// Until the first SetTranslate, the model is not moved. After the last offset is removed,
		/// it snaps to the owner's position.
		/// </summary>
		private void ApplyTranslates() {
			if (owner == null || _model == null || translates == null)
				return;

			var delta = owner.position;
			foreach (var pair in translates) {
				delta += pair.Value;
			}
			_model.transform.position = delta;
		}
	}

	/// <summary>
	/// Physics values come from the actor's collider, and visual values come from its NavMeshAgent.
	/// </summary>
	public class ActorBound {
		public class Values {
			public float radius;
			public float height;
		}

		public Values physics;
		public Values visual;

		/// <summary>
		/// Values are read once here, so later changes to the collider or agent are not reflected.
		/// </summary>
		public ActorBound(Actor owner) {
			physics = new Values ();
			physics.radius = GetPhysicsRadius(owner);
			physics.height = GetPhysicsHeight(owner);

			visual = new Values ();
			visual.radius = GetVisualRadius(owner);
			visual.height = GetVisualHeight(owner);
		}

		public static float GetPhysicsRadius(Actor target) {
			if(target != null) {
				var component = target.GetComponent<Collider>();
				// GetComponent returns one collider. A box's radius is half its x size, and other
				// collider types give 0.
				if (component is SphereCollider) return (component as SphereCollider).radius;
				if (component is CapsuleCollider) return (component as CapsuleCollider).radius;
				if (component is BoxCollider) return (component as BoxCollider).size.x * .5f;
			}
			return .0f;
		}
		public static float GetVisualRadius(Actor target) {
			if(target != null) {
				// Without a NavMeshAgent, the visual radius is 0.
				var navAgent = target.GetComponent<NavMeshAgent>();
				if (navAgent != null) return navAgent.radius;
			}
			return .0f;
		}
		public static float GetPhysicsHeight(Actor target) {
			if(target != null) {
				var component = target.GetComponent<Collider>();
				// A sphere's height is its diameter, for example 2 for radius 1.
				if (component is SphereCollider) return (component as SphereCollider).radius * 2f;
				if (component is CapsuleCollider) return (component as CapsuleCollider).height;
				if (component is BoxCollider) return (component as BoxCollider).size.y;
			}
			return .0f;
		}
		public static float GetVisualHeight(Actor target) {
			if(target != null) {
				var navAgent = target.GetComponent<NavMeshAgent>();
				// Without a NavMeshAgent, the visual height is 0.
				if (navAgent != null) return navAgent.height;
			}
			return .0f;
		}
	}
}
