/*
 * Spinning skill that plays its sequence and, for the length of that animation state, lets a
 * player-controlled Master steer by calling MoveTo toward a point ahead in the controller's
 * direction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class HurricaneSkill : ActorSkill
    {
        [Serializable]
        public struct Hurricane
        {
            public float mass;
            public float moveSpeedRate;
        }

        public Hurricane hurricane;

        protected float beginTime;
        protected float activeTime;

        protected override IEnumerator Execute()
        {
            beginTime = 0.0f;
            activeTime = 0.0f;

            Master actor = aht as Master;

            Animate(sequence);
            yield return 0f;

            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            while (activeTime < state.length)
            {
                activeTime += Time.deltaTime;

                // Steering applies only when the owner is a Master that is not on autoPlay and
                // whose controller reports movement; the target point is moveSpeedRate units along
                // the direction from the current position and is set again each frame.
                if (actor != null && !actor.autoPlay && actor.controller.moving)
                    actor.MoveTo(actor.transform.position + actor.controller.direction * hurricane.moveSpeedRate, true);
                
                yield return 0;
            }

            EndSkill();
        }

        protected void EndSkill()
        {
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            EndSkill();
        }
    }
}
