/*
 * Demon tail attack: the owner turns to face directly away from its target, then plays the skill
 * sequence and waits out the animation state's length.
 */
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class AzrealTailSkill : ActorSkill
    {
        protected Demon owner;
        protected Vector3 destination;

        public Actor target
        {
            get
            {
                return owner.target;
            }
        }

        protected override void Start()
        {
            base.Start();

            owner = aht as Demon;
        }

        //해당 방향을 바라보고 있는지?
        public bool IsLook(Vector3 target, float fudgeFactor)
        {
            return Mathf.Abs(Coma.Utility.SBMath.AngleFromLookAt(owner.position, target, owner.transform.forward, owner.transform.right)) <= fudgeFactor;
        }

        protected override IEnumerator Execute()
        {
            if (target != null)
            {
                // Mirrors the target through the owner: with the owner at the origin and the
                // target at (3,0,4), this gives (-3,0,-4), so the owner's back points at the
                // target.
                destination = owner.position + (owner.position - target.position);
                owner.BeginMove();
                while (!IsLook(destination, 5.0f))
                {
                    owner.RotateTo(destination);
                    yield return 0;
                }
            }
            owner.EndMove();

            //재생!
            Animate(sequence);
            // One frame lets the animator enter the new state before its length is read; without
            // an animator, the skill ends right after starting the animation.
            yield return 0;

            //종료 기다리기.
            if (animator != null)
            {
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                
                WaitFor(state.length);
                while (Wait())
                    yield return 0;
            }
        }
    }
}
