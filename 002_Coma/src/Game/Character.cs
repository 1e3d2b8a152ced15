/*
 * Runs a game character on a NavMeshAgent. It holds the character's ability values and condition
 * counters, tracks current life, and runs a layered state machine (Ready, Play, End) whose
 * per-state update methods move, attack, use skills, get held, die and respawn. Player input from
 * a controller is read each frame in UpdateControl, while AI logic and network peers reach the
 * same paths through DoGo, DoChase, DoAttack, DoSkill and the RPC-marked selection methods.
 * Incoming damage goes through Hit, where only the peer that owns the sender changes life and
 * broadcasts ActorDamage; other peers apply that event in OnActorDamage. The current action and
 * the queued next action are shared state that the input handler, the state updates and the
 * release helpers pass between each other.
 */
namespace Coma.Game
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Coma;
    using Coma.Game.AI;
    using Coma.Game.Event;
    using Coma.Game.GUI;
    using Coma.Utility;
    using Coma.Data;

    /// <summary>
    /// NavMeshAgent is required because Awake, movement, warping and the death states all read nav,
    /// and MoveTo, Warp, CreateHealthBar and OnAbilitiesChanged use it without a null check.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    public class Character : Actor
    {
        /// <summary>
        /// Null typed as Character, usable wherever a constant Character value is needed.
        /// </summary>
        public const Character zero = null;

        /// <summary>
        /// Seconds between life-recovery ticks. Start and Hit pass it when they start or restart
        /// recovery.
        /// </summary>
        const float recoveryDelay = 2f;

        public int level;
        public int group;
        /// <summary>
        /// Star rank. SetAbility removes the Passive child below 4, and SetSkillIcons opens skills
        /// by it. The value 99 bypasses both.
        /// </summary>
        public int stars;
        public string iconName;
        /// <summary>
        /// When true, Play creates a health bar through CreateHealthBar if none exists yet.
        /// </summary>
        public bool miniHealthBar = true;
        /// <summary>
        /// Created in Play and updated on damage, heal and resurrection. Its GameObject is
        /// destroyed in OnDestroy.
        /// </summary>
        protected MiniHealthBar healthBar;

        /// <summary>キャラクター属性</summary>
        public CharacterAttributes characterAttributes;
        /// <summary>能力値</summary>
        public Abilities abilities = new Abilities();
        /// <summary>状態</summary>
        public Conditions conditions;

        /// <summary>
        /// Hides Actor.logic and returns it cast to CharacterAI, or null when the base logic is of
        /// another type.
        /// </summary>
        public new CharacterAI logic
        {
            get { return base.logic as CharacterAI; }
        }

        /// <summary>行動フェーズ</summary>
        [NonSerializedAttribute]
        public ActorPhases phases;
        /// <summary>着せ替え</summary>
        [NonSerializedAttribute]
        public ActorCostumes costumes;
        /// <summary>プレイヤー操作用コントローラ</summary>
        [NonSerializedAttribute]
        public Controller controller;

        /// <summary>
        /// Maximum life, read from the current body health ability. The life field holds the
        /// current value, kept between 0 and this.
        /// </summary>
        public float health { get { return (float)abilities.body.health; } }
        /// <summary>現行体力</summary>
        [NonSerializedAttribute]
        public float life;

        public float force { get { return (float)abilities.power.force; } }
        public float critical { get { return (float)abilities.power.critical; } }
        public float speed { get { return (float)abilities.body.speed; } }
        public float angular { get { return (float)abilities.body.angular; } }

        /// <summary>
        /// Any life above zero counts as alive. Hit and OnActorDamage clamp life at 0, so 0 means
        /// dead.
        /// </summary>
        public bool alive { get { return life > 0f; } }
        public float detect { get { return (float)abilities.detect.visible; } }
        public float blind { get { return (float)abilities.detect.blind; } }

        /// <summary>
        /// A character is focused while a player Controller is attached.
        /// </summary>
        public bool focused { get { return controller != null; } }
        /// <summary>
        /// Each lock is a Counter from conditions.locks, and the character may do the thing while
        /// the counter reads false. Locks raised by several sources, such as the move and rotate
        /// locks raised in the airborne state, stay in force until each is lowered.
        /// </summary>
        public bool movable { get { return !conditions.locks.move; } }
        public bool rotatable { get { return !conditions.locks.rotate; } }
        public bool attackable { get { return !conditions.locks.attack; } }
        public bool skillable { get { return !conditions.locks.skill; } }
        /// <summary>
        /// Hits land only while the character is alive and after Play has set hitAccept; Stop
        /// clears it.
        /// </summary>
        public override bool hitable { get { return alive && hitAccept; } }
        /// <summary>
        /// A character that resists holding, or is already in a Hold state, cannot be held, so
        /// DoHold never re-enters Hold.
        /// </summary>
        public bool holdable { get { return !conditions.regist.hold && !fsm.IsState(State.Play, PlayState.Hold); } }

        /// <summary>待機中か否か</summary>
        public bool idling { get { return fsm.IsState(State.Play, PlayState.Idle); } }
        /// <summary>移動中か否か</summary>
        public bool moving { get { return fsm.IsState(State.Play, PlayState.Move); } }
        /// <summary>追跡中か否か</summary>
        public bool chasing { get { return fsm.IsState(State.Play, PlayState.Move, MoveState.Chase); } }
        /// <summary>攻撃中か否か</summary>
        public bool acting { get { return fsm.IsState(State.Play, PlayState.Act); } }
        /// <summary>拘束されているか否か</summary>
        public bool holding { get { return fsm.IsState(State.Play, PlayState.Hold); } }

        /// <summary>自動操作か否か</summary>
        public bool autoPlay { get { bool const_B = true; return controller == null || Field.instance.autoPlay == const_B; } }
        /// <summary>プレイヤー操作中か否か</summary>
        public bool manual { get { bool const_B = true; return !autoPlay || controller.busy == const_B; } }
        
        /// <summary>行動不能か否か</summary>
        public bool busy { get { return acting || holding || (focused && controller.busy); } }

        /// <summary>今行動している処理</summary>
        [NonSerializedAttribute]
        public CharacterAction action;
        /// <summary>最初に選択された攻撃</summary>
        private CharacterAction firstAttack;
        /// <summary>次に行おうとしている行動</summary>
        [NonSerializedAttribute]
        public CharacterAction nextAction;

        /// <summary>
        /// Set true in Play and false in Stop; it feeds hitable.
        /// </summary>
        [NonSerializedAttribute]
        public bool hitAccept;

        /// <summary>
        /// Respawn returns the character here. Start sets it to the starting position, and a jump
        /// spawn replaces it with the landing point.
        /// </summary>
        [NonSerializedAttribute]
        public Vector3 spawnPoint;
        /// <summary>
        /// Landing point and start delay for the jump spawn begun by Play(Vector3, float).
        /// </summary>
        private Vector3 spawnTarget;
        private float spawnDelay;
        /// <summary>
        /// Holds the agent's avoidance priority from Awake so that Ressurection can put it back.
        /// </summary>
        public Backup backup;

        [NonSerializedAttribute]
        public NavMeshAgent nav;
        /// <summary>
        /// Runtime flags. airing is true only while the character is in the airborne hold state.
        /// </summary>
        protected Properties properties = new Properties();
        /// <summary>
        /// Skinned mesh renderers whose materials the shader helpers edit. The list is refreshed
        /// whenever the body changes.
        /// </summary>
        protected Renderer[] renderers;
        /// <summary>
        /// Tint color from the last hit reaction. OnUpdateTintAlpha pairs it with the tweened
        /// alpha.
        /// </summary>
        protected Color tintColor;
        /// <summary>
        /// Multicast delegate called in Hit just before damage applies. Any handler that returns
        /// false cancels the rest of the hit.
        /// </summary>
        public HitHandler hitHandler;
        /// <summary>
        /// The character's own random source for attack and skill choices. Play sends its seed to
        /// other peers.
        /// </summary>
        public Coma.Utility.SBRandom random;

        /// <summary>
        /// The active life-recovery tick, or null while recovery is stopped.
        /// </summary>
        private TimerTick recoveryTick;

        /// <summary>
        /// Spawn settings. The Ready states read type and autoPlay.
        /// </summary>
        public SpawnAttributes spawnAttributes = new SpawnAttributes();

        /// <summary>
        /// Values saved at Awake so they can be restored after death.
        /// </summary>
        public struct Backup
        {
            public int avoidencePriority;
        }

        /// <summary>
        /// Runs the base loading, then has Abilities.Evaluate recompute all eighteen ability
        /// entries so the derived values match the loaded data.
        /// </summary>
        protected override void LoadAbilitiesFromUnityEngine()
        {
            base.LoadAbilitiesFromUnityEngine();
            abilities.Evaluate();
        }

        /// <summary>
        /// Sets up the agent and fills life to its maximum. Also subscribes to the damage,
        /// unhitable and option events, collects renderers, and builds the costume stack and the
        /// random source.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            nav = GetComponent<NavMeshAgent>();

            // 現行体力を最大値で初期化
            life = (float)abilities.body.health;

            // OnActorDamage applies damage events sent over the network. OnActorUnhitable drops a
            // target that can no longer be hit. OnApplyOption swaps shaders when an option is
            // applied.
            EventManager.Add<ActorDamage>(OnActorDamage);
            EventManager.Add<ActorUnhitable>(OnActorUnhitable);
            EventManager.Add<ApplyOption>(OnApplyOption);

            // Renderers must be collected before the next line, because OnApplyOption changes
            // their shaders.
            renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            // Applies the current quality level once, so the materials match the option in effect
            // at start.
            OnApplyOption(new ApplyOption(UnityEngine.QualitySettings.GetQualityLevel()));

            phases      = GetComponentInChildren<ActorPhases>();
            costumes    = new ActorCostumes(this);

            // Saves the agent's avoidance priority, or 99 when no agent is found, for Ressurection
            // to restore.
            backup.avoidencePriority = nav != null ? nav.avoidancePriority : 99;

            // Seeds the character's own generator from Unity's global random in the range 0 to
            // short.MaxValue, so each character starts on its own sequence until Play syncs it.
            random = new Coma.Utility.SBRandom((int)UnityEngine.Random.Range(0, short.MaxValue));
        }

        /// <summary>
        /// Replaces the body with the given prefab and records it on the costume stack. The current
        /// costume is popped first, so each swap leaves one entry. The prefab's Animator controller
        /// and avatar are used only when both exist; otherwise the current ones carry over. Null
        /// input does nothing.
        /// </summary>
        public void SetCostume(GameObject go)
        {
            if (go == null) { return; }
            costumes.Pop();
            Animator anim = go.GetComponent<Animator>();
            RuntimeAnimatorController animController = animator.runtimeAnimatorController;
            Avatar animAvatar = animator.avatar;
            if (anim != null && anim.avatar != null && anim.runtimeAnimatorController != null)
            {
                animController = anim.runtimeAnimatorController;
                animAvatar = anim.avatar;
            }
            ChangeBody(go, animController, animAvatar);
            costumes.Push(go, animController, animAvatar);
        }

        /// <summary>
        /// After the base swap, collects renderers again from the new body and cancels any queued
        /// skill. It then sets bodyRenderer, keeps a dead character in its dead pose, and lets an
        /// ActorTemplate on the prefab adjust this GameObject.
        /// </summary>
        public override void ChangeBody(GameObject prefab, RuntimeAnimatorController controller, Avatar avatar)
        {
            base.ChangeBody(prefab, controller, avatar);

            renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            UnselectSkill();
            // A body with no skinned meshes leaves bodyRenderer at its previous value.
            if (renderers.Length > 0) { bodyRenderer = renderers[0]; }
            // A dead character that changes costume plays the dead animation again on the new
            // body.
            if (alive == false) { PlayAnimation("dead", true); }

            ActorTemplate replacer = prefab.GetComponent<ActorTemplate>();
            if (replacer != null) { replacer.Replace(gameObject); }
        }

        /// <summary>
        /// Walks the hierarchy below transform depth-first and disables the renderer of each child
        /// whose name starts with head. A matching child is not searched further, so its own
        /// children keep their renderers; children that don't match are searched recursively.
        /// Example: with head "Box_", a child named "Box_hit" is hidden and its subtree skipped.
        /// </summary>
        void HideNode(Transform transform, string head)
        {
            for (int i = 0; i < transform.childCount; i++) {
                Transform child = transform.GetChild(i);
                if (child.name.StartsWith(head)) {
                    if (child.renderer) { child.renderer.enabled = false; }
                    continue;
                }

                HideNode(child, head);
            }
        }

        protected override void Start()
        {
            base.Start();

            // Announces the character before the rest of Start runs.
            EventManager.Send(new CharacterCreated(this));

            // Records the starting position as the respawn point.
            spawnPoint = transform.position;
            // Pushes the speed and angular-speed abilities into the agent.
            OnAbilitiesChanged();
            // Starts recovery only if the character begins below full life with recovery above
            // zero; otherwise StartRecoveryTick adds no tick.
            StartRecoveryTick(recoveryDelay);

            // Hides each renderer under the body whose node name starts with "Box_".
            if (body != null) { HideNode(body.transform, "Box_"); }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The health bar is created through the HUD panel rather than as part of this object,
            // so its GameObject is destroyed here.
            if (healthBar) { Destroy(healthBar.gameObject); }
        }

        /// <summary>
        /// Overwrites the base ability values from an AbilityValues record, refills life to the new
        /// maximum, and removes the Passive model for low star ranks. attackPenetrationPer maps to
        /// force, the rate that lets an attack skip armor in CreateAmmo and Hit, and
        /// criticalImmunePer maps to guard.
        /// </summary>
        public virtual void SetAbility(AbilityValues ability)
        {
            abilities.body.health.Set(ability.hP);
            abilities.body.recovery.Set(ability.hPRegeneration);
            abilities.power.Attribute(Power.Attribute.Physical).Set(ability.physicalDamage);
            abilities.power.Attribute(Power.Attribute.Magical).Set(ability.magicalDamage);
            abilities.power.Attribute(Power.Attribute.None).Set(ability.trueDamage);
            abilities.power.additional.Set(ability.attackDamagePer);
            abilities.power.criticalAdditional.Set(ability.criticalDamagePer);
            abilities.armor.Attribute(Power.Attribute.Physical).Set(ability.physicalArmor);
            abilities.armor.Attribute(Power.Attribute.Magical).Set(ability.magicalArmor);
            abilities.armor.guard.Set(ability.criticalImmunePer);
            abilities.armor.reduce.Set(ability.damageReductionPer);
            abilities.power.critical.Set(ability.criticalAttackPer);
            abilities.power.force.Set(ability.attackPenetrationPer);
            // 現行体力を最大値で初期化
            life = (float)abilities.body.health;

            // Any star value below 4 other than 99 loses the Passive child, so stars 1 to 3 lose
            // it and 99 keeps it.
            if (stars != 99 && stars < 4)
            {
                // 星4未満はパッシブ用のモデリングを削除する
                Transform passive = transform.FindChild("Passive");
                // DestroyImmediate removes the child at once, so a later FindChild in the same
                // frame no longer finds it.
                if (passive != null) { DestroyImmediate(passive.gameObject); }
            }
        }

        /// <summary>
        /// For each key present in the JSON object, adds a BasisRate modifier owned by this
        /// character; missing keys read as null and are skipped. The keys match the AbilityValues
        /// field names used in SetAbility.
        /// </summary>
        public void BuffAbility(Newtonsoft.Json.Linq.JObject ability)
        {
            if ((object)ability["hP"] != null) { abilities.body.health.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["hP"]); }
            if ((object)ability["hPRegeneration"] != null) { abilities.body.recovery.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["hPRegeneration"]); }
            if ((object)ability["physicalDamage"] != null) { abilities.power.Attribute(Power.Attribute.Physical).Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["physicalDamage"]); }
            if ((object)ability["magicalDamage"] != null) { abilities.power.Attribute(Power.Attribute.Magical).Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["magicalDamage"]); }
            if ((object)ability["trueDamage"] != null) { abilities.power.Attribute(Power.Attribute.None).Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["trueDamage"]); }
            if ((object)ability["attackDamagePer"] != null) { abilities.power.additional.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["attackDamagePer"]); }
            if ((object)ability["criticalDamagePer"] != null) { abilities.power.criticalAdditional.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["criticalDamagePer"]); }
            if ((object)ability["physicalArmor"] != null) { abilities.armor.Attribute(Power.Attribute.Physical).Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["physicalArmor"]); }
            if ((object)ability["magicalArmor"] != null) { abilities.armor.Attribute(Power.Attribute.Magical).Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["magicalArmor"]); }
            if ((object)ability["criticalImmunePer"] != null) { abilities.armor.guard.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["criticalImmunePer"]); }
            if ((object)ability["damageReductionPer"] != null) { abilities.armor.reduce.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["damageReductionPer"]); }
            if ((object)ability["criticalAttackPer"] != null) { abilities.power.critical.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["criticalAttackPer"]); }
            if ((object)ability["attackPenetrationPer"] != null) { abilities.power.force.Add(this, AbilityOperator.Add, AbilityValueApply.BasisRate, (float)ability["attackPenetrationPer"]); }

            // Refills life to the buffed maximum, so a buff also works as a full heal.
            life = (float)abilities.body.health;
        }

        /// <summary>
        /// Returns the Ability for the type, or null for a type that Abilities.Get does not map.
        /// </summary>
        public Ability GetAbility(Abilities.Type type)
        {
            return abilities.Get(type);
        }

        /// <summary>
        /// Opens skills by star rank. Index 3 is always opened; any other index opens when it is at
        /// most stars - 1. With stars 2, indices 0, 1 and 3 open and 2 stays closed. With stars 99,
        /// no skill's opened flag is touched.
        /// </summary>
        public void SetSkillIcons()
        {
            if (stars != 99) {
                var skills = GetComponents<ActorSkill>();
                for (int i = 0; i < skills.Length; ++i) {
                    var skill = skills[i];
                    int index = skill.index;
                    if (index == 3) { 
                        skill.opened = true;
                    } else { 
                        skill.opened = index <= (int)stars - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the monster-style health bar through the HUD, raised by the agent height. It is
        /// virtual so other bar prefabs can be used. Play calls it once when miniHealthBar is on.
        /// </summary>
        public virtual MiniHealthBar CreateHealthBar()
        {
            return GameScene.Instance.hudPanel.CreateHealthBar("UI/Game/HealthBarMonster", this, new Vector3(0f, nav.height, 0));
        }

        /// <summary>
        /// Receives the seed that Play sends from another peer, so both copies of the character
        /// continue from the same seed.
        /// </summary>
        [RPC]
        void SyncRandomSeed(int seed)
        {
            random.seed = seed;
        }

        /// <summary>
        /// Defers Play to the end of the current frame through a coroutine.
        /// </summary>
        public void PlayReserve()
        {
            StartCoroutine(CallPlay());
        }

        IEnumerator CallPlay()
        {
            //ネットワークで同期取って始めなければいけないキャラは時差で始まることがあるっぽい
            yield return new WaitForEndOfFrame();
            Play();
        }

        /// <summary>
        /// Starts active play: shares the random seed, creates the health bar, accepts hits,
        /// prepares the agent, enters play and starts the AI. It is called directly, through
        /// PlayReserve, or when the jump spawn lands.
        /// </summary>
        public virtual void Play()
        {
            // NeedCallRPC decides whether to broadcast; other peers receive the seed in
            // SyncRandomSeed.
            if (NeedCallRPC())
            {
                networkView.RPC("SyncRandomSeed", RPCMode.Others, random.seed);
            }

            if (miniHealthBar && healthBar == null)
            {
                healthBar = CreateHealthBar();
                // Shows current life against the maximum at once, so a character that starts play
                // hurt shows it.
                healthBar.SetHP(life, (float)abilities.body.health);
            }

            // ヒットの受け入れフラグ
            hitAccept = true;

            if (nav != null)
            {
                if ( // プレイ時に必ずナビメッシュエージェントを有効にする場合
                    Config.character.enableNavAgentOnPlayStart == true &&
                    nav.enabled == false &&
                    this as Tower == null
                )
                {
                    // Towers are left out and keep their agent in whatever state it already had.
                    nav.enabled = true;
                }

                if ( // プレイ時に足がめり込んでいる場合グランド上へ移動
                    Config.character.attachNavAgentToGroundOnPlayStart == true &&
                    nav.enabled == true
                )
                {
                    NavMeshHit hit;
                    // Samples the nearest navmesh point within one agent height using area mask 1,
                    // then lifts it by baseOffset. If no point is found, the position stays as it
                    // is.
                    if (NavMesh.SamplePosition(position, out hit, nav.height, 1))
                    {
                        transform.position = hit.position + new Vector3(0f, nav.baseOffset, 0f);
                    }
                }
            }

            DoPlay();

            // The AI is started only when it is enabled and not already playing, so calling Play a
            // second time does not restart it.
            if (logic != null && logic.enabled == true && logic.playing == false)
            {
                logic.Play();
            }
        }

        /// <summary>
        /// Starts a jump spawn instead. After delay seconds the character arcs from where it stands
        /// to position, and Play() runs on landing in UpdateReadyJumpState.
        /// </summary>
        public void Play(Vector3 position, float delay = 0f)
        {
            spawnTarget = position;
            spawnDelay = delay;
            fsm.SetState(State.Ready, ReadyState.Jump);
        }

        /// <summary>
        /// Ends play: hits are refused, the current state is exited and the AI is stopped. Life and
        /// the queued actions stay unchanged.
        /// </summary>
        public virtual void Stop()
        {
            // ヒットの受け入れフラグ解除
            hitAccept = false;

            if (fsm != null) { fsm.ExitState(); }

            if (logic != null) { logic.Stop(); }
        }

        /// <summary>
        /// 指定したキャラクターの方を向く
        /// </summary>
        /// <param name="target">
        /// A <see cref="Actor"/>
        /// </param>
        public void Look(Actor target)
        {
            if (target != null)
            {
                // The direction goes through FlatNormal first. A target at the same spot gives a
                // zero-length vector, which is ignored.
                Vector3 direction = (target.position - position).FlatNormal();
                if (direction.magnitude != 0f) { transform.rotation = Quaternion.LookRotation(direction); }
            }
        }

        /// <summary>
        /// 指定した方向を向く
        /// </summary>
        /// <param name="direction">
        /// A <see cref="Vector3"/>
        /// </param>
        public void Look(Vector3 direction)
        {
            // Unlike the Actor overload, this one keeps any vertical part, so a direction with a y
            // component tilts the character.
            if (direction.magnitude != 0f) { transform.rotation = Quaternion.LookRotation(direction.normalized); }
        }

        public void Warp(Vector3 position, float angle)
        {
            EndMove();
            // EndMove runs first so the agent drops its destination and stops. Warp then teleports
            // it on the navmesh, and the yaw is set to angle degrees.
            nav.Warp(position);
            transform.rotation = Quaternion.Euler(0f, angle, 0f);
        }

        public void MoveTo(Actor target, bool rotatable = true)
        {
            if (target != null)
            {
                nav.SetDestination(target.position);
                if (rotatable)
                {
                    // The character turns by hand only when close: when the distance from
                    // SBMath.Circle2CircleDistance is within stoppingDistance or within the two
                    // radii combined. Example: radii 0.5 and 0.5 and a distance of 0.8, which is
                    // at most 1.0, so it turns toward the target at its angular speed.
                    float distance = SBMath.Circle2CircleDistance(position, radius, target.position, target.radius);
                    if (distance <= nav.stoppingDistance || distance <= radius + target.radius)
                    {
                        RotateTo(target);
                    }
                }
            }
        }

        public void MoveTo(Vector3 position, bool rotatable = true)
        {
            // Nothing happens when the character already stands exactly on the point.
            if (this.position != position)
            {
                nav.SetDestination(position);
                // 行き先を注視する。
                if (rotatable)
                {
                    // The point is given radius 0, so turning starts within stoppingDistance or
                    // within the character's own radius.
                    float distance = SBMath.Circle2CircleDistance(this.position, radius, position, 0);
                    if (distance <= nav.stoppingDistance || distance <= radius)
                    {
                        RotateTo(position);
                    }
                }
            }
        }

        public void RotateTo(Actor target)
        {
            if (target != null) { RotateTo(target.position); }
        }

        public void RotateTo(Vector3 position)
        {
            // Turns at the body's angular speed in degrees per second, and skips a zero offset.
            if (this.position != position) { RotateTo(position, (float)abilities.body.angular); }
        }

        /// <summary>
        /// Turns at most rotateSpeed * Time.deltaTime degrees this frame; at 360 and a 1/60 s frame
        /// that is 6 degrees. Called every frame, it closes in on the facing.
        /// </summary>
        public void RotateTo(Vector3 position, float rotateSpeed)
        {
            Vector3 direction = (position - this.position).normalized;
            Quaternion from = transform.rotation;
            Quaternion to = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.RotateTowards(from, to, rotateSpeed * Time.deltaTime);
        }

        public void Knockback(Actor sender, ref AmmoOrder.Reaction.Push.Values data, bool force)
        {
            // Push resistance blocks the knockback unless force is set.
            if (conditions.regist.push == false || force == true)
            {
                // A missing sender, or a zero distance or time, adds no knockback.
                if (sender != null && data.distance > 0f && data.time > 0f)
                {
                    ActorKnockback knockback = gameObject.AddComponent<ActorKnockback>();
                    if (knockback != null)
                    {
                        // Pushes straight away from the sender on the ground plane; the heights
                        // are dropped before normalizing.
                        knockback.direction =
                            (new Vector3(position.x, 0f, position.z)
                                - new Vector3(sender.position.x, 0f, sender.position.z)).normalized;
                        knockback.distance = data.distance;
                        knockback.time = data.time;
                    }
                }
            }
        }

        public void BeginMove()
        {
            if (animator != null)
            {
                animator.SetBool("run", true);
                // Plays run directly unless the base layer is in idle, where only the run bool is
                // set.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle") == false) { PlayAnimation("run"); }
            }
            if (nav != null)
            {
                // Drops any old path and lets the agent steer rotation while moving.
                nav.ResetPath();
                nav.updateRotation = true;
            }
        }

        public void EndMove()
        {
            // 移動の停止
            if (animator != null) { animator.SetBool("run", false); }
            if (nav != null && nav.enabled == true)
            {
                nav.updateRotation = false;
                // Setting the destination to the current position and stoppingDistance to 0 before
                // Stop leaves no pending target. It also clears the larger stopping distance the
                // chase state can set.
                nav.destination = position;
                nav.stoppingDistance = 0;
                nav.Stop();
            }
        }

        /// <summary>
        /// True when the absolute angle from SBMath.AngleFromLookAt is within fudgeFactor degrees.
        /// target must not be null.
        /// </summary>
        public bool IsLook(Actor target, float fudgeFactor)
        {
            return Mathf.Abs(SBMath.AngleFromLookAt(transform, target.transform)) <= fudgeFactor;
        }

        /// <summary>
        /// 攻撃を生成する（RPCはあるが呼び出し側で判定を行いローカルでのみの生成を行う）
        /// </summary>
        /// <param name="target">A <see cref="Actor"/></param>
        /// <param name="name">攻撃情報</param>
        /// <param name="skill">スキル判定か否か</param>
        public void CreateAmmo(Actor target, string name, bool skill)
        {
            CreateAmmo(target, name, this.position, this.rotation, skill);
        }

        /// <summary>
        /// Resolves the ammo order, rolls force and critical for damage orders, and sends a
        /// CreateAmmo event with the final value. An unknown order sends nothing. Example: power
        /// 100 and additional 0.2 give 120; a critical with criticalAdditional 0.5 multiplies that
        /// by 2.0 for 240.
        /// </summary>
        public void CreateAmmo(Actor target, string name, Vector3 position, Quaternion rotation, bool skill)
        {
            // A numeric string is taken as an order id, anything else as an order name.
            AmmoOrder order = name.IsNumeric() ? GetAmmoOrder(name.ToInt()) : GetAmmoOrder(name);
            if (order == null) { return; }

            Power.Flags flags = skill ? Power.Flags.Skill : Power.Flags.Attack;
            // value = attribute power × (1 + additional), using the power entry that matches the
            // order's attribute.
            float value = (float)abilities.power.Attribute(order.power.attribute) * (1f + (float)abilities.power.additional);

            if (order.power.type == Power.Type.Damage)
            {
                // 強制攻撃
                if (UnityEngine.Random.Range(0f, 1f) < (float)abilities.power.force)
                {
                    // Force is rolled first, and critical is rolled only when force fails, so one
                    // shot never carries both.
                    flags |= Power.Flags.Force;
                }
                // クリティカル
                else if (UnityEngine.Random.Range(0f, 1f) < (float)abilities.power.critical)
                {
                    flags |= Power.Flags.Critical;
                    // The critical multiplier starts at 1.5 and adds criticalAdditional.
                    value *= 1.5f + (float)abilities.power.criticalAdditional;
                }
            }

            // The skill or attack flag tells Hit which resistance applies to this ammo.
            EventManager.Send(new CreateAmmo(this, target, (CreateAmmo.Order)order.name, position, rotation, value, flags));
        }

        // 基礎モーション
        [RPC]
        public void SelectFirstAttack()
        {
            // Broadcasts to other peers when NeedCallRPC says so, then picks locally as well, so
            // each copy draws from its synced random.
            if (NeedCallRPC()) { 
                networkView.RPC("SelectFirstAttack", RPCMode.Others);
            }
            
            if (phases != null)
            {
                // 基礎モーション
                action = phases.DecideAttack(random);
                // firstAttack remembers the opening attack so the chase state can tell a chained
                // follow-up from it. Any queued next action is dropped.
                firstAttack = action;
                nextAction = null;
            }
        }

        // 次の攻撃モーション
        [RPC]
        public void SelectNextAttack()
        {
            // Queues a follow-up from phases without touching the current action; UpdateAttack
            // swaps it in once the current one becomes cancellable.
            if (NeedCallRPC()) {
                networkView.RPC("SelectNextAttack", RPCMode.Others);
            }

            if (phases != null) { nextAction = phases.DecideNextAttack(); }
        }
        
        // スキル
        [RPC]
        public virtual int DecideSkill()
        {
            // AI用に使用可能なスキルを抽選
            if (NeedCallRPC()) { 
                // Other peers run the same draw from their own copy of random.
                networkView.RPC("DecideSkill", RPCMode.Others);
            }

            if (phases != null)
            {
                ActorSkill skill = phases.DecideSkill(random);
                // Returns the skill's index from phases, or -1 when no skill is usable or there
                // are no phases.
                if (skill != null) { return phases.TempGetSkillIndex(skill); }
            }
            
            return -1;
        }

        [RPC]
        public void SelectSkill(int index)
        {
            // Cancels the running action and any queued skill, and drops the target while walking
            // so DoAction searches again. It then queues the chosen skill, attaching its mesh when
            // the character is focused.
            if (NeedCallRPC()) { 
                networkView.RPC("SelectSkill", RPCMode.Others, index);                
            }

            ReleaseAction();
            if (nextAction != null && nextAction.type == CharacterAction.Type.Skill) { UnselectSkill(); }
            if (moving && target != null) { target = null; }
            if (phases != null) { nextAction = phases.SelectSkill(index); }
            if (nextAction != null && focused) { nextAction.AttachMesh(this); }
        }

        /// <summary>
        /// Clears the queued next action and detaches a skill mesh. ChangeBody calls it when the
        /// body changes.
        /// </summary>
        public void UnselectSkill()
        {
            ReleaseNextAction();
        }

        /// <summary>
        /// Stops the current action if it is still playing and detaches a skill mesh before
        /// clearing it, so no mesh stays attached after a cancel.
        /// </summary>
        private void ReleaseAction()
        {
            if (action != null)
            {
                if (action.playing) { action.Stop(); }
                if (action.type == CharacterAction.Type.Skill) { action.DetachMesh(this); }
                action = null;
            }
        }

        /// <summary>
        /// Same as ReleaseAction for the queued action, which has not started and so is not
        /// stopped.
        /// </summary>
        private void ReleaseNextAction()
        {
            if (nextAction != null)
            {
                if (nextAction.type == CharacterAction.Type.Skill) { nextAction.DetachMesh(this); }
                nextAction = null;
            }
        }
        
        /// <summary>
        /// Applies an incoming hit. The order is: ignore it when dead or damage-resistant, or when
        /// the attack or skill resistance matches. Unless reflected, it tries the critical guard,
        /// subtracts armor unless forced, scales by 1 - reduce, and lets hitHandler veto. On the
        /// sender's owner it then applies damage. Reactions play next, and finally either statuses
        /// and recovery or death.
        /// </summary>
        public virtual void Hit(Character sender, Ammo ammo, ref Power power, ref AmmoOrder.Reaction reaction, ref StatusOrder[] statuses)
        {
            if (alive == false || conditions.regist.damage == true) { return; }

            // 攻撃耐性
            if (conditions.regist.attack == true && power.flags.Has(Power.Flags.Attack)) { return; }
            // スキル耐性
            if (conditions.regist.skill == true && power.flags.Has(Power.Flags.Skill)) { return; }

            // Reflected damage skips the critical guard, armor, reduction and the hit handlers.
            if (power.flags.Has(Power.Flags.Reflect) == false)
            {
                // 会心の一撃ガード
                if (power.flags.Has(Power.Flags.Critical) && UnityEngine.Random.Range(0f, 1f) < (float)abilities.armor.guard) { return; }
                // 防御
                if (power.flags.Has(Power.Flags.Force) == false) { power.value -= (float)abilities.armor.Attribute(power.attribute); }
                // Example: 100 physical against armor 20 and reduce 0.25 gives (100 - 20) × 0.75 =
                // 60.
                power.value *= 1f - (float)abilities.armor.reduce;
                // ダメージ直前ハンドラ
                if (hitHandler != null)
                {
                    // Handlers are called in turn with the same ref values, so each one sees the
                    // changes made before it. The first false return drops the whole hit,
                    // reactions included.
                    Delegate[] eventHandlers = hitHandler.GetInvocationList();
                    for (int i = 0; i < eventHandlers.Length; i++)
                    {
                        HitHandler eventHandler = eventHandlers[i] as HitHandler;
                        if (eventHandler(sender, ref power, ref reaction) == false) { return; }
                    }
                }
            }

            // Life changes here only on the peer that owns the sender; other peers change it in
            // OnActorDamage when the broadcast arrives.
            if (sender != null && sender.GetNetworkOwnership() == true)
            {
                // 体力
                power.value = Mathf.Max(Mathf.Floor(power.value), 1f);
                // Life is clamped at 0, the value alive tests against.
                life = Mathf.Max(life - power.value, 0f);
                if (power.value > 0f && healthBar)
                { 
                    healthBar.AddDamage(sender, power.type, power.flags, power.value);
                    healthBar.SetHP(life, (float)abilities.body.health);
                }
                // Reaching exactly 0 sends ActorFatality here; ActorDead follows further down,
                // after the reactions.
                if (life == 0f) { EventManager.Send(new ActorFatality(sender, this)); }

                // ActorDamageはネットワークに対応させるためローカルに送信を行わず最後にネットワーク上にも送信する
                LanManager.Instance.SendGameEvent(new ActorDamage(sender, this, power));
            }

            // 被弾リアクション
            if (reaction != null)
            {
                // 色味調整
                if (conditions.reaction.tint == true && reaction.tint.use != AmmoOrder.Reaction.Use.Nothing)
                {
                    // The tint values depend on the hit flags. The alpha tweens down to 0 over
                    // values.time with easeOutCirc, and OnUpdateTintAlpha applies each step.
                    AmmoOrder.Reaction.Tint.Values values = reaction.tint.GetValues(power.flags);
                    tintColor = values.color;
                    iTween.ValueTo(gameObject, iTween.Hash(
                        "from", values.alpha,
                        "to", 0f,
                        "onupdate", "OnUpdateTintAlpha",
                        "onupdatetarget", gameObject,
                        "time", values.time,
                        "easetype", iTween.EaseType.easeOutCirc
                    ));
                }

                // 揺れ
                if (conditions.reaction.shake == true && reaction.shake != null && reaction.shake.use != AmmoOrder.Reaction.Use.Nothing)
                {
                    AmmoOrder.Reaction.Shake.Values values = reaction.shake.GetValues(power.flags);
                    // A zero time or count skips the shake.
                    if (values.time != 0f && values.count != 0)
                    {
                        ActorShake shake = this.AddComponent<ActorShake>();
                        if (shake != null)
                        {
                            // The shake pushes away from the ammo object when there is one,
                            // otherwise from the sender; with neither, it uses the character's
                            // back.
                            Actor attacker = ammo != null ? ammo as Actor : sender;
                            Vector3 direction = (attacker != null ? position - attacker.position : transform.forward * -1f).FlatNormal();
                            shake.time = values.time;
                            shake.direction = direction;
                            shake.distance = values.distance;
                            shake.count = values.count;
                        }
                    }
                }
            }

            // On peers that do not own the sender, life was not reduced above, so this reads the
            // life they currently hold.
            if (life > 0f)
            {
                OnHit(sender);
                ApplyStatuses(sender, statuses);

                // Restarts recovery while life is below the maximum.
                if (life < (float)abilities.body.health) { StartRecoveryTick(recoveryDelay); }
            }
            else
            {
                // A dead character announces ActorDead and moves to the End state through DoEnd.
                EventManager.Send(new ActorDead(sender, this));
                DoEnd();
            }
        }

        /// <summary>
        /// Tween callback that keeps the stored tint color and replaces only its alpha.
        /// </summary>
        protected void OnUpdateTintAlpha(float value)
        {
            SetTintColor(new Color(tintColor.r, tintColor.g, tintColor.b, value));
        }

        /// <summary>
        /// Heals with no flags, reaction or statuses, so only a living character is healed.
        /// </summary>
        public virtual void Heal(Character sender, float heal)
        {
            Heal(sender, heal, Power.Flags.None, null, null);
        }

        public virtual void Heal(Character sender, float heal, Power.Flags flags, AmmoOrder.Reaction reaction, StatusOrder[] statuses)
        {
            // Recoveryスキルから過去に生きていたかチェックして使用しているので順番を変更するなら注意
            if (alive || flags.Has(Power.Flags.Force))
            {
                if (heal > 0f)
                {
                    // Heal is floored with a minimum of 1, so 2.7 restores 2 and 0.4 restores 1.
                    // Life is capped at the maximum, so 95 + 10 against 100 gives 100.
                    heal = heal > 0f ? Mathf.Max(Mathf.Floor(heal), 1f) : 0f;
                    life = Mathf.Min(life + heal, (float)abilities.body.health);
                    if (healthBar) { 
                        healthBar.AddDamage(sender, Power.Type.Heal, Power.Flags.None, heal);
                        healthBar.SetHP(life, (float)abilities.body.health);
                    }
                }

                // Statuses apply even when heal is zero or less.
                ApplyStatuses(sender, statuses);

                // At full life the recovery tick is removed; Hit starts it again on the next
                // damage.
                if (life >= (float)abilities.body.health) { StopRecoveryTick(); }
            }
        }

        /// <summary>
        /// Brings the character back at full life with its agent, collider and locks restored,
        /// re-enters play, restarts the AI and announces ActorSpawn.
        /// </summary>
        public virtual void Ressurection()
        {
            life = (float)abilities.body.health;
            if (healthBar) { healthBar.SetHP(life, (float)abilities.body.health); }
            // Puts back the avoidance priority saved in Awake.
            if (nav != null && nav.enabled == true) { nav.avoidancePriority = backup.avoidencePriority; }
            if (collider != null) { collider.enabled = true; }
            // Resets each lock counter, clearing locks left behind by states that death
            // interrupted.
            conditions.locks.move.Reset();
            conditions.locks.rotate.Reset();
            conditions.locks.attack.Reset();
            conditions.locks.skill.Reset();

            DoPlay();

            if (logic != null) { logic.Play(); }

            EventManager.Send(new ActorSpawn(this));
        }

        void Respawn()
        {
            // The agent is enabled first because the dead state disabled it, and an agent has to
            // be enabled to Warp; it then moves to spawnPoint and resurrects.
            this.nav.enabled = true;
            nav.Warp(spawnPoint);
            Ressurection();
        }

        private void ApplyStatuses(Actor owner, StatusOrder[] statuses)
        {
            // Null statuses are a no-op.
            if (statuses == null) { return; }
            for (int i = 0; i < statuses.Length; i++) { ApplyStatus(owner, statuses[i]); }
        }

        public ActorStatus ApplyStatus(Actor owner, StatusOrder status)
        {
            // Creates the status through StatusFactory, with owner as the source and this
            // character as the target.
            return StatusFactory.Create(owner, this, status);
        }

        public void RemoveStatus(Actor owner, StatusOrder status)
        {
            StatusFactory.Remove(owner, this, status);
        }

        protected void ChangeShader(Shader shader)
        {
            // Unity's renderer.material gives each renderer its own material instance, so the
            // change affects only this character.
            for (int i = 0; i < renderers.Length; i++) { renderers[i].material.shader = shader; }
        }

        protected void ChangeShaderValue(string id, Color color)
        {
            for (int i = 0; i < renderers.Length; i++) { renderers[i].material.SetColor(id, color); }
        }

        protected void ChangeShaderValue(string id, float value)
        {
            for (int i = 0; i < renderers.Length; i++) { renderers[i].material.SetFloat(id, value); }
        }

        /// <summary>
        /// Sets the outline shader properties: _Enable as 1 or 0, the color defaulting to red, and
        /// the width defaulting to 0.002.
        /// </summary>
        public void SetOutline(bool enable, Color? color = null, float width = 0.002f)
        {
            ChangeShaderValue("_Enable", enable == true ? 1f : 0f);
            ChangeShaderValue("_OutlineColor", color.HasValue == true ? color.Value : Color.red);
            ChangeShaderValue("_Outline", width);
        }

        public void SetTintColor(Color color)
        {
            ChangeShaderValue("_TintColor", color);
        }

        /// <summary>
        /// Cancels the current action and enters Play/Idle, returning true. For a dead character it
        /// does nothing and returns false. The queued next action is kept.
        /// </summary>
        public virtual bool DoIdle()
        {
            if (alive == true)
            {
                ReleaseAction();
                fsm.SetState(State.Play, PlayState.Idle);
                return true;
            }
            else { return false; }
        }

        public override bool DoEnd()
        {
            // Warns when a living character is ended, then ends it anyway.
            if (alive == true) { Debug.LogWarning(string.Format("actor alive. ({0})", name)); }
            return base.DoEnd();
        }

        public virtual bool DoMove()
        {
            if (alive == true)
            {
                // Enters the Move parent state only while alive.
                return DoState(State.Play, PlayState.Move);
            }
            else { return false; }
        }

        /// <summary>
        /// Walking needs life, no hold and no move lock.
        /// </summary>
        public bool walkable { get { return alive && !holding && movable; } }

        private bool DoWalk()
        {
            return walkable ? DoState(State.Play, PlayState.Move, MoveState.Walk) : false;
        }

        [NonSerializedAttribute]
        public Vector3 destination;

        /// <summary>
        /// Ignored when the character is dead or busy. Otherwise stores the point and enters
        /// Move/Go, which paths there on entry.
        /// </summary>
        public void DoGo(Vector3 destination)
        {
            if (!alive || busy) { return; }
            this.destination = destination;
            DoState(State.Play, PlayState.Move, MoveState.Go);
        }

        public void DoChase()
        {
            if (alive == true) { DoState(State.Play, PlayState.Move, MoveState.Chase); }
        }

        /// <summary>
        /// A 0.1 s timer created on the first chase and reused; the chase state refreshes the path
        /// each time it has counted.
        /// </summary>
        TimerTick chaseTick;

        /// <summary>
        /// Checks the current action, picks a target for it, then either chases, drops the action,
        /// or enters the Act state. Nothing happens when the character is dead or held, or when the
        /// current action is missing or of another type.
        /// </summary>
        private void DoAction(CharacterAction.Type type, ActState state, bool forceExecute)
        {
            if (alive == false ||
                holding == true ||
                action == null ||
                action.type != type
            )
            {
                return;
            }

            // Clears the current target unless the action's target types allow it. A self target
            // needs Self, a same-camp target needs Friends, and a target that reaches the last
            // branch needs Enemies.
            if (target != null)
            {
                if (target == this && !action.targetAttributes.types.Has(Targets.Self)) {
                    target = null;
                }
                else if (target.camp == camp && !action.targetAttributes.types.Has(Targets.Friends)) {
                    target = null;
                }
                else if (!action.targetAttributes.types.Has(Targets.Enemies)) {
                    target = null;
                }
            }

            // A target outside the action range is dropped so that a nearer one can be searched
            // for.
            if (target != null && action.range.Inclusion(this, target) == false)
            {
                target = null;
            }

            // Find target
            if (controller != null && controller.moving == true)
            {
                // The search falls back in order: toward the controller's input direction, then
                // along the facing, then anywhere within the action radius.
                target = FindTarget(action.targetAttributes.types, controller.direction, action.range);
            }
            if (target == null)
            {
                target = FindTarget(action.targetAttributes.types, transform.forward, action.range);
            }
            if (target == null)
            {
                target = FindTarget(action.targetAttributes.types, action.range.radius);
            }
            // When the action needs a target and none is in range, a target within detection range
            // starts a chase instead. The chase state calls DoAction again once in range.
            if (target == null && action.targetAttributes.require == true)
            {
                //戦闘継続可能なターゲットを発見できていない場合のみ
                target = FindTarget(action.targetAttributes.types, (float)abilities.detect.visible);
                if (target != null)
                {
                    //探知範囲内にターゲットがいれば追跡する
                    DoState(State.Play, PlayState.Move, MoveState.Chase);
                    return;
                }
            }
            // With forceExecute the action plays even without a target. Otherwise an action that
            // needs a target and has none is released.
            if (forceExecute == false && target == null && action.targetAttributes.require == true)
            {
                ReleaseAction();
            }
            else
            {
                DoState(State.Play, PlayState.Act, state);
            }
        }

        public void DoAttack()
        {
            // Attacks always run with forceExecute, so an attack plays even with no target.
            DoAction(CharacterAction.Type.Attack, ActState.Attack, true);
        }

        public void DoSkill()
        {
            DoSkill(false);
        }

        /// <summary>
        /// While held, only the queued skill is cancelled. During a running skill, only the queue
        /// is cancelled, so pressing again works as a toggle. Otherwise the queued skill becomes
        /// the current action and DoAction decides. Without forceExecute, a skill that needs a
        /// target and finds none is released.
        /// </summary>
        public void DoSkill(bool forceExecute)
        {
            // 拘束されていたらスキル予約の解除のみ
            if (holding == true)
            {
                ReleaseNextAction();
            }
            // スキル中ならキャンセルのみ（トグル的に使用可能にするため）
            else if (action != null && action.type == CharacterAction.Type.Skill && action.playing == true)
            {
                ReleaseNextAction();
            }
            else
            {
                ReleaseAction();
                if (nextAction != null)
                {
                    action = nextAction;
                    nextAction = null;
                }

                DoAction(CharacterAction.Type.Skill, ActState.Skill, forceExecute);
            }
        }

        public void Shock(bool toIdle = false)
        {
            // Clears the current and queued actions; toIdle also returns a living character to
            // Idle.
            ReleaseAction();
            ReleaseNextAction();
            if (alive == true && toIdle == true) { DoState(State.Play, PlayState.Idle); }
        }

        public void DoHold()
        {
            if (alive == true && holdable == true)
            {
                // Enters Hold only while alive and holdable.
                DoState(State.Play, PlayState.Hold);
            }
        }

        public void DoUnhold()
        {
            if (alive == true && holding == true)
            {
                ActorStun stun = gameObject.GetComponent<ActorStun>();
                ActorAirborne airborne = gameObject.GetComponent<ActorAirborne>();
                // Returns to Idle only once neither a stun nor an airborne component remains;
                // otherwise the hold goes on.
                if (stun == null && airborne == null) { DoIdle(); }
            }
        }

        public bool DoAirborne(ref AmmoOrder.Reaction.Airborne.Values data, bool force)
        {
            // Airborne resistance blocks the launch unless force is set.
            if (conditions.regist.airborne == false || force == true)
            {
                // A zero height or raise time does not launch and returns false.
                if (data.height > 0f && data.raiseTime > 0f)
                {
                    ActorAirborne airborne = gameObject.AddComponent<ActorAirborne>();
                    if (airborne != null)
                    {
                        airborne.height = data.height;
                        airborne.raiseTime = data.raiseTime;
                        airborne.stayTime = data.stayTime;
                        airborne.fallTime = data.fallTime;
                    }
                    if (animator != null) { animator.SetBool("air", true); }
                    PlayAnimation("air");
                    // When already airborne the state is not re-entered, so a second launch adds
                    // another component without restarting it.
                    if (!fsm.IsState(State.Play, PlayState.Hold, HoldState.Airborne)) { DoState(State.Play, PlayState.Hold, HoldState.Airborne); }
                    return true;
                }
            }
            return false;
        }

        public bool DoStun(ref AmmoOrder.Reaction.Stun.Values data, bool force = false)
        {
            // Stun resistance blocks the stun unless force is set.
            if (conditions.regist.stun == false || force == true)
            {
                // data.rate is a chance from 0 to 1 rolled against Random.Range.
                if (alive == true && data.time > 0f && UnityEngine.Random.Range(0f, 1f) < data.rate)
                {
                    ActorStun stun = gameObject.GetComponent<ActorStun>();
                    // An existing stun is extended to the longer of the two times rather than
                    // stacked: with 1.0 s left, a new 2.5 s stun leaves 2.5 s.
                    if (stun != null) { stun.time = Mathf.Max(stun.time, data.time); return true; }

                    stun = gameObject.AddComponent<ActorStun>();
                    if (stun != null) { stun.time = data.time; stun.effect = data.effect; }
                    // A new stun does not interrupt airborne; the airborne state moves to Stun
                    // after landing if the stun is still there.
                    if (!fsm.IsState(State.Play, PlayState.Hold, HoldState.Stun) &&
                        !fsm.IsState(State.Play, PlayState.Hold, HoldState.Airborne)) {
                        DoState(State.Play, PlayState.Hold, HoldState.Stun);
                    }
                    return true;
                }
            }

            return false;
        }

        public virtual void OnAbilitiesChanged()
        {
            // Copies the current speed and angular abilities into the agent; call it after
            // abilities change.
            nav.speed = speed;
            nav.angularSpeed = angular;
        }

        protected virtual void OnHit(Actor sender) { }

        /// <summary>
        /// Handles ActorDamage events aimed at this character. The value is already final, so it is
        /// subtracted directly and the bar updated. At 0 it sends ActorFatality, and sends
        /// ActorDead only when this peer owns the character.
        /// </summary>
        protected virtual void OnActorDamage(ActorDamage data)
        {
            Character senderCharacter = data.sender.instance as Character;
            if ((Actor)data.target == this)
            {
                life = Mathf.Max(life - data.power.value, 0f);
                if (data.power.value > 0f && healthBar)
                {
                    healthBar.AddDamage(data.sender.instance as Character, data.power.type, data.power.flags, data.power.value);
                    healthBar.SetHP(life, (float)abilities.body.health);
                }
                if (life == 0f) { EventManager.Send(new ActorFatality(senderCharacter, this)); }

                if (life == 0f && GetNetworkOwnership()) { EventManager.Send(new ActorDead(senderCharacter, this)); }

                if (healthBar != null) { healthBar.SetHP(life, (float)abilities.body.health); }
            }
        }

        protected void OnActorUnhitable(ActorUnhitable data)
        {
            // Drops the target when it becomes unhitable, as it does when it goes airborne.
            if (target == (Character)data.actor) { target = null; }
        }

        public virtual void OnFocusChanged(bool focus)
        {
            // 経路探索を中断する（フォーカス外としてパケットを飛ばした時に相手側で移動したままになることを防ぐ）
            if (focus == true && moving == true)
            {
                ReleaseAction();
                ReleaseNextAction();
                DoIdle();
            }
        }

        protected override void OnActorDead(ActorDead data)
        {
            base.OnActorDead(data);

            Character cahracter = data.target.instance as Character;
            // Forwards ActorDead to OnDead only on the character that died.
            if (cahracter == this) { cahracter.OnDead(data.sender.instance); }
        }

        protected virtual void OnApplyOption(ApplyOption data)
        {
            switch (data.option)
            {
                // フルスクリーンアンチエイリアス
                case ApplyOption.Option.ScreenAntialiasing:
                    break;
                // フォグ
                case ApplyOption.Option.Fog:
                    break;
                // 陰影
                case ApplyOption.Option.Lighting:
                    // Only the lighting option changes anything here: every renderer's shader
                    // becomes CMM/Tint.
                    Shader shader = Shader.Find("CMM/Tint");
                    ChangeShader(shader);
                    break;
            }
        }

        /// <summary>
        /// Returns early when a tick with the same interval exists, so repeated hits don't restart
        /// the countdown. Otherwise it stops the old tick and adds a new one only when the
        /// character is alive, below the maximum and recovering more than zero.
        /// </summary>
        private void StartRecoveryTick(float interval)
        {
        	if (recoveryTick != null && recoveryTick.interval == interval) { return; }
            StopRecoveryTick();
            if (alive == true && life < (float)abilities.body.health && (float)abilities.body.recovery > 0f)
            {
                recoveryTick = timer.AddTick(this, recoveryDelay);
                recoveryTick.onInterval = OnRecoveryTick;
            }
        }

        private void StopRecoveryTick()
        {
            // The tick reference is cleared only when a timer exists.
            if (timer != null) { timer.RemoveTick(recoveryTick); recoveryTick = null; }
        }

        /// <summary>
        /// Heals by the recovery value on each tick through Heal, which floors it with a minimum of
        /// 1: recovery 3.5 every 2 s restores 3 per tick.
        /// </summary>
        private void OnRecoveryTick(TimerTick id)
        {
            if (alive == true && life < (float)abilities.body.health) { Heal(this, (float)abilities.body.recovery); }
        }

        /// <summary>
        /// Registers the sub-states under the base Ready, Play and End states. DoGo and DoChase can
        /// re-enter Go and Chase while already in them, and attack chains re-enter Act/Attack;
        /// those are the states marked Restartable.
        /// </summary>
        protected override void InitializeStates()
        {
            base.InitializeStates();

            fsm.AddState(new FsmPath(State.Ready, ReadyState.Stand), UpdateReadyStandState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Ready, ReadyState.Jump), UpdateReadyJumpState, FsmFlags.None);

            fsm.AddState(new FsmPath(State.Play, PlayState.Idle), UpdatePlayIdleState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Play, PlayState.Move), UpdatePlayMoveState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Play, PlayState.Move, MoveState.Walk), UpdatePlayMoveWalkState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Play, PlayState.Move, MoveState.Go), UpdatePlayMoveGoState, FsmFlags.Restartable);
            fsm.AddState(new FsmPath(State.Play, PlayState.Move, MoveState.Chase), UpdatePlayMoveChaseState, FsmFlags.Restartable);
            fsm.AddState(new FsmPath(State.Play, PlayState.Act), UpdateAct, FsmFlags.Restartable);
            fsm.AddState(new FsmPath(State.Play, PlayState.Act, ActState.Attack), UpdateAttack, FsmFlags.Restartable);
            fsm.AddState(new FsmPath(State.Play, PlayState.Act, ActState.Skill), UpdateSkill, FsmFlags.Restartable);
            fsm.AddState(new FsmPath(State.Play, PlayState.Hold), UpdateHold, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Play, PlayState.Hold, HoldState.Stun), UpdateStun, FsmFlags.None);
            fsm.AddState(new FsmPath(State.Play, PlayState.Hold, HoldState.Airborne), UpdateAirborne, FsmFlags.None);

            fsm.AddState(new FsmPath(State.End, EndState.Airborne), UpdateEndAirborneState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.End, EndState.Dead), UpdateEndDeadState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.End, EndState.Dead, DeadState.Shutdown), UpdateEndDeadShutdownState, FsmFlags.None);
            fsm.AddState(new FsmPath(State.End, EndState.Dead, DeadState.Respawn), UpdateEndDeadRespawnState, FsmFlags.None);       
        }

        protected override void Update()
        {
            base.Update();
            // Player input is read after the base update each frame.
            UpdateControl();
        }

        private void UpdateControl()
        {
            // Reads player input; nothing happens without a controller, when dead, or while held.
            // Attack input takes priority over movement.
            if (controller == null || alive == false || holding == true) { return; }

            if (controller.attack && attackable == true)
            {
                if (logic != null) { logic.OnControlInputed(); }
                // スキル攻撃チェック
                if (action != null)
                {
                    // スキルで追跡中の場合は通常攻撃へ切り替え
                    if (action.type == CharacterAction.Type.Skill && chasing == true)
                    {
                        // A chase toward a skill target is swapped for a fresh normal attack.
                        ReleaseAction();
                        SelectFirstAttack();
                        DoAttack();
                    }
                    else if (nextAction == null && action.reservable == true)
                    {
                        // With an action running, attack input queues one follow-up, and only when
                        // the action allows reserving and none is queued yet.
                        SelectNextAttack();
                    }
                }
                else
                {
                    // With no action, starts the first attack.
                    SelectFirstAttack();
                    DoAttack();
                }
            }
            else if (controller.moving == true)
            {
                // The AI is told only when the input can actually move or turn the character.
                if (movable == true || rotatable == true)
                {
                    if (logic != null) { logic.OnControlInputed(); }
                }
                // When moving is locked but turning is not, the character turns toward the input
                // point in place.
                if (movable == true) { MoveTo(controller.destination, rotatable); }
                else if (rotatable == true) { RotateTo(controller.destination); }
            }
        }

        protected override void UpdateReadyState(FsmStatus status)
        {
            // The cases are empty, so Ready behaviour comes from the Stand and Jump sub-states.
            switch (status.condition)
            {
                // 基本ステート
                case FsmCondition.Enter:
                    switch (spawnAttributes.type)
                    {
                        case SpawnAttributes.Type.Stand:
                            break;

                        case SpawnAttributes.Type.Climb:
                            break;

                        case SpawnAttributes.Type.JumpIn:
                            break;
                    }
                    break;
                case FsmCondition.Update:
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        private void UpdateReadyStandState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Plays Idle on entry and starts play at once when spawnAttributes.autoPlay is
                    // set.
                    PlayAnimation("Idle");
                    if (spawnAttributes.autoPlay == true) { DoPlay(); }
                    break;
            }
        }

        private void UpdateReadyJumpState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // The jump starts from where the character stands and faces the landing point.
                    spawnPoint = position;
                    Look(spawnTarget - spawnPoint);
                    // The agent is disabled so the transform can leave the navmesh during the arc;
                    // Leave turns it back on.
                    if (nav != null) { nav.enabled = false; }
                    if (animator != null) { animator.SetBool("air", true); }
                    PlayAnimation("air");
                    break;
                case FsmCondition.Update:
                    if (status.elapsed >= spawnDelay)
                    {
                        // time runs from 0 to 1 over the second after the delay, and the height
                        // adds sin(π·time)·4, peaking at 4 units when time is 0.5. With a delay of
                        // 0.5, at elapsed 1.0 time is 0.5 and the character is halfway and at its
                        // highest.
                        float time = Mathf.Clamp(status.elapsed - spawnDelay / 1f, 0f, 1f);
                        transform.position = Vector3.Lerp(spawnPoint, spawnTarget, time)
                            + new Vector3(0, Mathf.Sin(Mathf.PI * time) * 4f, 0f);
                        // Landing calls Play.
                        if (time == 1f) { Play(); }
                    }
                    break;
                case FsmCondition.Leave:
                    // The landing point becomes the respawn point.
                    spawnPoint = spawnTarget;
                    if (nav != null) { nav.enabled = true; }
                    if (animator != null) { animator.SetBool("air", false); }
                    break;
            }
        }

        protected override void UpdatePlayState(FsmStatus status)
        {
            switch (status.condition)
            {
                // 基本ステート
                case FsmCondition.Enter:
                    // Entering Play goes straight to Idle when the character is alive.
                    DoIdle();
                    break;
                case FsmCondition.Update:
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        private void UpdatePlayIdleState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Idle only watches for movement input; attack input is handled in
                    // UpdateControl.
                    PlayAnimation("idle");
                    break;
                case FsmCondition.Update:
                    // コントローラが存在し移動の入力が行われた場合、歩行を開始
                    if (controller != null && controller.moving == true) { DoWalk(); }
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        private void UpdatePlayMoveState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Shared entry for Walk, Go and Chase: the run animation and agent rotation
                    // are switched on.
                    if (animator != null)
                    {
                        animator.SetBool("run", true);
                        if (animator.IsCurrentClipName("idle") == false) { PlayAnimation("run"); }
                    }
                    if (nav != null && nav.enabled == true) { nav.updateRotation = true; }
                    break;
                case FsmCondition.Leave:
                    if (animator != null) { animator.SetBool("run", false); }
                    if (nav != null && nav.enabled == true)
                    {
                        // On leaving any move sub-state, rotation control ends and the path is
                        // cleared so the agent stops where it is.
                        nav.updateRotation = false;
                        nav.SetDestination(position);
                        nav.ResetPath();
                    }
                    break;
            }
        }

        private void UpdatePlayMoveWalkState(FsmStatus status)
        {
            switch (status.condition)
            {
                // 移動キー
                case FsmCondition.Enter:
                    // Walking clears the target. The motion itself comes from UpdateControl
                    // calling MoveTo each frame.
                    target = null;
                    break;
                case FsmCondition.Update:
                    // Walking returns to Idle as soon as input stops.
                    if (controller == null || controller.moving == false) { DoIdle(); }
                    break;
            }
        }

        private void UpdatePlayMoveGoState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Paths to the point stored by DoGo.
                    MoveTo(destination, true);
                    break;
                case FsmCondition.Update:
                    // コントローラが存在し、移動キーの入力があればキーに対し反応する
                    if (controller != null && controller.moving == true) { DoWalk(); }
                    else
                    {
                        // 移動完了
                        float distance = position.FlatDistance(destination);
                        // Arrival means less than 0.05 units away on the ground plane.
                        if (distance < 0.05f) { DoIdle(); }
                    }
                    break;
            }
        }

        private void UpdatePlayMoveChaseState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // The 0.1 s tick is created once and reused; Reset starts a fresh count on
                    // each entry.
                    if (chaseTick == null) { chaseTick = timer.AddTick(this, 0.1f); }
                    chaseTick.Reset();
                    if (target != null)
                    {
                        MoveTo(target, true);
                        // Between friendly Masters the agent stops at twice the combined radii, so
                        // radii 0.5 and 0.5 stop 2 units apart.
                        if (target.camp == camp && this is Master && target is Master && nav != null)
                            nav.stoppingDistance = (radius + target.radius) * 2;
                    }
                    // The controller's direction is fixed while chasing and released on leave.
                    if (controller != null) { controller.FixDirection(true); }
                    break;
                case FsmCondition.Update:
                    // 移動キー
                    if (controller != null && controller.moving == true)
                    {
                        DoWalk();
                    }
                    else if (target == null)
                    {
                        DoIdle();
                    }
                    else
                    {
                        // Distance to the target's edge on the ground plane.
                        float distance = position.FlatDistance(target.position) - target.radius;

                        if (action != null)
                        {
                            // With an action, the chase gives up beyond the blind distance, and
                            // the next update then returns to Idle.
                            if (distance >= (float)abilities.detect.blind) { target = null; break; }
                        }
                        else if (target.camp == camp && this is Master && target is Master && distance <= nav.stoppingDistance)
                        {
                            // Following a friendly Master without an action ends once within
                            // stopping distance.
                            target = null;
                            break;
                        }

                        // A chained follow-up attack is swapped back for a fresh first attack
                        // after half a second of chasing.
                        if (action != null && action.type == CharacterAction.Type.Attack && action != firstAttack && status.elapsed > 0.5f)
                        {
                            SelectFirstAttack();
                        }

                        // In range, the action runs with forceExecute; out of range, the path is
                        // refreshed on each 0.1 s tick.
                        if (action != null && action.range.Inclusion(this, target))
                        {
                            switch (action.type)
                            {
                                case CharacterAction.Type.Attack:
                                    DoAction(CharacterAction.Type.Attack, ActState.Attack, true);
                                    break;
                                case CharacterAction.Type.Skill:
                                    DoAction(CharacterAction.Type.Skill, ActState.Skill, true);
                                    break;
                            }
                        }
                        else if (chaseTick.counted > 0)
                        {
                            chaseTick.Reset();
                            MoveTo(target, true);
                        }
                    }
                    break;
                case FsmCondition.Leave:
                    // Resets the stopping distance, frees the fixed direction and detaches a
                    // skill's mesh, since the chase is over.
                    if (nav != null) { nav.stoppingDistance = 0; }
                    if (controller != null) { controller.FixDirection(false); }
                    if (action != null && action.type == CharacterAction.Type.Skill) { action.DetachMesh(this); }
                    break;
            }
        }

        private void UpdateAct(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    if (action != null)
                    {
                        // A target that has left the action range is dropped before the search.
                        if (target != null && action.range.Inclusion(this, target) == false)
                        {
                            target = null;
                        }

                        // For enemy-targeting actions the enemy is searched again with the same
                        // fallback order as DoAction.
                        if (action.targetAttributes.types.Has(Targets.Enemies))
                        {
                            if (controller != null && controller.moving)
                            {
                                target = FindEnemy(controller.direction, action.range);
                            }
                            if (target == null)
                            {
                                target = FindEnemy(transform.forward, action.range);
                            }
                            if (target == null)
                            {
                                target = FindEnemy(action.range.radius);
                            }
                        }

                        // Faces the target only for actions that need one; otherwise it faces the
                        // input direction while moving.
                        if (target != null)
                        {
                            if (action.targetAttributes.require == true)
                            {
                                Look(target);
                            }
                        }
                        else if (controller != null && controller.moving == true)
                        {
                            Look(controller.direction);
                        }

                        // Starts the action; the Update step returns to Idle once it stops playing
                        // or is cleared.
                        action.Play();
                    }
                    break;
                case FsmCondition.Update:
                    // 行動終了
                    if (action == null || action.playing == false)
                    {
                        action = null;
                        DoIdle();
                    }
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        // 攻撃モーション
        private void UpdateAttack(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    break;
                case FsmCondition.Update:
                    // キャンセル可能なら次の攻撃か移動へ
                    if (action != null && action.cancellable == true)
                    {
                        // A cancellable attack chains into a queued attack, or is cancelled by
                        // movement input.
                        if (nextAction != null && nextAction.type == CharacterAction.Type.Attack)
                        {
                            action.Stop();
                            action = nextAction;
                            nextAction = null;
                            // DoAttack re-enters Act/Attack for the swapped-in action.
                            DoAttack();
                        }
                        else if (controller != null && controller.moving == true)
                        {
                            // Clearing action makes Act's update return to Idle, and Idle then
                            // starts walking from the input.
                            action.Stop();
                            action = null;
                            nextAction = null;
                        }
                    }
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        // スキルモーション
        protected virtual void UpdateSkill(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // The skill's mesh is detached as the skill starts.
                    if (action != null) { action.DetachMesh(this); }
                    break;
                case FsmCondition.Update:
                    // キャンセル可能なら移動でキャンセル
                    if (action != null && action.cancellable && controller != null && controller.moving == true)
                    {
                        // Movement input cancels a cancellable skill, and Act then returns to
                        // Idle.
                        action.Stop();
                        action = null;
                    }
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        protected virtual void UpdateHold(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Entering any hold clears the current and queued actions.
                    Shock();
                    break;
                case FsmCondition.Update:
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }

        private void UpdateStun(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    if (animator != null) { animator.SetBool("stun", true); }
                    PlayAnimation("stun");
                    break;
                case FsmCondition.Update:
                    // The stun ends when its ActorStun component is gone.
                    ActorStun stun = GetComponent<ActorStun>();
                    if (stun == null) { DoIdle(); }
                    break;
                case FsmCondition.Leave:
                    if (animator != null) { animator.SetBool("stun", false); }
                    // A stun still present when the state ends some other way is destroyed.
                    stun = GetComponent<ActorStun>();
                    if (stun != null) { Destroy(stun); }
                    break;
            }
        }

        private void UpdateAirborne(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    properties.airing = true;
                    // The move and rotate locks are raised on entry and lowered on leave as a
                    // pair, so locks held by other sources stay.
                    conditions.locks.move.Up();
                    conditions.locks.rotate.Up();
                    // Tells others to drop this character as a target while it is in the air.
                    EventManager.Send(new ActorUnhitable(this));
                    break;
                case FsmCondition.Update:
                    ActorAirborne airborne = GetComponent<ActorAirborne>();
                    // After landing, the character goes to Stun if a stun remains, to End if it
                    // died in the air, or otherwise to Idle.
                    if (airborne == null)
                    {
                        ActorStun stun = GetComponent<ActorStun>();
                        if (alive == true && stun != null)
                        {
                            DoState(State.Play, PlayState.Hold, HoldState.Stun);
                        }
                        else if (alive == false)
                        {
                            DoEnd();
                        }
                        else
                        {
                            DoIdle();
                        }
                    }
                    break;
                case FsmCondition.Leave:
                    properties.airing = false;
                    conditions.locks.move.Down();
                    conditions.locks.rotate.Down();
                    if (animator != null) { animator.SetBool("air", false); }
                    // Restores the collider and resumes the agent when leaving the air.
                    if (collider != null) { collider.enabled = true; }
                    if (nav != null && alive == true) { nav.Resume(); }
                    break;
            }
        }

        protected override void UpdateEndState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:

                    // Entering End clears the target and both actions, halts movement and
                    // recovery, and tells the AI.
                    target = null;
                    ReleaseAction();
                    ReleaseNextAction();
                    EndMove();
                    StopRecoveryTick();
                    if (logic != null) { logic.OnDead(); }
                    ActorAirborne airborne = GetComponent<ActorAirborne>();
                    // A character still in the air waits in End/Airborne before the dead sequence
                    // starts.
                    DoState(State.End, airborne != null ? EndState.Airborne : EndState.Dead);

                    break;
            }
        }

        private void UpdateEndAirborneState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Update:
                    ActorAirborne airborne = GetComponent<ActorAirborne>();
                    // The dead sequence starts once the airborne component is gone.
                    if (airborne == null) { DoState(State.End, EndState.Dead); }
                    break;
            }
        }

        protected virtual void UpdateEndDeadState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:

                    PlayAnimation("dead", true);
                    // The agent and collider are turned off so the body neither paths nor takes
                    // hits.
                    if (nav != null && nav.enabled == true) { nav.Stop(true); nav.enabled = false; }
                    if (collider != null) { collider.enabled = false; }
                    // A positive respawnTime picks Respawn; otherwise autoShutdown picks Shutdown.
                    // With neither, the character stays here.
                    if (characterAttributes.respawnTime > 0f) { DoState(State.End, EndState.Dead, DeadState.Respawn); }
                    else if (characterAttributes.autoShutdown == true) { DoState(State.End, EndState.Dead, DeadState.Shutdown); }

                    break;
            }
        }

        private void UpdateEndDeadShutdownState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Update:
                    // Shuts down once deadTime has passed, when deadTime is set.
                    if (characterAttributes.deadTime > 0f && status.elapsed >= characterAttributes.deadTime) { Shutdown(); }
                    if (animator != null)
                    {
                        // Also shuts down when the elapsed time reaches the length of the current
                        // base-layer clip.
                        if (status.elapsed >= animator.GetCurrentAnimatorStateInfo(0).length) { Shutdown(); }
                    }
                    break;
            }
        }

        private void UpdateEndDeadRespawnState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Update:
                    // Respawns after respawnTime seconds in this state.
                    if (status.elapsed >= characterAttributes.respawnTime) { Respawn(); }
                    break;
            }
        }

        protected enum ActState
        {
            Attack,
            Skill,
        }

        protected enum DeadState
        {
            Shutdown,
            Respawn,
        }

        protected enum EndState
        {
            Airborne,
            Dead,
        }

        /// <summary>
        /// Signature of hit handlers. power and reaction are passed by ref so a handler can change
        /// them, and returning false cancels the hit.
        /// </summary>
        public delegate bool HitHandler(Character sender, ref Power power, ref AmmoOrder.Reaction reaction);

        protected enum HoldState
        {
            Stun,
            Airborne,
        }

        protected enum MoveState
        {
            Walk,
            Go,
            Chase,
        }

        protected enum PlayState
        {
            Idle,
            Move,
            Act,
            Hold,
        }

        protected enum ReadyState
        {
            Stand,
            Jump,
        }

        /// <summary>
        /// Death behaviour: deadTime caps the wait before shutdown, respawnTime chooses respawn,
        /// and autoShutdown chooses shutdown.
        /// </summary>
        [System.Serializable]
        public class CharacterAttributes
        {
            public float deadTime;
            /// <summary>
            /// Not serialized, so it stays 0 unless set at runtime, and death then leads to
            /// shutdown.
            /// </summary>
            [System.NonSerializedAttribute]
            public float respawnTime;
            public bool autoShutdown = true;
            public bool autoDestroy = true;
        }

        [System.Serializable]
        public class Abilities
        {
            public Body body;
            public Power power;
            public Armor armor;
            public Detect detect;

            /// <summary>
            /// Grouped in thousands: 1000 body, 2000 power, 3000 armor, 4000 detect; the members
            /// after each set value count up by one.
            /// </summary>
            public enum Type
            {
                Health          = 1000,
                HealthRecovery,
                Speed,
                AngularSpeed,
                NeutralPower    = 2000,
                PhysicalPower,
                MagicalPower,
                AdditonalPower,
                ForceRate,
                CriticalRate,
                CriticalAdditionalDamageRate,
                NeutralArmor    = 3000,
                PhysicalArmor,
                MagicalArmor,
                CriticalGuardRate,
                DamageReduce,
                Visible         = 4000,
                Blind,
            }

            /// <summary>
            /// Recomputes each of the eighteen ability entries.
            /// </summary>
            public void Evaluate()
            {
                body.health.Evaluate();
                body.recovery.Evaluate();
                body.speed.Evaluate();
                body.angular.Evaluate();
                power.none.Evaluate();
                power.physical.Evaluate();
                power.magical.Evaluate();
                power.additional.Evaluate();
                power.force.Evaluate();
                power.critical.Evaluate();
                power.criticalAdditional.Evaluate();
                armor.none.Evaluate();
                armor.physical.Evaluate();
                armor.magical.Evaluate();
                armor.guard.Evaluate();
                armor.reduce.Evaluate();
                detect.visible.Evaluate();
                detect.blind.Evaluate();
            }

            /// <summary>
            /// Maps each Type to its ability entry and returns null for any value not listed.
            /// </summary>
            public Ability Get(Abilities.Type type)
            {
                switch (type)
                {
                    case Abilities.Type.Health: return body.health;
                    case Abilities.Type.HealthRecovery: return body.recovery;
                    case Abilities.Type.Speed: return body.speed;
                    case Abilities.Type.AngularSpeed: return body.angular;
                    case Abilities.Type.NeutralPower: return power.none;
                    case Abilities.Type.PhysicalPower: return power.physical;
                    case Abilities.Type.MagicalPower: return power.magical;
                    case Abilities.Type.AdditonalPower: return power.additional;
                    case Abilities.Type.ForceRate: return power.force;
                    case Abilities.Type.CriticalRate: return power.critical;
                    case Abilities.Type.CriticalAdditionalDamageRate: return power.criticalAdditional;
                    case Abilities.Type.NeutralArmor: return armor.none;
                    case Abilities.Type.PhysicalArmor: return armor.physical;
                    case Abilities.Type.MagicalArmor: return armor.magical;
                    case Abilities.Type.CriticalGuardRate: return armor.guard;
                    case Abilities.Type.DamageReduce: return armor.reduce;
                    case Abilities.Type.Visible: return detect.visible;
                    case Abilities.Type.Blind: return detect.blind;
                    default: return null;
                }
            }

            [System.Serializable]
            public class Body
            {
                public Ability health;
                public Ability recovery;
                public Ability speed;
                public Ability angular;
            }

            [System.Serializable]
            public class Power
            {
                public Ability none;
                public Ability physical;
                public Ability magical;
                public Ability additional;
                public Ability force;
                public Ability critical;
                public Ability criticalAdditional;

                /// <summary>
                /// Physical and Magical map to their own entries; any other attribute, None
                /// included, uses none.
                /// </summary>
                public Ability Attribute(Coma.Game.Power.Attribute attribute)
                {
                    if (attribute == Coma.Game.Power.Attribute.Physical) { return physical; }
                    else if (attribute == Coma.Game.Power.Attribute.Magical) { return magical; }
                    else { return none; }
                }
            }

            [System.Serializable]
            public class Armor
            {
                public Ability none;
                public Ability physical;
                public Ability magical;
                public Ability guard;
                public Ability reduce;

                /// <summary>
                /// Same mapping as Power.Attribute, applied to armor.
                /// </summary>
                public Ability Attribute(Coma.Game.Power.Attribute attribute)
                {
                    if (attribute == Coma.Game.Power.Attribute.Physical) { return physical; }
                    else if (attribute == Coma.Game.Power.Attribute.Magical) { return magical; }
                    else { return none; }
                }
            }

            [System.Serializable]
            public class Detect
            {
                public Ability visible;
                public Ability blind;
            }
        }

        [System.Serializable]
        public class Conditions
        {
            public Locks locks;
            public Regist regist;
            public Reaction reaction;

            /// <summary>
            /// Grouped by hundreds within each thousand: locks at 1000, resistances at 2000,
            /// reactions at 9000.
            /// </summary>
            public enum Type
            {
                MoveLock        = 1000,
                RotateLock,
                AttackLock      = 1100,
                SkillLock,
                AttackRegist    = 2000,
                SkillRegist,
                DamageRegist    = 2100,
                AbilityRegist,
                TickRegist,
                PushRegist      = 2200,
                RigidRegist,
                HoldRegist      = 2300,
                StunRegist,
                AirborneRegist,
                EffectReaction  = 9000,
                TintReaction,
                ShakeReaction,
            }

            public enum Action
            {
                None,
                Up,
                Down,
            }

            /// <summary>
            /// Maps each Type to its counter and returns null for any value not listed.
            /// </summary>
            public Counter Get(Conditions.Type type)
            {
                switch (type)
                {
                    case Conditions.Type.MoveLock: return locks.move;
                    case Conditions.Type.RotateLock: return locks.rotate;
                    case Conditions.Type.AttackLock: return locks.attack;
                    case Conditions.Type.SkillLock: return locks.skill;
                    case Conditions.Type.AttackRegist: return regist.attack;
                    case Conditions.Type.SkillRegist: return regist.skill;
                    case Conditions.Type.DamageRegist: return regist.damage;
                    case Conditions.Type.AbilityRegist: return regist.ability;
                    case Conditions.Type.TickRegist: return regist.tick;
                    case Conditions.Type.PushRegist: return regist.push;
                    case Conditions.Type.RigidRegist: return regist.rigid;
                    case Conditions.Type.HoldRegist: return regist.hold;
                    case Conditions.Type.StunRegist: return regist.stun;
                    case Conditions.Type.AirborneRegist: return regist.airborne;
                    case Conditions.Type.EffectReaction: return reaction.effect;
                    case Conditions.Type.TintReaction: return reaction.tint;
                    case Conditions.Type.ShakeReaction: return reaction.shake;
                    default: return null;
                }
            }

            [System.Serializable]
            public class Locks
            {
                public Counter move;
                public Counter rotate;
                public Counter attack;
                public Counter skill;
            }

            [System.Serializable]
            public class Regist
            {
                public Counter attack;
                public Counter skill;
                public Counter damage;
                public Counter ability;
                public Counter tick;
                public Counter push;
                public Counter rigid;
                public Counter hold;
                public Counter stun;
                public Counter airborne;
            }

            [System.Serializable]
            public class Reaction
            {
                /// <summary>
                /// Reactions start on, and Hit checks tint and shake before playing them.
                /// </summary>
                public Counter effect = true;
                public Counter tint = true;
                public Counter shake = true;
            }
        }

        protected class Properties
        {
            /// <summary>
            /// Set and cleared by the airborne hold state.
            /// </summary>
            public bool airing = false;
        }

        public class SpawnAttributes
        {
            /// <summary>
            /// Defaults to Stand; UpdateReadyState switches on it.
            /// </summary>
            public Type type = Type.Stand;
            public float delay;
            public string animation;
            public string standAnimation;
            public Vector3 destination;
            public bool autoPlay;

            public enum Type
            {
                None,
                Fall,
                Climb,
                JumpIn,
                Stand,
            }

            public enum X
            {
                None,
                Destination,
                NearNavigation,
                NearTarget,
            }
        }
    }
}
