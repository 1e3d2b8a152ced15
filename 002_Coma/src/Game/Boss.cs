/*
 * Reports a boss to the target health bar: Play sends its name, icon, life and a segment count of
 * its ActorPhaseNode children plus one, and each hit sends the life left after the base hit
 * handling.
 */
using UnityEngine;

namespace Coma.Game
{
    public class Boss : Demon
    {
        public string bossName;

        public override void Play()
        {
            base.Play();
            var phaseCount = this.GetComponentsInChildren<ActorPhaseNode>().Length;
            EventManager.Send(new Event.SetTargetHealthBar(this.bossName, this.iconName, this.life, phaseCount + 1), false);
        }
        public override void Hit(Character sender, Ammo ammo, ref Power power, ref AmmoOrder.Reaction reaction, ref StatusOrder[] statuses)
        {
            base.Hit(sender, ammo, ref power, ref reaction, ref statuses);
            EventManager.Send(new Event.UpdateTargetHealth(this.life), false);
        }
    }
}
