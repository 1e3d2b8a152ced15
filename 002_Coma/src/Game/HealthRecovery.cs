/*
 * Acts as a pickup that heals friendly characters. On entering Play it watches a detection circle,
 * and once any friend is inside, it switches to Active or Deactive depending on the flag set
 * through SetUsable. Active replaces the circle with the heal radius and repeatedly heals every
 * living friend in it at a fixed interval, while Deactive only plays its effects and message.
 * Detection and healing share the range field, so whichever state entered last decides the radius
 * that Heal uses.
 */
namespace Coma.Game
{
    using System;
    using UnityEngine;

    public class HealthRecovery : Coma.Game.Item
    {
        [CaptionAttribute("회복속성", "플레이어 회복과 관련된 속성.")]
        public RecoveryAttributes recoveryAttributes;
        /// <summary>
        /// Read when a friend is detected inside the detection circle; false leads to Deactive
        /// instead of Active.
        /// </summary>
        private bool usable;
        private Coma.Game.ActorRange range;

        protected override void InitializeStates()
        {
            base.InitializeStates();
            base.fsm.AddState(new FsmPath(Coma.Game.Actor.State.Play, RecoveryState.Active), new FsmStateHandler(this.UpdateActive), FsmFlags.None);
            base.fsm.AddState(new FsmPath(Coma.Game.Actor.State.Play, RecoveryState.Deactive), new FsmStateHandler(this.UpdateDeactive), FsmFlags.None);
        }

        /// <summary>
        /// Called through InvokeRepeating by name, so renaming this method stops healing without
        /// any compile error.
        /// </summary>
        private void Heal()
        {
            foreach (Coma.Game.Character actor in Coma.Game.Field.instance.FindFriends(this, this.range, false))
            {
                if ((actor != null) && actor.alive)
                {
                    float heal = this.recoveryAttributes.activeState.healValue;
                    // BasisRate scales by the target's health, e.g. the default 0.05 on a
                    // 2000-health character sends 100; ValueDirect sends healValue unchanged.
                    if (this.recoveryAttributes.activeState.healType == RecoveryAttributes.ActiveStateAttributes.Type.BasisRate)
                    {
                        heal *= actor.health;
                    }
                    // Healing goes out as an ActorHeal event with this item as its source rather
                    // than by changing life here.
                    EventManager.Send<Coma.Game.Event.ActorHeal>(new Coma.Game.Event.ActorHeal(this, actor, heal), false);
                }
            }
        }

        /// <summary>
        /// Taking the item does nothing extra here even though takable returns true.
        /// </summary>
        protected override void OnTaken(Coma.Game.Master master)
        {
        }

        public void SetUsable(bool usable)
        {
            this.usable = usable;
        }

        private void UpdateActive(FsmStatus status)
        {
            if (status.condition == FsmCondition.Enter)
            {
                RecoveryAttributes.ActiveStateAttributes activeState = this.recoveryAttributes.activeState;
                // A fresh circle with the active radius replaces the detection circle.
                this.range = new Coma.Game.ActorRange();
                this.range.type = Coma.Game.ActorRange.Type.Circle;
                this.range.circle.radius = activeState.radius;
                // The first heal runs immediately because the delay is 0, then every healInterval
                // seconds, e.g. every 1 s by default.
                base.InvokeRepeating("Heal", 0f, activeState.healInterval);
                base.PlayEffect(activeState.efxID);
                base.PlaySfx(activeState.sfxID);
                // The notify message is shown once, on entering Active.
                EventManager.Send<Coma.Game.Event.ShowText>(new Coma.Game.Event.ShowText(activeState.notify.text, activeState.notify.time, activeState.notify.color1, activeState.notify.color2, activeState.notify.border), false);
            }
        }

        private void UpdateDeactive(FsmStatus status)
        {
            if (status.condition == FsmCondition.Enter)
            {
                RecoveryAttributes.DeactiveStateAttributes deactiveState = this.recoveryAttributes.deactiveState;
                // Deactive never starts Heal, so nearby friends get only the effect, sound and
                // message.
                base.PlayEffect(deactiveState.efxID);
                base.PlaySfx(deactiveState.sfxID);
                EventManager.Send<Coma.Game.Event.ShowText>(new Coma.Game.Event.ShowText(deactiveState.notify.text, deactiveState.notify.time, deactiveState.notify.color1, deactiveState.notify.color2, deactiveState.notify.border), false);
            }
        }

        protected override void UpdatePlayState(FsmStatus status)
        {
            // Base Play handling runs first, then detection setup on Enter and the friend scan on
            // Update.
            base.UpdatePlayState(status);
            switch (status.condition)
            {
                case FsmCondition.Enter:
                {
                    RecoveryAttributes.DetectStateAttributes detectState = this.recoveryAttributes.detectState;
                    this.range = new Coma.Game.ActorRange();
                    this.range.type = Coma.Game.ActorRange.Type.Circle;
                    // The default detection radius of 6 is larger than the default heal radius of
                    // 4, so a friend can trigger the item from outside the heal circle.
                    this.range.circle.radius = detectState.radius;
                    base.PlayEffect(detectState.efxID);
                    base.PlaySfx(detectState.sfxID);
                    break;
                }
                case FsmCondition.Update:
                    // A single friend in the detection circle is enough to switch states.
                    if (Coma.Game.Field.instance.FindFriends(this, this.range, false).Length > 0)
                    {
                        base.fsm.SetState(new object[] { Coma.Game.Actor.State.Play, !this.usable ? RecoveryState.Deactive : RecoveryState.Active });
                    }
                    break;
            }
        }

        public override bool takable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// These are sub-states registered under Actor.State.Play in InitializeStates.
        /// </summary>
        private enum RecoveryState
        {
            Active,
            Deactive
        }

        [Serializable]
        public class RecoveryAttributes
        {
            [CaptionAttribute("대기상태", "플레이어와 접촉하기 전 대기하는 상태.")]
            public DetectStateAttributes detectState;
            [CaptionAttribute("작동상태", "플레이어와 접촉해서 작동하는 상태.")]
            public ActiveStateAttributes activeState;
            [CaptionAttribute("정지상태", "플레이어와 접촉했지만 작동하지 않는 상태.")]
            public DeactiveStateAttributes deactiveState;

            [Serializable]
            public class ActiveStateAttributes : Coma.Game.Item.StateAttributes
            {
                [CaptionAttribute("메시지", "상태가 시작될 때 표시할 메시지.")]
                public Coma.Game.Item.NotifyAttributes notify;
                [CaptionAttribute("체력 회복범위", "플레이어의 체력을 회복시킬 적용거리.")]
                public float radius = 4f;
                [CaptionAttribute("체력 회복간격", "플레이어의 체력을 회복시킬 시간간격.")]
                public float healInterval = 1f;
                [CaptionAttribute("체력 회복방식", "체력이 회복될 방식.\n\nValueDirect: 지정된 회복량 만큼만 적용.\nBasisRate: 전체 체력 대비 지정된 비율로 적용.")]
                public Type healType = Type.BasisRate;
                [CaptionAttribute("체력 회복량", "체력이 회복될 양. 회복타입에 따라 단위가 다르다.\n\nValueDirect:\n  10: 10 회복.\n  50: 50 회복.\nBasisRate:\n  0.1: 10% 회복.\n  0.5: 절반 회복.\n  1: 전체 회복.")]
                public float healValue = 0.05f;

                public enum Type
                {
                    ValueDirect,
                    BasisRate
                }
            }

            [Serializable]
            public class DeactiveStateAttributes : Coma.Game.Item.StateAttributes
            {
                [CaptionAttribute("메시지", "상태가 시작될 때 표시할 메시지.")]
                public Coma.Game.Item.NotifyAttributes notify;
            }

            [Serializable]
            public class DetectStateAttributes : Coma.Game.Item.StateAttributes
            {
                [CaptionAttribute("탐지범위", "플레이어를 인식할 탐지거리.")]
                public float radius = 6f;
            }
        }
    }
}
