/*
 * Leap skill: picks a target if none is set, computes a landing point near it, plays the sequence,
 * then after beginDelay adds an ActorSlide that carries the actor from its position to that point
 * over jumpTime along jumpCurve. Afterwards the actor faces its target and waits endDelay. A
 * cancel stops a slide that has not yet reported completion.
 */
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class JumpSkill : ActorSkill
    {
        [System.Serializable]
        public class JumpAttributes
        {
            public enum Landing
            {
                Forward, Backward
            }

            public Landing landing = Landing.Forward;
            public AnimationCurve jumpCurve;
            public bool jumpCollision = false;
            public float beginDelay = 0.1f;
            public float jumpDistance = 4.0f;
            public float jumpDistanceMinimum = 1.0f;
            public float jumpTime = 0.5f;
            public float endDelay = 0.1f;
        }

        public JumpAttributes jumpAttributes = new JumpAttributes();

        private ActorSlide slide;

        protected JumpAttributes attributes
        {
            get
            {
                return jumpAttributes;
            }
        }

        protected override IEnumerator Execute()
        {
            //타겟 자동 선정.
            if (aht.target == null)
            {
                // Takes the first of the enemies Field finds within range.
                Character[] enemies = Field.instance.FindEnemies(aht, range);
                if (enemies != null && enemies.Length > 0)
                    aht.target = enemies[0];
            }

            //이동 목적지 계산.
            Vector3 destination = aht.position + aht.transform.forward * attributes.jumpDistance;
            // Without a target, the leap goes jumpDistance straight ahead.
            if (aht.target != null)
            {
                Vector3 direction = (aht.target.position - aht.position).normalized;
                float distance = (aht.target.position - aht.position).magnitude;
                float bound = aht.radius + aht.target.radius;

                //거리에 따른 로직.
                distance = Mathf.Clamp(distance, attributes.jumpDistanceMinimum, attributes.jumpDistance);
                // Forward lands short by the sum of the radii, and Backward lands past by 1.2
                // times it; a target 6 away with jumpDistance 4, minimum 1 and radii summing to 1
                // clamps to 4 and gives 3 or 5.2.
                distance += bound * ((attributes.landing == JumpAttributes.Landing.Forward) ? -1.0f : 1.2f);

                // The landing point is fixed here, before beginDelay, so later target movement is
                // ignored.
                destination = aht.position + direction * distance;
            }

            //재생!
            Animate(sequence);

            //시작 기다리기.
            WaitFor(attributes.beginDelay);
            while (Wait())
                yield return 0;

            slide = this.AddComponent<ActorSlide>();
            if (slide != null)
            {
                slide.curve = attributes.jumpCurve;
                // The slide follows both the direction and the length from the actor to destination.
                slide.direction = (destination - aht.position).normalized;
                slide.distance = (destination - aht.position).magnitude;
                slide.time = attributes.jumpTime;
                slide.onComplete = OnKnockbackComplete;
            }

            //천천히 점프.
            WaitFor(attributes.jumpTime);
            while (Wait())
                yield return 0;

            //바라보는 방향 타겟으로 고정.
            Character actor = aht as Character;
            // Facing is corrected after the slide, so a Backward landing ends turned toward the
            // target.
            if (actor != null)
                actor.Look(actor.target);

            //끝 기다리기.
            WaitFor(attributes.endDelay);
            while (Wait())
                yield return 0;

            //스킬 스텝 종료 시켜주기.
            EndSkill();
        }

        private void EndSkill()
        {
            //충돌 환원.
            CollisionRollback();
        }

        private void CollisionRollback()
        {
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            EndSkill();

            // slide is cleared by OnKnockbackComplete, so only a slide that is still moving is
            // stopped here.
            if (slide != null)
                slide.Stop();
        }

        protected void OnKnockbackComplete()
        {
            slide = null;
        }
    }
}
