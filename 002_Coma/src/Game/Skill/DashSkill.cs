/*
 * Dash skill: plays its sequence, waits beginDelay, then adds an ActorSlide that moves the actor
 * dashDistance along its facing over dashTime following dashCurve, and waits dashTime plus
 * endDelay before finishing. The slide reference is cleared by the slide's completion callback, so
 * a cancel stops only a slide that is still running.
 */
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class DashSkill : ActorSkill
    {
        [System.Serializable]
        public class DashAttributes
        {
            public AnimationCurve dashCurve;
            public bool dashCollision = false;
            public float beginDelay = 0.1f;
            public float dashDistance = 4.0f;
            public float dashTime = 0.1f;
            public float endDelay = 0.1f;
        }

        public DashAttributes dashAttributes = new DashAttributes();

        protected DashAttributes attributes
        {
            get
            {
                return dashAttributes;
            }
        }

        private ActorSlide slide;

        protected override IEnumerator Execute()
        {
            //재생!
            Animate(sequence);

            //시작 기다리기.
            WaitFor(attributes.beginDelay);
            while (Wait())
                yield return 0;

            slide = this.AddComponent<ActorSlide>();
            if (slide != null)
            {
                slide.curve = attributes.dashCurve;
                // The facing is sampled once when the slide starts; turning during the dash does
                // not bend its path.
                slide.direction = aht.transform.forward;
                slide.distance = attributes.dashDistance;
                slide.time = attributes.dashTime;
                slide.onComplete = OnSlideComplete;
            }
            //재빠르게 회피!
            WaitFor(attributes.dashTime);
            // The skill waits the same dashTime the slide was given instead of waiting for its
            // callback.
            while (Wait())
                yield return 0;

            //충돌 환경 돌려놓기.
            CollisionRollback();

            //끝 기다리기.
            WaitFor(attributes.endDelay);
            while (Wait())
                yield return 0;

            //스킬 스텝 종료 시켜주기.
            EndSkill();
        }

        private void EndSkill()
        {
            //충돌 환경 돌려놓기.
            CollisionRollback();
        }

        private void CollisionRollback()
        {
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            EndSkill();

            // Stopping the slide on cancel keeps the actor from continuing the dash after the
            // skill ends.
            if (slide != null)
                slide.Stop();
        }

        protected void OnSlideComplete()
        {
            slide = null;
        }
    }
}
