/*
 * Drives a character that marches on the enemy Master and fights anything it meets. Think, Forward
 * and Combat are coroutines that hand control to each other through Do and then end with yield
 * break, sharing the target property as their only state. Think picks Combat when FindEnemy finds
 * someone, otherwise Forward toward the objective; Forward and Combat return to Think when their
 * goal is reached or gone. Each loop stops once owner.alive is false.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game.AI
{
	public class ChaserAI : CharacterAI
	{
		protected override Actor FindObjective()
		{
			// No distance limit applies; the first Master-grade enemy in FindTargets order wins,
			// and null comes back when there is none.
			foreach (Character obj in owner.FindTargets(Actor.Targets.Enemies, float.MaxValue))
		        if (obj != null && obj.grade == Actor.Grade.Master)
		            return obj;
		    return null;
		}

		public ChaserAttributes chaserAttributes;
        [System.Serializable]
        public class ChaserAttributes
        {
            public float forwardEndDistance = 4f;
        }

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

					var objective = FindObjective();
					if (objective != null)
					{
						target = objective;
						Do(Forward);
						yield break;
					}
				}

				yield return new WaitForSeconds(thinkAttributes.thinkCycle);
			}
		}

		// 목표지점 전진.
		private IEnumerator Forward()
		{
			while (owner.alive)
			{
				if (!owner.busy)
				{
					var enemy = FindEnemy();
					if (enemy != null)
					{
						target = enemy;
						Do(Combat);
						yield break;
					}

					// The gap is measured edge to edge: a target of radius 0.5 at 4.6 gives 4.1 >
					// 4 and keeps chasing, while at 4.4 it gives 3.9 and ends Forward.
					if (target != null && position.FlatDistance(target.position) - target.radius > chaserAttributes.forwardEndDistance)
						owner.DoChase();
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
					if (target != null)
					{
						var distance = position.FlatDistance(target.position) - target.radius;
						// Out of blind range the target is dropped, so the next cycle takes the
						// else branch and searches again.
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
