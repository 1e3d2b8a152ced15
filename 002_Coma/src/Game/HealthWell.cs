/*
 * Heals nearby friends on a fixed timer from Start onward. Every tick seconds, after an initial
 * wait of one tick, each living friend within the radius whose life is below its body health
 * receives a flat ActorHeal.
 */
namespace Coma.Game
{
    using System;
    using UnityEngine;

    public class HealthWell : Coma.Game.Item
    {
        public WellAttributes wellAttributes;
        private Coma.Game.ActorRange range;

        private void Heal()
        {
            foreach (Coma.Game.Character actor in Coma.Game.Field.instance.FindFriends(this, this.range, false))
            {
                // Friends already at full body health are skipped, so no event is sent for them.
                if (((actor != null) && actor.alive) && (actor.life < actor.abilities.body.health))
                {
                    EventManager.Send<Coma.Game.Event.ActorHeal>(new Coma.Game.Event.ActorHeal(this, actor, this.wellAttributes.heal), false);
                }
            }
        }

        protected override void OnTaken(Coma.Game.Master master)
        {
        }

        protected override void Start()
        {
            base.Start();
            this.range = new Coma.Game.ActorRange();
            this.range.type = Coma.Game.ActorRange.Type.Circle;
            this.range.circle.radius = this.wellAttributes.radius;
            // With the defaults, 150 is sent to each injured friend every second, the first time
            // after one second.
            base.InvokeRepeating("Heal", this.wellAttributes.tick, this.wellAttributes.tick);
        }

        public override bool takable
        {
            get
            {
                return true;
            }
        }

        [Serializable]
        public class WellAttributes
        {
            public float radius = 4f;
            public float heal = 150f;
            public float tick = 1f;
        }
    }
}
