/*
 * Base for timed effects placed on a character: a component that starts its coroutine in Start,
 * counts elapsed time each frame and ends itself when the order's end rules are met. Subclasses
 * hook OnBegin and OnEnd to apply and undo their effect, while this base plays the order's create
 * and destroy effects and sounds. The factory fills in owner, target and order right after adding
 * the component, and Start then reads state to decide whether to play or stop at once. ActorDead
 * events end the status when the owner or target dies and the order's EndFlag asks for it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Coma.Game.Event;

namespace Coma.Game
{
    [Serializable]
    public abstract class ActorStatus : ActorAction
    {
        #region Inner Class
        /// <summary>
        /// Bit flags, so one order can end on several causes at once; TargetDeadOrTimeOut combines
        /// two of the bits.
        /// </summary>
        [Flags]
        public enum EndFlag
        {
            None = 0,
            OwnerDead = 1 << 0,
            TargetDead = 1 << 1,
            TimeOut = 1 << 2,
            TargetDeadOrTimeOut = TargetDead | TimeOut,
        }

        public enum State
        {
            Ready,
            Play,
            Stop,
        }

        public enum Type
        {
            Ability,
            Tick,
            Reflect,
            Gear,
            Custom,
            Condition,
        }
        #endregion

        #region Private Field
        /// <summary>
        /// Seconds since Execute began, summed from Time.deltaTime and compared with order.time for
        /// time-outs.
        /// </summary>
        protected float time;
        #endregion

        #region Public Field
        public string id;
        
        public Type type;
        public Character owner;
        public Character target; // 상태이상 적용 대상
        public StatusOrder order;
        public Character caster; // 피흡혈 상태이상(Blood Suck) 오더에서 대상 캐릭터를 치유할 때 치유 대상

        /// <summary>
        /// Set by the factory's stack path to one more than the stacks of the status it replaced.
        /// </summary>
        public int stacks;
        /// <summary>
        /// Ready until Start plays it, and Stop once DoEnd runs, after which the factory's familiar
        /// search skips it.
        /// </summary>
        public State state;
        #endregion

        #region Constructor
        protected ActorStatus() : base()
        {
        }
        #endregion

        #region Public Method

        public abstract bool IsHigherThan(StatusOrder order);

        #endregion

        #region Overrided Method

        protected override void Awake()
        {
            base.Awake();

            // owner starts as aht cast to Character; the factory's Add then assigns owner from its
            // own argument.
            owner = aht as Character;
            EventManager.Add<ActorDead>(OnActorDead);
        }

        /// <summary>
        /// Start runs after the factory has set owner, target and order, so playing here sees them.
        /// A status already put in Stop before its first frame is stopped without ever beginning.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (state == State.Ready)
            {
                state = State.Play;
                Play();
            }
            else if (state == State.Stop)
            {
                Stop(true);
            }
        }
        #endregion

        #region Protected Method

        public virtual bool IsFamiliar(StatusOrder order)
        {
            // Two orders match only if both exist and agree on type, work and bias; subclasses add
            // their own checks on top of this.
            if (this.order == null || order == null || this.order.type != order.type || this.order.work != order.work || this.order.bias != order.bias) {
                return false;
            }

            return true;
        }

        protected override IEnumerator Execute()
        {
            OnBegin();

            time = 0;
            while (playing)
            {
                time += Time.deltaTime;
                // Without the TimeOut flag the status lasts until playing stops or DoEnd is
                // called. With order.time 3, the loop breaks on the first frame where the summed
                // time reaches 3 seconds.
                if (order != null && order.end.Has(EndFlag.TimeOut) && time >= order.time) {
                    break;
                }

                // Waits one frame between checks.
                yield return 0;
            }

            DoEnd();
        }

        /// <summary>
        /// Marks Stop before OnEnd so the factory no longer finds this status as familiar, then
        /// stops the action.
        /// </summary>
        public virtual void DoEnd()
        {
            state = State.Stop;
            OnEnd();
            Stop(true);
        }

        protected virtual void OnBegin()
        {
            if (owner == null || target == null || order == null) {
                return;
            }

            EffectOrder effectOrder = owner.GetEffectOrder(order.effects.create);
            if (effectOrder != null) {
                EventManager.Send<CreateEffect>(new CreateEffect(this, target, effectOrder));
            }

            if (owner.audibility) {
                SFXOrder sfxOrder = owner.GetSFXOrder(order.sounds.create);
                if (sfxOrder != null) {
                    Singleton<SoundManager>.Instance.PlaySFX(transform.position, sfxOrder.prefab.source, audio, sfxOrder.prefab.volume, sfxOrder.prefab.delay);
                }
            }
        }

        protected virtual void OnEnd()
        {
        }

        protected virtual void OnActorDead(ActorDead data)
        {
            if (order == null) {
                return;
            }

            bool doEnd = false;

            // OwnerDead compares the event's sender with owner, and TargetDead compares its target
            // with target. Either match with its flag set ends the status.
            if (data.sender != null && (Character)data.sender == owner && order.end.Has(EndFlag.OwnerDead)) {
                doEnd = true;
            }

            if (data.target != null && (Character)data.target == target && order.end.Has(EndFlag.TargetDead)) {
                doEnd = true;
            }

            if (doEnd) {
                DoEnd();
                // Cleared after DoEnd, so later subclass detach code, which returns when target is
                // null, leaves the dead target alone.
                target = null;
            }
        }

        protected override void OnDestroy()
        {
            // Sends RemoveEffect for this status first, then plays the order's destroy effect and
            // sound through the owner when owner and order are both still set.
            EventManager.Send<RemoveEffect>(new RemoveEffect(this));

            if (owner != null && order != null)
            {
                EffectOrder effectOrder = owner.GetEffectOrder(order.effects.destroy);
                if (effectOrder != null) {
                    EventManager.Send<CreateEffect>(new CreateEffect(this, target, effectOrder));
                }

                if (owner.audibility) {
                    SFXOrder sfxOrder = owner.GetSFXOrder(order.sounds.destroy);
                    if (sfxOrder != null) {
                        Singleton<SoundManager>.Instance.PlaySFX(transform.position, sfxOrder.prefab.source, audio, sfxOrder.prefab.volume, sfxOrder.prefab.delay);
                    }
                }
            }

            base.OnDestroy();
        }
        #endregion
    }
}
