/*
 * Base for slot skills that spend charge stacks. Play spends a stack, applies the configured
 * statuses, plays the active sound, refreshes the UI and then hands off to the CharacterAction
 * playback. The completion and cancel callbacks remove ActionEnd statuses and may schedule a stack
 * reset. Update feeds frame time into Charge, which turns accumulated chargedTime into stacks
 * while IsChargable allows it. chargedStacks and chargedTime are the shared state read by usable,
 * the UI events and the reset timer. Subclasses supply the Execute coroutine, and chargeAttributes
 * must be assigned because Awake, Update and the UI methods read it without a null check.
 */
using Coma.Game.Event;
using Coma.Game.Skill;
using Coma.Utility;
using System;
using UnityEngine;

namespace Coma.Game
{
    public abstract class ActorSkill : CharacterAction
    {
        protected enum State
        {
            Idle,
            Active,
            Charge
        }

        [Serializable]
        protected struct TimeSchedule
        {
            [Caption("스킬 취소 허용시간", "설정된 시간이 지나서부터 플레이어의 입력이 들어오면 현재 스킬이 취소된다.\n\n0: 취소 불가.\nn: n초부터 취소 가능.")]
            public float cancellableTime;
        }

        [Serializable]
        public class ChargeAttributes
        {
            public enum ChargeCondition
            {
                Always, StackEmpty
            }

            public enum ResetCondition
            {
                None, StackUsed
            }

            /// <summary>
            /// Upper bound for chargedStacks; charging stops once it is reached, and Charge clamps
            /// to it.
            /// </summary>
            public int maxStacks = 1;
            /// <summary>
            /// Stacks added per completed chargeTime cycle; with a value of 2, maxStacks 3 and 2
            /// stacks held, the result is 3, not 4.
            /// </summary>
            public int stackCountAtOnce = 1;
            /// <summary>
            /// When true, Awake starts the skill full at maxStacks; otherwise it starts at zero
            /// stacks.
            /// </summary>
            public bool prechargedStacks = true;
            /// <summary>
            /// Always lets charging run at any stack count and while playing; StackEmpty charges
            /// only at zero stacks and not while the skill plays.
            /// </summary>
            public ChargeCondition chargeCondition = ChargeCondition.Always;
            public float chargeTime = 10.0f;
            /// <summary>
            /// With StackUsed, finishing or cancelling the skill while stacks remain schedules
            /// OnStackReset after resetTime seconds, which wipes every remaining stack.
            /// </summary>
            public ResetCondition resetCondition = ResetCondition.None;
            public float resetTime = 0.0f;
        }

        [Serializable]
        public class Statuses
        {
            [Flags]
            public enum EndFlags
            {
                None = 0x00000000,

                /// <summary>
                /// Entries carrying ActionEnd are removed when the action completes or is
                /// cancelled; entries without it stay applied after the skill ends.
                /// </summary>
                ActionEnd = 0x00000001
            }

            [Serializable]
            public class Element
            {
                public ActorStatus.Type type;
                /// <summary>
                /// Key passed to the owner's GetStatusOrder; an id with no order is skipped when
                /// applying and removing.
                /// </summary>
                public string id;
                public ActorSkill.Statuses.EndFlags endFlags;
            }

            public Element[] elements;
        }

        [Serializable]
        public struct UI
        {
            public string icon;
        }

        [Serializable]
        public struct Sounds
        {
            public string active;
        }

        public ChargeAttributes chargeAttributes = null;
        public Statuses statuses = null;
        public UI ui;
        public Sounds sounds;

        /// <summary>
        /// Slot number sent with every UI event; OnChanged treats 4 differently from the other
        /// slots.
        /// </summary>
        [NonSerialized]
        public int index;
        [NonSerialized]
        public bool opened = true;

        /// <summary>
        /// The slot's button is reported enabled only when enabled is true and locked is false.
        /// </summary>
        public bool locked;
        public bool enabled = true;

        [SerializeField]
        protected TimeSchedule timeSchedule = new TimeSchedule();

        /// <summary>
        /// Stacks ready to spend; usable is true while this is above zero.
        /// </summary>
        protected Secure<int> chargedStacks = 0;
        /// <summary>
        /// Seconds accumulated toward the next stack; Charge subtracts chargeTime for each stack
        /// earned and zeroes it at maxStacks.
        /// </summary>
        protected Secure<float> chargedTime = 0.0f;

        public override CharacterAction.Type type
        {
            get { return CharacterAction.Type.Skill; }
        }

        public bool usable
        {
            get
            {
                return (int)chargedStacks > 0;
            }
        }

        public bool chargable
        {
            get { return IsChargable(); }
        }

        public float charging
        {
            get
            {
                return chargedTime;
            }
        }

        public override bool reservable
        {
            get
            {
                return false;
            }
        }

        public override bool cancellable
        {
            get
            {
                // A cancellableTime of zero disables cancelling; with 0.5, the running skill
                // becomes cancellable once playTime reaches 0.5.
                return playing && timeSchedule.cancellableTime > 0.0f && playTime >= timeSchedule.cancellableTime;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if(chargeAttributes.prechargedStacks == true)
                chargedStacks = chargeAttributes.maxStacks;
        }

        /// <summary>
        /// The stack is spent and statuses applied before base.Play starts the action, so the UI
        /// events sent here already carry the reduced count.
        /// </summary>
        public override Coroutine Play()
        {
            //스킬 생산을 완료하지 못했으면 초기화한 상태에서 시작한다.
            chargedTime = ((int)chargedStacks > 0) ? chargedTime.Get() : 0.0f;
            // Using a stack with 0 left clamps to 0 instead of going negative; chargedTime was
            // just kept when a stack existed, so partial progress toward the next stack survives a
            // normal use.
            chargedStacks = Mathf.Max(chargedStacks - 1, 0);

            //상태 효과.
            ApplyStatuses();

            //스킬 사운드.
            PlaySfx(sounds.active);

            //UI 갱신.
            CancelInvoke("OnStackReset");
            // The CancelInvoke just before this drops any pending OnStackReset, so spending
            // another stack restarts the reset wait that OnStackUsed schedules when this use ends.
            OnChanged();

            //UI 갱신.
            EventManager.Send(new ActorSkillActivated(index, aht));

            return base.Play();
        }

        /// <summary>
        /// Applies each configured status with the owner as both source and target; does nothing
        /// when the owner is not a Character or no elements are set.
        /// </summary>
        private void ApplyStatuses()
        {
            Character actor = aht as Character;
            if (actor == null) return;

            if (statuses == null || statuses.elements == null) return;

            for (int i = 0; i < statuses.elements.Length; ++i)
            {
                Statuses.Element element = statuses.elements[i];
                if (element == null) continue;

                //상태 효과 부여.
                StatusOrder order = actor.GetStatusOrder(element.id);
                if (order != null) actor.ApplyStatus(actor, order);
            }
        }

        private void RemoveStatuses(Statuses.EndFlags flags)
        {
            Character actor = aht as Character;
            if (actor == null) return;

            if (statuses == null || statuses.elements == null) return;

            for (int i = 0; i < statuses.elements.Length; ++i)
            {
                Statuses.Element element = statuses.elements[i];
                if (element == null) continue;

                // Only entries for which endFlags.Has(flags) holds are removed, so statuses
                // without the requested flag outlive the skill.
                if (!element.endFlags.Has(flags)) continue;

                //상태 효과 제거.
                StatusOrder order = actor.GetStatusOrder(element.id);
                if (order != null) actor.RemoveStatus(actor, order);
            }
        }

        /// <summary>
        /// After the base cancel logic, a skill still marked playing is stopped explicitly.
        /// </summary>
        public override void DoCancel()
        {
            base.DoCancel();

            if (playing)
                Stop();
        }

        protected void PlaySfx(string name)
        {
            if (aht != null)
                aht.PlaySfx(name);
        }

        protected override void Update()
        {
            base.Update();

            // Charging advances every frame by Time.deltaTime whether or not the skill is playing;
            // IsChargable decides whether that time counts.
            UpdateCharge(Time.deltaTime);
        }

        /// <summary>
        /// Example with maxStacks 2 and StackEmpty: at 0 stacks and idle it charges, at 1 stack it
        /// refuses, and at 0 stacks while playing it refuses; with Always, only the maxStacks check
        /// applies.
        /// </summary>
        private bool IsChargable()
        {
            //기존 스택이 한계 스택보다 같거나 크면.
            if ((int)chargedStacks >= chargeAttributes.maxStacks) return false;

            //사용 가능한 스킬이 없을때만 충전이 가능하고, 스킬을 사용했다면.
            if (chargeAttributes.chargeCondition == ChargeAttributes.ChargeCondition.StackEmpty && (int)chargedStacks > 0) return false;

            //항상 충전하는 조건이 아니고, 스킬이 이미 액티브 상태이면.
            if (chargeAttributes.chargeCondition != ChargeAttributes.ChargeCondition.Always && playing) return false;

            return true;
        }

        private void UpdateCharge(float delta)
        {
            Charge(delta);
        }

        public void RegisterIcon()
        {
            EventManager.Send(new SetSkillIcon(aht, index, ui.icon));
        }

        /// <summary>
        /// Sends the full slot state needed to build the button: stack and time values, max and
        /// chargeTime for the gauge, and enabled &amp;&amp; !locked for interactivity.
        /// </summary>
        public void RegisterUI(bool enabled)
        {
            this.enabled = enabled;
            EventManager.Send(new ActorSkillRegistered(aht, index, chargeAttributes.maxStacks, chargedStacks, chargeAttributes.chargeTime, chargedTime, this.enabled && !locked, chargable, opened));
        }

        public void EnableUI(bool enabled)
        {
            this.enabled = enabled;

            var focused = aht as Character;
            // The event is sent only when this character is its controller's current target, so
            // toggling a skill of an unfocused character changes the flag without notifying the
            // UI.
            if (focused != null && focused.controller != null && focused.controller.target == focused)
                EventManager.Send(new ActorSkillEnabled(aht, index, this.enabled && !locked));
        }

        public void LockUI(bool locked)
        {
            this.locked = locked;

            var focused = aht as Character;
            // Same focus rule as EnableUI; the stored lock still applies at the next RegisterUI.
            if (focused != null && focused.controller != null && focused.controller.target == focused)
                EventManager.Send(new ActorSkillEnabled(aht, index, enabled && !this.locked));
        }

        /// <summary>
        /// Slot 4 reports every change regardless of owner; other slots report only when the owner
        /// is a Master whose focused flag is set, and that Master is sent as the actor.
        /// </summary>
        public void OnChanged()
        {
            //코어.
            if (index == 4)
                EventManager.Send(new ActorSkillChanged(aht, index, chargedStacks, chargedTime, chargable));
            //스킬.
            else
            {
                var focused = aht as Master;
                if (focused != null && focused.focused == true)
                    EventManager.Send(new ActorSkillChanged(focused, index, chargedStacks, chargedTime, chargable));
            }
        }

        private void OnStackUsed()
        {
            // The reset timer starts only after a use that leaves stacks over; spending the last
            // stack schedules nothing, since there is nothing left to wipe.
            if (chargeAttributes.resetCondition == ChargeAttributes.ResetCondition.StackUsed)
            {
                if ((int)chargedStacks > 0)
                    Invoke("OnStackReset", chargeAttributes.resetTime);
            }

            OnChanged();
        }

        /// <summary>
        /// Wipes all stacks and progress, calls DetachMesh on the owner, and tells the controller
        /// that this slot's button was cancelled.
        /// </summary>
        private void OnStackReset()
        {
            chargedStacks = 0;
            chargedTime = 0;

            DetachMesh(aht);

            // Clears every pending Invoke on this component, not just the reset one.
            CancelInvoke();
            OnChanged();

            var character = aht as Character;
            if (character != null && character.controller != null)
                character.controller.OnSkillButtonCancelled(index);
        }

        /// <summary>
        /// Completion and cancellation run the same cleanup: strip ActionEnd statuses, apply the
        /// stack-used reset rule and refresh the UI, then reactivate the owner's body object.
        /// </summary>
        protected override void OnCompletedEvent()
        {
            base.OnCompletedEvent();

            //상태 효과.
            RemoveStatuses(Statuses.EndFlags.ActionEnd);

            OnStackUsed();

            if (aht != null && aht.body != null)
                aht.body.SetActive(true);
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            //상태 효과.
            RemoveStatuses(Statuses.EndFlags.ActionEnd);

            OnStackUsed();

            if (aht != null && aht.body != null)
                aht.body.SetActive(true);
        }

        /// <summary>
        /// Adds delta to chargedTime and converts each full chargeTime into stackCountAtOnce
        /// stacks; chargable is checked once before the loop, not for each stack.
        /// </summary>
        public void Charge(float delta)
        {
            //충전이 불가능한 상태이면 취소.
            if (!chargable) return;

            chargedTime += delta;
            // Example: chargeTime 10, 0 of 3 stacks, one stack at once and chargedTime reaching 25
            // in one call give two passes, ending with 2 stacks and 5 seconds left; an event goes
            // out for each pass.
            while (chargedTime >= chargeAttributes.chargeTime)
            {
                chargedTime -= chargeAttributes.chargeTime;
                chargedStacks = Mathf.Min(chargedStacks + chargeAttributes.stackCountAtOnce, chargeAttributes.maxStacks);
                // At the cap the leftover time is dropped, so the gauge shows empty and the loop
                // ends.
                if (chargedStacks == chargeAttributes.maxStacks) chargedTime = 0;

                OnChanged();
            }
        }

        /// <summary>
        /// Refills stacks and clears progress for every slot except the one whose index equals the
        /// Core button type.
        /// </summary>
        public void DebugReset()
        {
            if (index != EnumExtensions.ToInt(Controller.Button.Type.Core))
            {
                chargedStacks = chargeAttributes.maxStacks;
                chargedTime = 0;
                OnChanged();
            }
        }
    }
}
