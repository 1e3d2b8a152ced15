/*
 * Counter stance: Execute hooks the owner's hit handler, plays the guard sequence and holds for
 * waitTime. A hit in that window unhooks the handler, faces the attacker, starts the counterAttack
 * animation through Counter and cuts the hit's power. EndSkill unhooks the handler and sends
 * RemoveEffect; it runs at the end of the wait, at the start of a counter and on cancel.
 */
using Coma.Game.Event;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class CounterSkill : ActorSkill
    {
        [System.Serializable]
        public class CounterAttributes
        {
            public string counterAttack;
            public float waitTime = 1.5f;
            public float damageReduce = 0.8f;
        }

        public CounterAttributes counterAttributes = new CounterAttributes();

        public CounterAttributes attributes
        {
            get
            {
                return counterAttributes;
            }
        }

        protected override IEnumerator Execute()
        {
            Character actor = aht as Character;
            if (actor != null)
                actor.hitHandler += OnOwnerHitted;
            
            aht.PlayAnimation(sequence, true);

            WaitFor(attributes.waitTime);
            while (Wait())
                yield return 0;

            EndSkill();
        }

        protected IEnumerator Counter()
        {
            EndSkill();

            Animate(attributes.counterAttack, false);
            yield return 0f;

            // Counter finishes once the owner's animator reports completion.
            yield return Hold(new HoldUntilAnimatorComplete(aht));
        }

        protected void EndSkill()
        {
            Character actor = aht as Character;
            if (actor != null)
                actor.hitHandler -= OnOwnerHitted;

            EventManager.Send(new RemoveEffect(aht));
        }

        public bool OnOwnerHitted(Character sender, ref Power power, ref AmmoOrder.Reaction reaction)
        {
            Character actor = aht as Character;
            if (actor != null)
            {
                //Hit 핸들러부터 삭제.
                actor.hitHandler -= OnOwnerHitted;

                if (sender != null)
                    actor.Look(sender);
            }

            //카운터 동작.
            Do(Counter);

            // damageReduce is the fraction removed: 0.8 on a power of 100 leaves 20, and negative
            // values are clamped to 0, so no reduction happens.
            power.value -= power.value * Mathf.Max(attributes.damageReduce, 0);

            return true;
        }

        protected override void OnCancelledEvent()
        {
            base.OnCancelledEvent();

            EndSkill();
        }
    }
}
