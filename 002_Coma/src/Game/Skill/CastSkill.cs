/*
 * Character skill that plays its sequence, fires castAmmo from the owner after beginDelay, then
 * waits for the rest of the animation.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class CastSkill : CharacterSkill
    {
        [System.Serializable]
        public struct CastAttributes
        {
            public float beginDelay;
            public string castAmmo;
        }

        public CastAttributes castAttributes;

        public CastAttributes attributes
        {
            get
            {
                return castAttributes;
            }
        }

        protected override IEnumerator Execute()
        {
            //재생!
            Animate(sequence);

            //시작 기다리기.
            WaitFor(attributes.beginDelay);
            while (Wait())
                yield return 0;
            
            // owner comes from CharacterSkill, so this skill needs a Character owner.
            owner.CreateAmmo(owner, attributes.castAmmo, true);

            if (sequence != null && sequence.Length > 0)
            {
                //끝나는 시점 기다리기.
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                // The state is read after beginDelay has elapsed, so only the remainder is waited;
                // a length of 1.2 and beginDelay 0.4 leave 0.8, and an empty sequence skips the
                // wait.
                WaitFor(state.length - attributes.beginDelay);
                while (Wait())
                    yield return 0;
            }

            EndSkill();
            yield return 0;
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
