/*
 * Runs a stationary attacker that picks enemies and fires at them on a fixed cycle. Think searches
 * every think cycle and starts Combat once FindEnemy returns someone. Combat creates ammo aimed at
 * the target every combatCycle seconds, drops the target once it reaches the blind range, and
 * returns to Think when no enemy is found. FindEnemy prefers minions in visible range before
 * falling back to the base search. OnMasterHit, subscribed per camp in Play, retargets onto an
 * enemy master that hit this tower's team master.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Coma.Game.AI
{
    /// <summary>
    /// 타워 AI
    /// </summary>
    public class TowerAI : CharacterAI
    {
        [Serializable]
        public class TowerAttributes
        {
            /// <summary>
            /// Seconds between shots, and also the pause after every Combat iteration.
            /// </summary>
            public float combatCycle = 2.0f;

            public bool retargetOnMasterHit = true;
        }

        public TowerAttributes towerAttributes;

        /// <summary>
        /// Guards the subscription so repeated Play calls add OnMasterHit only once.
        /// </summary>
        private bool masterHitListening;

        protected override void Start()
        {
            base.Start();
        }

        public override Coroutine Play()
        {
            Coroutine result = base.Play();
            if (towerAttributes.retargetOnMasterHit && !masterHitListening)
            {
                masterHitListening = true;
                // Allies listen to ATeamMasterHit and Enemies to BTeamMasterHit; any other camp
                // subscribes to neither.
                switch (owner.camp)
                {
                    case Actor.Camp.Allies: EventManager.Add<Event.ATeamMasterHit>(OnMasterHit); break;
                    case Actor.Camp.Enemies: EventManager.Add<Event.BTeamMasterHit>(OnMasterHit); break;
                }
            }

            return result;
        }

        protected override Character FindEnemy()
        {
            var enemies = owner.FindTargets(Actor.Targets.Enemies, owner.abilities.detect.visible);
            // The first minion in the returned order wins. Without one, the base class chooses.
            foreach (var enemy in enemies)
            {
                if (enemy != null && enemy.grade == Actor.Grade.Minion)
                {
                    return enemy;
                }
            }

            return base.FindEnemy();
        }

        protected override IEnumerator Think()
        {
            while (owner.alive)
            {
                yield return new WaitForSeconds(thinkDelay);

                Character enemy = FindEnemy();
                if (enemy != null)
                {
                    target = enemy;

                    Do(Combat);
                    yield break;
                }

                yield return new WaitForSeconds(thinkAttributes.thinkCycle);
            }
        }

        private IEnumerator Combat()
        {
            while (owner.alive)
            {
                if (target != null)
                {
                    float distance = position.FlatDistance(target.position) - target.radius;
                    if (distance >= owner.abilities.detect.blind)
                    {
                        target = null;
                    }
                    else
                    {
                        owner.CreateAmmo(target, "0", false);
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

                // Every iteration waits combatCycle, including one that only clears or reassigns
                // target, so a newly chosen target is fired on one cycle later.
                yield return new WaitForSeconds(towerAttributes.combatCycle);
            }
        }

        private void OnMasterHit(Event.MasterHit data)
        {
            if (data.power.flags.Has(Power.Flags.Tick) || data.power.flags.Has(Power.Flags.Reflect))
            {
                return;
            }

            Character enemy = data.sender.instance;
            // Only a living master-grade attacker within visible range is taken as the new target.
            if (enemy != null && enemy.grade == Actor.Grade.Master && enemy.alive)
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
