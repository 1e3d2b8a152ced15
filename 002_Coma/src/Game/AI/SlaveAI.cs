/*
 * Makes a character follow its master and fight enemies near it, switching between three
 * coroutines through Do. Think waits while the owner is busy, starts Follow when the master is at
 * least followBeginDistance away, and otherwise starts Combat when FindEnemy returns someone.
 * Follow chases its target until closer than followEndDistance, and can break off into Combat when
 * close enough to look for enemies. Combat returns to Follow once the master is
 * followBeginDistanceInCombat away, and returns to Think when no enemy is left. OnActorHit runs
 * outside these loops and only swaps target to whoever hit the master.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Coma.Game.AI
{
    /// <summary>
    /// 주인 캐릭터를 추종하는 AI
    /// </summary>
    public class SlaveAI : CharacterAI
    {
        [Serializable]
        public class SlaveAttributes
        {
            /// <summary>
            /// Distance from the master at which Think starts following.
            /// </summary>
            public float followBeginDistance = 1.0f;

            /// <summary>
            /// Larger threshold used while fighting. With the defaults, a fighting slave leaves
            /// combat at 3.0 from its master, while an idle one starts following at 1.0.
            /// </summary>
            public float followBeginDistanceInCombat = 3.0f;

            /// <summary>
            /// Follow hands back to Think once the target is closer than this.
            /// </summary>
            public float followEndDistance = 0.2f;

            /// <summary>
            /// Follow looks for enemies only while within this distance of its target.
            /// </summary>
            public float detectAllowDistanceInFollow = 1.0f;

            /// <summary>
            /// When set, Play subscribes OnActorHit to ActorHit events.
            /// </summary>
            public bool retargetOnMasterHit = true;
        }

        public SlaveAttributes slaveAttributes;

        /// <summary>
        /// Taken from the owner's owner in Start. It is null when that owner is not a Character,
        /// and then Think and Combat skip every distance check against the master.
        /// </summary>
        private Character master;

        protected override void Start()
        {
            base.Start();

            master = owner.owner as Character;
        }

        public override Coroutine Play()
        {
            Coroutine result = base.Play();
            if (slaveAttributes.retargetOnMasterHit)
            {
                EventManager.Add<Event.ActorHit>(OnActorHit);
            }

            return result;
        }

        protected override IEnumerator Think()
        {
            while (owner.alive)
            {
                yield return new WaitForSeconds(thinkDelay);

                if (owner.busy)
                {
                    // wait
                }
                else
                {
                    if (master != null)
                    {
                        float distance = position.FlatDistance(master.position);
                        if (distance >= slaveAttributes.followBeginDistance)
                        {
                            target = master;

                            Do(Follow);
                            yield break;
                        }
                    }

                    Character enemy = FindEnemy();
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

        private IEnumerator Follow()
        {
            while (owner.alive)
            {
                if (owner.busy)
                {
                    // wait
                }
                else
                {
                    if (target != null)
                    {
                        float distance = position.FlatDistance(target.position);
                        // Enemy search happens only near the followed target, so a slave still
                        // catching up keeps moving instead of fighting.
                        if (distance <= slaveAttributes.detectAllowDistanceInFollow)
                        {
                            Character enemy = FindEnemy();
                            if (enemy != null)
                            {
                                target = enemy;

                                Do(Combat);
                                yield break;
                            }
                        }

                        // Example with defaults: at 0.5 away it keeps chasing, and at 0.1 it goes
                        // back to Think.
                        if (distance >= slaveAttributes.followEndDistance)
                        {
                            owner.DoChase();
                        }
                        else
                        {
                            Do(Think);
                            yield break;
                        }
                    }
                    else
                    {
                        Do(Think);
                        yield break;
                    }
                }

                yield return new WaitForSeconds(thinkAttributes.thinkCycle);
            }
        }

        private IEnumerator Combat()
        {
            while (owner.alive)
            {
                if (owner.busy)
                {
                    // wait
                }
                else
                {
                    if (master != null)
                    {
                        float distance = position.FlatDistance(master.position);
                        if (distance >= slaveAttributes.followBeginDistanceInCombat)
                        {
                            target = master;

                            Do(Follow);
                            yield break;
                        }
                    }

                    if (target != null)
                    {
                        // Distance to the enemy's edge. Once it reaches the owner's blind range
                        // the target is dropped, and the next cycle searches again.
                        float distance = position.FlatDistance(target.position) - target.radius;
                        if (distance >= owner.abilities.detect.blind)
                        {
                            target = null;
                        }
                        else
                        {
                            owner.SelectFirstAttack();
                            owner.DoAttack();
                        }
                    }
                    else
                    {
                        Character enemy = FindEnemy();
                        if (enemy != null)
                        {
                            target = enemy;
                        }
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

        private void OnActorHit(Event.ActorHit data)
        {
            // Damage-over-time ticks and reflected damage do not cause retargeting.
            if (data.power.flags.Has(Power.Flags.Tick) || data.power.flags.Has(Power.Flags.Reflect))
            {
                return;
            }

            // Only hits on this slave's master matter. The hitter becomes the target if it is a
            // living Character within the owner's visible range. Only target changes, so the
            // running coroutine acts on it on its next cycle.
            if ((Actor)data.target == master)
            {
                Character enemy = data.sender.instance as Character;
                if (enemy != null && enemy.alive)
                {
                    float distance = position.FlatDistance(enemy.position);
                    if (distance <= owner.abilities.detect.visible)
                    {
                        target = enemy;
                    }
                }
            }
        }
    }
}
