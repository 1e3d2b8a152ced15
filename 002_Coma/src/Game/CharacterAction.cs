/*
 * Adds the configuration and control handling of a character's attack or skill on top of the actor
 * action. Play locks movement and rotation as configured before starting, and completion or
 * cancellation releases them by reading the same controlAttributes. WaitFor and Wait give
 * subclasses a frame-based countdown. AttachMesh and DetachMesh show or hide the action's range
 * meshes.
 */
using UnityEngine;
using System;

namespace Coma.Game
{
    /// <summary>
    /// 캐릭터 객체의 행위
    /// </summary>
    public abstract class CharacterAction : ActorAction
    {
        [Serializable]
        public class ViewAttributes
        {
            [Serializable]
            public class Range
            {
                public ActorRange range;

                public Vector3 translate;
            }

            /// <summary>
            /// When this is empty, the single range field is used for the meshes instead.
            /// </summary>
            public Range[] ranges;
        }

        [Serializable]
        public class TargetAttributes
        {
            public bool require = true;

            public Actor.Targets types = Actor.Targets.Enemies;
        }

        [Serializable]
        public class ControlAttributes
        {
            [Serializable]
            public class Element
            {
                public bool enable;

                /// <summary>
                /// Applied to speed or angular speed only while the element is enabled and the
                /// function is valid.
                /// </summary>
                public AbilityFunction modifyFunction;
            }

            public Element move;

            public Element rotate;
        }

        public enum Type
        {
            Attack,
            Skill,
        }

        public string sequence;

        public ActorRange range;

        public ViewAttributes viewAttributes;

        public TargetAttributes targetAttributes;

        public ControlAttributes controlAttributes;

        /// <summary>
        /// Countdown state; begin makes the first Wait after WaitFor return true without counting
        /// any time.
        /// </summary>
        protected struct WaitData
        {
            public bool begin;

            public float time;
        }

        private WaitData wait;

        public abstract Type type
        {
            get;
        }

        public abstract bool reservable
        {
            get;
        }

        public abstract bool cancellable
        {
            get;
        }

        public virtual bool needTarget
        {
            get
            {
                // True when a target is required or the allowed types exclude Self. Only an
                // optional action that may target itself needs none.
                return targetAttributes.require || targetAttributes.types.HasNot(Actor.Targets.Self);
            }
        }

        public override Coroutine Play()
        {
            LockControl();

            return base.Play();
        }

        public virtual void DoCancel()
        {
        }

        public bool IsRangeInclusion(Actor target)
        {
            return range.Inclusion(aht, target);
        }

        public void WaitFor(float time)
        {
            wait.begin = true;
            wait.time = time;
        }

        /// <summary>
        /// Subtracts delta, or Time.deltaTime when delta is negative, and returns true while time
        /// remains. Example: after WaitFor(1.0), calls of Wait(0.4) return true (nothing
        /// subtracted), then true (0.6), then true (0.2), then false (-0.2).
        /// </summary>
        public bool Wait(float delta = -1.0f)
        {
            if (wait.begin)
            {
                wait.begin = false;

                return true;
            }
            else
            {
                wait.time -= delta >= 0.0f ? delta : Time.deltaTime;

                return wait.time > 0.0f;
            }
        }

        protected void LockControl()
        {
            Character character = aht as Character;
            if (character == null)
            {
                return;
            }

            // An enabled move element leaves movement free and may add a speed modifier keyed by
            // this action. A disabled one raises the move lock instead.
            if (controlAttributes.move.enable)
            {
                if (controlAttributes.move.modifyFunction.valid)
                {
                    character.abilities.body.speed.Add(this, controlAttributes.move.modifyFunction);
                }
            }
            else
            {
                character.conditions.locks.move.Up();
            }

            if (controlAttributes.rotate.enable)
            {
                if (controlAttributes.rotate.modifyFunction.valid)
                {
                    character.abilities.body.angular.Add(this, controlAttributes.rotate.modifyFunction);
                }
            }
            else
            {
                character.conditions.locks.rotate.Up();
            }
        }

        /// <summary>
        /// Mirrors LockControl branch by branch, removing the modifiers keyed by this action or
        /// lowering the locks. controlAttributes must stay unchanged between the two calls for each
        /// pair to match.
        /// </summary>
        private void UnlockControl()
        {
            Character character = aht as Character;
            if (character == null)
            {
                return;
            }

            if (controlAttributes.move.enable)
            {
                if (controlAttributes.move.modifyFunction.valid)
                {
                    character.abilities.body.speed.Remove(this);
                }
            }
            else
            {
                character.conditions.locks.move.Down();
            }

            if (controlAttributes.rotate.enable)
            {
                if (controlAttributes.rotate.modifyFunction.valid)
                {
                    character.abilities.body.angular.Remove(this);
                }
            }
            else
            {
                character.conditions.locks.rotate.Down();
            }
        }

        public void AttachMesh(Actor owner)
        {
            if (viewAttributes.ranges.Length > 0)
            {
                for (int i = 0; i < viewAttributes.ranges.Length; i++)
                {
                    ViewAttributes.Range element = viewAttributes.ranges[i];
                    element.range.AttachMesh(owner, element.translate);
                }
            }
            else
            {
                range.AttachMesh(owner, Vector3.zero);
            }
        }

        public void DetachMesh(Actor owner)
        {
            if (viewAttributes.ranges.Length > 0)
            {
                for (int i = 0; i < viewAttributes.ranges.Length; i++)
                {
                    viewAttributes.ranges[i].range.DetachMesh(owner);
                }
            }
            else
            {
                range.DetachMesh(owner);
            }
        }

        protected override void OnResume(Enumerator enumerator)
        {
            base.OnResume(enumerator);

            // Playback speed returns to normal whenever the action resumes.
            animator.speed = 1.0f;
        }

        protected override void OnCompletedEvent()
        {
            base.OnCompletedEvent();

            UnlockControl();
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            // Cancellation unlocks control exactly as completion does and also restores animator
            // speed.
            UnlockControl();
            animator.speed = 1.0f;
        }
    }
}
