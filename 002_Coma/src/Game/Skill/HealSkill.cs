/*
 * Heal skill that, on a Character owner, sends one ActorHeal from the owner to itself for
 * abilities.body.health times value; for example, 200 and 0.25 heal 50.
 */
using Coma.Game.Event;
using System;
using System.Collections;
using UnityEngine;

namespace Coma.Game.Skill
{
    public class HealSkill : ActorSkill
    {
        [Serializable]
        public class HealAttributes
        {
            public float value = 1.0f;
        }

        public HealAttributes healAttributes;

        protected override IEnumerator Execute()
        {
            Character actor = aht as Character;
            if (actor != null)
                EventManager.Send(new ActorHeal(actor, actor, actor.abilities.body.health * healAttributes.value));

            yield return 0;
        }
    }
}
