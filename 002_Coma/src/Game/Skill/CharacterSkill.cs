/*
 * Base for skills owned by a Character: Awake caches aht as owner, and target is the owner's
 * target cast to Character, or null when it is another kind of actor.
 */
using UnityEngine;

namespace Coma.Game.Skill
{
    public abstract class CharacterSkill : ActorSkill
    {
        protected Character owner;

        protected Character target
        {
            get { return owner.target as Character; }
        }

        protected override void Awake()
        {
            base.Awake();

            owner = aht as Character;
        }
    }
}
