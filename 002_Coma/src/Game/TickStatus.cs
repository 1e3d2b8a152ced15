/*
 * Base for statuses that repeat an effect at a fixed interval while active. OnBegin schedules
 * OnTick with InvokeRepeating and OnEnd cancels it. Evaluate turns the order's TickPower into a
 * number each time, IsHigherThan compares those numbers, and IsFamiliar matches only statuses of
 * the same tick type. DamageStatus sends a hit per tick, ShockStatus also shocks the target,
 * BloodSuckStatus also sends a heal from target to owner, and HealStatus sends only a heal.
 */
using System;
using UnityEngine;

using Coma.Utility;

namespace Coma.Game
{
	[Serializable]
	public abstract class TickStatus : ActorStatus
	{
		#region TYPES

		public enum Type
		{
			Damage,
			Shock,
			BloodSuck,
			Heal,
		}

		#endregion
	
		#region PROPERTIES

		/// <summary>
		/// Null when the base order is not a TickStatusOrder.
		/// </summary>
		public TickStatusOrder	order
		{
			get { return base.order as TickStatusOrder; }
		}
		
		#endregion
	
		#region FUNCTIONS

		/// <summary>
		/// Besides the base check, both tick types must match, so a Damage tick and a Heal tick are
		/// never treated as the same status.
		/// </summary>
		public override bool IsFamiliar(StatusOrder order)
		{
			if (!base.IsFamiliar(order))
				return false;
			
			TickStatusOrder tick = order as TickStatusOrder;
			if (tick == null || this.order.tick.type != tick.tick.type)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// A non-tick order always loses; otherwise this status wins only with a strictly larger
		/// value, so 10 against 10 returns false.
		/// </summary>
		public override bool IsHigherThan(StatusOrder order)
		{
			TickStatusOrder o = order as TickStatusOrder;
			if (o == null)
				return true;

			if (Evaluate(this.order) <= Evaluate(o))
				return false;

			return true;
		}
		
		/// <summary>
		/// ValueDirect keeps the raw value, None gives 0, and BasisRate multiplies by the owner's
		/// power in the given attribute: 0.2 with a power of 50 gives 10. A missing owner or
		/// attribute gives 0.
		/// </summary>
		private float Evaluate(TickStatusOrder order)
		{
			if (order == null)
				return 0;

			float value = order.tick.power.value;
			switch (order.tick.power.apply)
			{
				case AbilityValueApply.None :
					value = 0f;
					break;
				case AbilityValueApply.ValueDirect :
					break;
				case AbilityValueApply.BasisRate :
				{
					Character chara = owner;
					if (chara == null)
					{
						value = 0f;
						break;
					}
					Ability p = chara.abilities.power.Attribute(order.tick.power.attribute);
					if (p == null)
					{
						value = 0f;
						break;
					}
					value = value * (float)p;
					break;
				}
			}
			return value;
		}
		
		protected float GetTickValue()
		{
			return Evaluate(order);
		}

		protected override void OnBegin()
		{
			base.OnBegin();
		
			TickStatusOrder o = order;
			if (o != null)
			{
				// First tick comes one interval after begin, not immediately; an interval of 0 or
				// less means no ticks at all.
				if (o.tick.interval > 0f)
					InvokeRepeating("OnTick", o.tick.interval, o.tick.interval);
			}
		}

		protected override void OnEnd()
		{
			base.OnEnd();

			// Cancels every pending invoke on this component, which stops the OnTick repetition.
			CancelInvoke();
		}

		protected abstract void OnTick();

		#endregion
	}

	#region SUB-CLASS (damage, shock, bloodSuck, heal)
	
	[Serializable]
	public class DamageStatus : TickStatus
	{
		protected override void OnTick()
		{
			if (owner != null && target != null && target.alive)
			{
				TickStatusOrder order = this.order;
				if (order != null)
				{
					// The value is recomputed each tick, so a BasisRate tick follows the owner's
					// current power.
					Power power = new Power();
					power.type = Power.Type.Damage;
					power.attribute = order.tick.power.attribute;
					power.flags |= Power.Flags.Tick;
					power.value = GetTickValue();
					EventManager.Send(new Event.ActorHit(owner, null, target, power, order.tick.reaction));
				}
			}
		}
	}
	
	[Serializable]
	public class ShockStatus : DamageStatus
	{
		protected override void OnTick()
		{
			// The shock needs only a target, without the alive check used for the damage.
			base.OnTick();

			if (target != null)
				target.Shock(true);
		}
	}
	
	[Serializable]
	public class BloodSuckStatus : DamageStatus
	{
		protected override void OnTick()
		{
			// Sends the tick value as a heal with target first and owner second, the reverse order
			// of HealStatus.
			base.OnTick();
			
			if (owner != null && target != null && target.alive)
			{
				TickStatusOrder order = this.order;
				if (order != null)
					EventManager.Send(new Event.ActorHeal(target, owner, GetTickValue(), Power.Flags.None, order.tick.reaction));
			}
		}
	}
	
	[Serializable]
	public class HealStatus : TickStatus
	{
		protected override void OnTick()
		{
			if (owner != null && target != null && target.alive)
			{
				TickStatusOrder order = this.order;
				if (order != null)
					EventManager.Send(new Event.ActorHeal(owner, target, GetTickValue(), Power.Flags.None, order.tick.reaction));
			}
		}
	}
	
	#endregion
}
