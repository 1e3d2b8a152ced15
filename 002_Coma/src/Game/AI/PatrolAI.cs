/*
 * Drives a character that walks between a list of actors in order, going back to the first after
 * the last. Think checks every think cycle until patrolling is on with a non-empty objective list,
 * then hands over to Patrol. Patrol turns patrolling off and returns control to Think when the
 * list becomes empty or a chosen objective is null.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game.AI
{
    /// <summary>
    /// 순찰하는 AI
    /// </summary>
    public class PatrolAI : CharacterAI
    {
        public bool patrol;
        public Actor[] patrolObjectives;

        /// <summary>
        /// Index of the current objective. -1 means none is chosen yet, so the next step lands on
        /// index 0.
        /// </summary>
        private int patrolID = -1;

        protected override IEnumerator Think()
        {
            while (owner.alive)
            {
                yield return new WaitForSeconds(thinkDelay);

                if (patrol && patrolObjectives != null && patrolObjectives.Length > 0)
                {
                    patrolID = -1;

                    Do(Patrol);
                    yield break;
                }

                yield return new WaitForSeconds(thinkAttributes.thinkCycle);
            }
        }

        private IEnumerator Patrol()
        {
            while (owner.alive)
            {
                if (!patrol || patrolObjectives == null || patrolObjectives.Length == 0)
                {
                    patrol = false;

                    Do(Think);
                    yield break;
                }

                // Wraps around: with three objectives the indices go 0, 1, 2, 0.
                patrolID = (patrolID + 1) % patrolObjectives.Length;
                target = patrolObjectives[patrolID];
                if (target == null)
                {
                    patrol = false;

                    Do(Think);
                    yield break;
                }

                while (patrol && target != null)
                {
                    // Distance is measured to the objective's edge. Within 0.5 the objective
                    // counts as reached, which clears target, ends the inner loop and lets the
                    // next cycle pick the following objective.
                    float distance = position.FlatDistance(target.position) - target.radius;
                    if (distance > 0.5f)
                    {
                        owner.DoChase();
                    }
                    else
                    {
                        target = null;
                    }

                    yield return new WaitForSeconds(thinkAttributes.thinkCycle);
                }

                yield return new WaitForSeconds(thinkAttributes.thinkCycle);
            }
        }
    }
}
