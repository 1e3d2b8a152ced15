/*
 * Keeps a character near owner.spawnPoint: it fights enemies it finds but walks home when it
 * drifts too far. Think, Return and Combat are coroutines that switch to each other through Do
 * followed by yield break, sharing target. Think starts Combat on a found enemy, or Return once
 * the character is returnBeginDistance from spawn. Return walks back with DoGo and hands back to
 * Think inside returnEndDistance, and Combat abandons the fight for Return past
 * returnBeginDistanceInCombat.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game.AI
{
	public class CreepAI : CharacterAI
	{
		// 복귀 속성.
		public CreepAttributes creepAttributes;
		[System.Serializable]
		public class CreepAttributes
		{
			/// <summary>
			/// With these defaults, an idle drift of 0.5 starts a return, the return stops within
			/// 0.1, enemies are engaged again only within 1 of spawn, and combat gives up at 8.
			/// </summary>
			public float returnBeginDistance = 0.5f;
			public float returnBeginDistanceInCombat = 8f;
			public float returnEndDistance = 0.1f;
			public float detectAllowDistanceInReturn = 1f;
		}
		
		//----------------------------------------------------------------------
		// 액션 루틴.
		// Action 을 인수로 두는 이유는 ai 에서 하나의 루틴만 사용한다.
		// 즉 다른 액션으로 전환되거나, 처음부터 다시 수행시킬수 있다.
		
		// 생각.
		protected override IEnumerator Think()
		{
			while (owner.alive)
			{
				yield return new WaitForSeconds(thinkDelay);

				if (!owner.busy)
				{
					var enemy = FindEnemy();
					if (enemy != null)
					{
						target = enemy;
						Do(Combat);
						yield break;
					}

					// 본진에서 너무 벗어났다 싶으면 복귀시킨다.
					var distance = position.FlatDistance(owner.spawnPoint);
					if (distance >= creepAttributes.returnBeginDistance)
					{
						target = objective;
						Do(Return);
						yield break;
					}
				}
				
				yield return new WaitForSeconds(thinkAttributes.thinkCycle);
			}
		}
		
		// 본진으로 복귀한다.
		private IEnumerator Return()
		{
			while (owner.alive)
			{
				if (!owner.busy)
				{
					// 복귀 도중에 가까이 있는 적이 일정 범위로 돌입하면 멈추고 싸우도록 한다.
					var distance = position.FlatDistance(owner.spawnPoint);
					// Far from spawn, enemies are ignored so the creep is not pulled away again;
					// at 3 units, for example, it keeps walking until it is within 1.
					if (distance <= creepAttributes.detectAllowDistanceInReturn)
					{
						var enemy = FindEnemy();
						if (enemy != null)
						{
							target = enemy;
							Do(Combat);
							yield break;
						}
					}

					if (distance >= creepAttributes.returnEndDistance) owner.DoGo(owner.spawnPoint);
					else
					{
						Do(Think);
						yield break;
					}
				}
				
				yield return new WaitForSeconds(thinkAttributes.thinkCycle);
			}
		}
		
		// 전투.
		private IEnumerator Combat()
		{
			while (owner.alive)
			{
				if (!owner.holding)
				{
					// 전투중 너무 벗어나면 포기하고 본진으로 복귀한다.
					var distance = position.FlatDistance(owner.spawnPoint);
					// This is checked before any target handling, so leaving the 8-unit leash ends
					// combat even while the target is still in range.
					if (distance >= creepAttributes.returnBeginDistanceInCombat)
					{
						target = objective;
						Do(Return);
						yield break;
					}

					if (target != null)
					{
						distance = position.FlatDistance(target.position) - target.radius;
						if (distance >= owner.abilities.detect.blind)
						{
							target = null;
						}
						else if (owner.acting || action != null && owner.chasing)
						{
							if (action.type == CharacterAction.Type.Attack && action.cancellable && nextAction == null)
								owner.SelectNextAttack();
						}
						else
						{
							var actor = target as Character;
							var skill = -1;
							if (actor != null && !actor.conditions.regist.skill)
								skill = owner.DecideSkill();

							if (skill >= 0)
							{
								owner.SelectSkill(skill);
								owner.DoSkill();
							}
							else
							{
								owner.SelectFirstAttack();
								owner.DoAttack();
							}
						}
					}
					else
					{
						var enemy = FindEnemy();
						if (enemy != null) { target = enemy; }
						else
						{
							Do(Think);
							yield break;
						}
					}
				}

				yield return new WaitForSeconds(thinkAttributes.thinkCycle);
			}
		}
	}
}
