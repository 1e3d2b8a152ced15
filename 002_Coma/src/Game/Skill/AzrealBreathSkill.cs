/*
 * Breath skill for a Demon owner. Execute turns the owner toward where its target stood when the
 * skill began, then plays the skill sequence and waits out that animation state's length. The
 * owner is cached from aht in Start, so target and IsLook need it to be a Demon.
 */
using Coma.Game.Event;
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class AzrealBreathSkill : ActorSkill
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
            // True when the absolute value SBMath.AngleFromLookAt returns for the owner's facing
            // and the direction to target is within fudgeFactor.
            return Mathf.Abs(Coma.Utility.SBMath.AngleFromLookAt(owner.position, target, owner.transform.forward, owner.transform.right)) <= fudgeFactor;
        }

        protected override IEnumerator Execute()
        {
            if (target != null)
            {
                destination = target.position;
                owner.BeginMove();
                // The aim point is fixed before turning, so a target that moves meanwhile is not
                // tracked; with no target the turn is skipped, but EndMove still runs.
                while (!IsLook(destination, 5.0f))
                {
                    owner.RotateTo(destination);
                    yield return 0;
                }
            }
            owner.EndMove();

            //재생!
            Animate(sequence);
            // One frame passes before reading the animator so that the state length read below
            // belongs to the newly started sequence.
            yield return 0;

            //종료 기다리기.
            if (animator != null)
            {
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);

            	WaitFor(state.length);
                while (Wait())
                    yield return 0;
            }

            ResetExecuteApplies();
        }

        protected void ResetExecuteApplies()
        {

        }
        
        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            ResetExecuteApplies();
        }
    }
}
