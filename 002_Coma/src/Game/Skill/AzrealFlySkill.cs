/*
 * Demon flying attack in three timed arcs: after facing its target, the owner rises from spawn,
 * glides along the target direction, then descends back to spawn, playing sequence, sequence_2 and
 * sequence_3 at the phase changes. Navigation and hit acceptance are off from the start of the
 * rise until ResetExecuteApplies restores both and sends RemoveAmmo for the owner, either after
 * landing or on cancel. Each phase maps elapsed time to a 0 to 1 unitTime over its duration field
 * and sets the position directly from spawn.
 */
using Coma.Game.Event;
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class AzrealFlySkill : ActorSkill
    {
        [System.Serializable]
        public struct Fly
        {
            public float upDelay;
            public float upMinHeight;
            public float upMaxHeight;
            public float upTime;
            public float flyDelay;
            public float flyDistance;
            public float flyTime;
            public float downHeight;
            public float downDistance;
            public float downTime;
            public float downDelay;
        }

        public Fly fly;

        protected Demon owner;

        protected Vector3 spawn;
        protected Vector3 destination;
        protected float activeTime;
        protected float unitTime;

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
            //타겟 바라보기.
            spawn = owner.position;
            // The default aim is one unit ahead, so without a target the flight direction is the
            // owner's forward.
            destination = spawn + owner.transform.forward;
            if (target != null)
            {
                destination = target.position;
                owner.BeginMove();
                while (!IsLook(destination, 5.0f))
                {
                    owner.RotateTo(destination);
                    yield return 0;
                }
                owner.EndMove();
            }

            Animate(sequence);

            //하늘로 날아오르는 방향키 동작.
            WaitFor(fly.upDelay);
            while (Wait())
                yield return 0;

            activeTime = 0.0f;
            unitTime = 0.0f;

            owner.nav.enabled = false;
            owner.hitAccept = false;

            //하늘로 날아오기.
            while (unitTime < 1.0f)
            {
                activeTime += Time.deltaTime;
                unitTime = Mathf.Min(activeTime / fly.upTime, 1.0f);

                // Height is upMinHeight*u plus (upMaxHeight-upMinHeight)*sin(3.14u); with min 2
                // and max 6, u 0.5 gives 5 and u 1 gives about 2, so the arc peaks mid-rise and
                // ends at upMinHeight, the height the glide starts from.
                owner.transform.position = spawn + new Vector3(0.0f, fly.upMinHeight * unitTime + (fly.upMaxHeight - fly.upMinHeight) * Mathf.Sin(3.14f * unitTime), 0.0f);
                yield return 0;
            }

            //날아가는 동작 시작.
            WaitFor(fly.flyDelay);
            while (Wait())
                yield return 0;

            Animate(sequence + "_2");

            // From here on, destination holds the unit direction from spawn to the aim point,
            // including any height difference.
            destination = (destination - spawn).normalized;

            activeTime = 0.0f;
            unitTime = 0.0f;

            //타겟 방향으로 날아가기.
            while (unitTime < 1.0f)
            {
                activeTime += Time.deltaTime;
                unitTime = Mathf.Min(activeTime / fly.flyTime, 1.0f);

                // The glide holds upMinHeight above spawn and moves flyDistance along that
                // direction over flyTime.
                owner.transform.position = spawn + new Vector3(0.0f, fly.upMinHeight, 0.0f) + destination * fly.flyDistance * unitTime;
                yield return 0;
            }

            Animate(sequence + "_3");

            activeTime = 0.0f;
            unitTime = 0.0f;

            var downDistance = destination * fly.downDistance;
            //서서히 낙하하기.
            while (unitTime < 1.0f)
            {
                activeTime += Time.deltaTime;
                unitTime = Mathf.Min(activeTime / fly.downTime, 1.0f);

                // The descent runs from downHeight above spawn and downDistance back along the
                // flight direction to exactly spawn at u 1; with downHeight 3 and downDistance 2,
                // it starts 3 up and 2 behind spawn.
                owner.transform.position = spawn + new Vector3(0.0f, fly.downHeight * (1.0f - unitTime), 0.0f) - downDistance * (1.0f - unitTime);
                yield return 0;
            }

            // Navigation and hits are restored before the landing delay, so the owner can be hit
            // during downDelay.
            ResetExecuteApplies();

            WaitFor(fly.downDelay);
            while (Wait())
                yield return 0;
        }

        /// <summary>
        /// Undoes the flight setup; it also runs on cancel so that an interrupted flight does not
        /// leave navigation off.
        /// </summary>
        protected void ResetExecuteApplies()
        {
            owner.nav.enabled = true;
            owner.hitAccept = true;

            EventManager.Send(new RemoveAmmo(owner));
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            ResetExecuteApplies();
        }
    }
}
