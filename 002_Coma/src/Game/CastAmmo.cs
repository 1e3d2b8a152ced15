/*
 * Sends a heal event with the combined status orders to the current target. When the order's range
 * type is not None, it also sends one to each other self or friend actor in that range. Every
 * event uses power times scale; with no Character target nothing is sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game
{
	public class CastAmmo : Ammo
	{
		////////////////////////////////////////////////////////////////
		public CastAmmo()
		{
		}

		////////////////////////////////////////////////////////////////
		protected override IEnumerator Execute()
		{
			Character target = this.target as Character;
			if (target != null)
			{
				// Resolved orders come first, then statuses1 as given. The same list goes to every
				// recipient.
				List<StatusOrder> buffer = new List<StatusOrder>();
				for (int i = 0; i < this.order.statuses.Length; i++)
				{
					AmmoOrder.Status ts = this.order.statuses[i];
					// Here the owner must be non-null, since it is used without a check.
					StatusOrder order = this.owner.GetStatusOrder(ts.name);
					if (order != null)
						buffer.Add(order);
				}
				buffer.AddRange(this.order.statuses1);
				EventManager.Send(new Event.ActorHeal(this.owner, target, this.power * this.order.power.scale, Power.Flags.None, this.order.reaction, buffer.ToArray()), false);
				if (this.order.range.type != ActorRange.Type.None)
				{
					Actor.Targets targets = Actor.Targets.Self | Actor.Targets.Friends;
					foreach (Character actor in Field.instance.FindActors(this.owner, targets, this.order.range))
					{
						// Skips the main target so it doesn't get a second heal event.
						if (actor != target)
						{
							EventManager.Send(new Event.ActorHeal(this.owner, actor, this.power * this.order.power.scale, Power.Flags.None, this.order.reaction, buffer.ToArray()), false);
						}
					}
				}
			}
			yield return 0;
		}
	}
}
