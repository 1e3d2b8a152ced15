/*
 * Hits the order's range once. For each target, it picks a function: the boss one for Boss-grade
 * targets, the default one otherwise. If that function's condition holds on its reference actor,
 * the damage is recomputed by the function's basis, Force may be added, and the fatality effect
 * and sound play. The result then goes through the base OnTargetHitted as a normal hit.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
	public class FatalAmmo : Ammo
	{
		////////////////////////////////////////////////////////////////
		public FatalAmmo()
		{
		}

		////////////////////////////////////////////////////////////////
		[System.Serializable]
		public class FatalAttributes
		{
			[System.Serializable]
			public class Function
			{
				// 부가효과 적용하는 오브젝트
				public enum Reference
				{
					Owner,
					Target
				}
				// 조건 범주
				public enum Status
				{
					Always,
					LifeRatioUnder,
					LifeRatioOver
				}
				// 공격력 계산 방식
				public enum Basis
				{
					ValueDirect,					//value -> 공격력으로 그대로 사용(상수값)
					AmmoPowerRate,					//value -> Power.Value에 곱해진다.
					OwnerLifeRate,					//value -> 공격시전자 Hp에 곱해짐
					OwnerDamageRate,				//value -> 공격시전자 잃은 Hp에 곱해짐
					TargetLifeRate,					//value -> 공격대상 Hp에 곱해짐
					TargetDamageRate				//value -> 공격대상 잃은 Hp에 곱해짐
				}


				public Reference conditionReference = Reference.Owner;
				public Status conditionStatus = Status.Always;
				public float conditionValue = 1.0f;

				public Basis damageBasis = Basis.ValueDirect;
				public float damageValue = 1.0f;
				public bool damageForced = true;
			}

			[System.Serializable]
			public class Effects
			{
				public string fatality;
			}

			[System.Serializable]
			public class Sounds
			{
				public string fatality;
			}

			public Function defaultFunction;
			public Function bossFunction;

			public Effects effects;
			public Sounds sounds;
		}

		////////////////////////////////////////////////////////////////
		public FatalAttributes fatalAttributes;

		////////////////////////////////////////////////////////////////
		public FatalAttributes attributes										{ get { return this.fatalAttributes; } }

		////////////////////////////////////////////////////////////////
		protected override IEnumerator Execute()
		{
			this.Hit();
			yield return 0;
		}

		////////////////////////////////////////////////////////////////
		// 조건에 만족하는지 체크
		private bool CheckCondition(Character target, FatalAttributes.Function function)
		{
			// A missing reference actor fails every condition.
			if (target == null)
				return false;

			switch (function.conditionStatus)
			{
				case FatalAttributes.Function.Status.Always:
					return true;
				case FatalAttributes.Function.Status.LifeRatioUnder:
					// Compares the ratio from life.DivideBy(body health) with conditionValue; both
					// bounds are inclusive.
					return target.life.DivideBy(target.abilities.body.health) <= function.conditionValue;
				case FatalAttributes.Function.Status.LifeRatioOver:
					return target.life.DivideBy(target.abilities.body.health) >= function.conditionValue;
				default:
					return false;
			}
		}

		////////////////////////////////////////////////////////////////
		// 공격력 계산
		private Power EvaluateDamage(Power power, Character owner, Character target, FatalAttributes.Function function)
		{
			// Only AmmoPowerRate scales the incoming value; the others replace it.
			// TargetDamageRate 0.5 on a target at 40 of 100 health gives (100 - 40) × 0.5 = 30.
			// The owner bases need a non-null owner.
			switch (function.damageBasis)
			{
				case FatalAttributes.Function.Basis.ValueDirect:
					power.value = function.damageValue;
					break;
				case FatalAttributes.Function.Basis.AmmoPowerRate:
					power.value *= function.damageValue;
					break;
				case FatalAttributes.Function.Basis.OwnerLifeRate:
					power.value = owner.life * function.damageValue;
					break;
				case FatalAttributes.Function.Basis.OwnerDamageRate:
					power.value = (owner.abilities.body.health - owner.life) * function.damageValue;
					break;
				case FatalAttributes.Function.Basis.TargetLifeRate:
					power.value = target.life * function.damageValue;
					break;
				case FatalAttributes.Function.Basis.TargetDamageRate:
					power.value = (target.abilities.body.health - target.life) * function.damageValue;
					break;
			}
			// Force is added to the flags already copied from powerFlags.
			if (function.damageForced == true)
				power.flags |= Power.Flags.Force;
			return power;
		}

		////////////////////////////////////////////////////////////////
		protected override bool OnTargetHitted(Character target, Power power)
		{
			// bossFunction applies to Boss grade and defaultFunction to all others; the chosen one
			// must be set.
			FatalAttributes.Function function = target.grade != Character.Grade.Boss ? this.attributes.defaultFunction : this.attributes.bossFunction;
			// The reference decides whose life the condition reads; the damage basis still reads
			// the owner or target it names.
			Character refer = function.conditionReference == FatalAttributes.Function.Reference.Owner ? this.owner : target;
			if (refer != null && this.CheckCondition(refer, function) == true)
			{
				power = this.EvaluateDamage(power, this.owner, target, function);
				// 효과
				this.PlayEffect(this.attributes.effects.fatality);
				// 사운드
				this.PlaySfx(this.attributes.sounds.fatality);
			}
			// The base call sends the hit event with the power as it now stands. When the
			// condition fails, the ordinary ammo power is used.
			return base.OnTargetHitted(target, power);
		}
	}
}
