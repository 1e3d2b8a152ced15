/*
 * Gives a character a stay-and-fight behaviour with no movement goal of its own. Think waits a
 * random delay, and when the owner is not busy and FindEnemy returns someone, it sets target and
 * switches to Combat through Do. Combat runs the same combat loop as the chaser and creep but with
 * no leash, and falls back to Think only when no enemy can be found.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game.AI
{
	public class DemonAI : CharacterAI
	{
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
					if (target != null)
					{
						var distance = position.FlatDistance(target.position) - target.radius;
						if (distance >= owner.abilities.detect.blind)
						{
							target = null;
						}
						else if (owner.acting || action != null && owner.chasing)
						{
							// Mid-action, only a cancellable attack with no reserved next action
							// gets a follow-up queued by SelectNextAttack.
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
