/*
 * Turns a hit by this object's ammo into an ActorHeal event. Awake subscribes to ActorHit only for
 * the OnAmmoHit trigger. Each event is filtered to the ammo on this GameObject. The amount is then
 * taken directly or scaled by a chosen property, and the event carries the hit target, the ammo's
 * owner and that amount. OnDestroy removes the event registrations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		public class AmmoBloodSucker : AmmoParts
		{
			public enum Trigger
			{
				OnAmmoHit,
			}

			public enum Property
			{
				None,
				
				AmmoPower,

				OwnerLife,
				OwnerHealth,

				TargetLife,
				TargetHealth,
			}

			[Serializable]
			public class SuckAttributes
			{
				public	Trigger				trigger;
				public	Property			property;
				public	AbilityValueApply	apply;
				public	float				value;
			}

			public	SuckAttributes	suckAttributes;


			protected override void Awake()
			{
				base.Awake();

				if(suckAttributes.trigger == Trigger.OnAmmoHit)
				{
					EventManager.Add<Event.ActorHit>(OnActorHitEvent);
				}
			}

			// 기준 프로퍼티 값 획득.
			float GetPropertyValue(Property property, Character target)
			{
				// Missing ammo, owner or target, and the None property, all give 0.
				switch(property)
				{
				case Property.AmmoPower:	return (ammo != null ? ammo.power : 0.0f);
				
				case Property.OwnerLife:	return (owner != null ? owner.life : 0.0f);
				case Property.OwnerHealth:	return (owner != null ? (float)owner.abilities.body.health : 0.0f);
				
				// This uses the target passed in as a parameter.
				case Property.TargetLife:	return (target != null ? target.life : 0.0f);
				case Property.TargetHealth:	return (target != null ? (float)target.abilities.body.health : 0.0f);
				}
				return 0.0f;
			}
			
			void OnActorHitEvent(Event.ActorHit data)
			{
				// ammo is fetched again here because every ActorHit in the game reaches this
				// handler; only hits by the Ammo on this GameObject get past the next check.
				ammo = GetComponent<Ammo>();
				if (ammo == null || (Ammo)data.ammo != ammo)
					return;

				// owner is taken from the ammo at each hit, so the field reflects the current
				// shooter; a missing or dead owner sends nothing.
				owner = (ammo != null ? ammo.owner : null) as Character;
				if (owner == null || owner.alive == false)
					return;

				// 흡혈력이 절대값 또는 비율에 따라 결정됩니다.
				float value = suckAttributes.value;
				switch(suckAttributes.apply)
				{
				// None still sends the event, with an amount of zero.
				case AbilityValueApply.None:
					value = 0.0f;
					break;
				case AbilityValueApply.ValueDirect:
					break;
				// Example: value 0.1 with TargetHealth and a target health of 500 gives 50; a
				// target that is not a Character makes the property 0, so the amount is 0.
				case AbilityValueApply.BasisRate:
					value *= GetPropertyValue(suckAttributes.property, data.target.instance as Character);
					break;
				}

				// 액터 힐!
				EventManager.Send(new Event.ActorHeal(data.target, owner, value));
			}
		
			void OnDestroy()
			{
				EventManager.Remove(this);
			}
		}
	}
}
