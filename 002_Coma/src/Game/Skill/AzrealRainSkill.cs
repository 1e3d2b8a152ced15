/*
 * Demon rain attack. After a casting animation the owner rises straight up, spawns up to rainCount
 * ammo at randomly ordered field dummy points with a pause between shots, then returns to the
 * position recorded in Start and waits out the descent and landing timers. Like the fly skill, it
 * disables navigation and hit acceptance while airborne. ResetExecuteApplies restores them and
 * sends RemoveAmmo, on completion or on cancel.
 */
using Coma.Game.Event;
using Coma.Utility;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class AzrealRainSkill : ActorSkill
    {
        [System.Serializable]
        public struct Rain
        {
            public float upHeight;
            public float upTime;
            public string rainAmmo;
            public string rainDummies;
            public float rainDelay;
            public int rainCount;
            public float rainInterval;
            public float downDelay;
            public float downHeight;
            public float downTime;
            public float landDelay;
        }

        public Rain rain;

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

            // spawn is captured once in Start, so every cast lands back at that first position
            // rather than where the cast began.
            spawn = owner.position;
        }

        //해당 방향을 바라보고 있는지?
        public bool IsLook(Vector3 target, float fudgeFactor)
        {
            return Mathf.Abs(Coma.Utility.SBMath.AngleFromLookAt(owner.position, target, owner.transform.forward, owner.transform.right)) <= fudgeFactor;
        }

        protected override IEnumerator Execute()
        {
            //시전 동작 시작.
            Animate(sequence);
            yield return 0;

            // The casting animation gets one frame to start so that GetCurrentAnimationLength
            // measures it.
            WaitFor(GetCurrentAnimationLength());
            while (Wait())
                yield return 0;

            // The rise starts from the current position, which may differ from spawn.
            destination = owner.position;
            activeTime = 0.0f;
            unitTime = 0.0f;

            owner.nav.enabled = false;
            owner.hitAccept = false;

            //하늘로 날아오기.
            while (unitTime < 1.0f)
            {
                activeTime += Time.deltaTime;
                unitTime = Mathf.Min(activeTime / rain.upTime, 1.0f);

                // Linear rise: with upHeight 4 and upTime 2, the owner is 2 above the start after
                // one second.
                owner.transform.position = destination + new Vector3(0.0f, rain.upHeight * unitTime, 0.0f);
                yield return 0;
            }

            //비 오기 시작.
            WaitFor(rain.rainDelay);
            while (Wait())
                yield return 0;

            // The dummy set is looked up by the rainDummies name, and AmmoStock is fetched only to
            // require that component; without either, the rain phase is skipped while the timers
            // still run.
            FieldDummies dummies = FieldElements.Get<FieldDummies>(rain.rainDummies);
            AmmoStock ammos = GetComponent<AmmoStock>();
            if (dummies != null && ammos != null)
            {
                RandomEnumerator<FieldDummies.Element> re = new RandomEnumerator<FieldDummies.Element>(dummies.elements, owner.random);
                // Stops at rainCount or when the random enumerator runs out, so having fewer
                // dummies than rainCount means fewer shots.
                for (int i = 0 ; i < rain.rainCount && re.MoveNext() ; ++i)
                {
                    FieldDummies.Element dummy = re.Current;

                    // Each shot spawns at the dummy's position with a yaw of the dummy's angle.
                    Quaternion rotation = Quaternion.Euler(0.0f, dummy.angle, 0.0f);
                    owner.CreateAmmo(null, rain.rainAmmo, dummy.position, rotation, true);

                    WaitFor(rain.rainInterval);
                    while (Wait())
                        yield return 0;
                }
            }

            WaitFor(rain.downDelay);
            while (Wait())
                yield return 0;

            Animate(sequence + "_3");

            // The owner is placed back at spawn as the landing animation starts; the loop below
            // only spends downTime and does not move it.
            owner.transform.position = spawn;

            activeTime = 0.0f;
            unitTime = 0.0f;

            while (unitTime < 1.0f)
            {
                activeTime += Time.deltaTime;
                unitTime = Mathf.Min(activeTime / rain.downTime, 1.0f);

                yield return 0;
            }

            ResetExecuteApplies();

            WaitFor(rain.landDelay);
            while (Wait())
                yield return 0;
        }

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
