/*
 * Shot ammo whose explosion pulls nearby targets toward the hit character. It narrows the base
 * explosion targets, dropping push-resistant characters and grades switched off in targets, then
 * keeps only the stickyCount nearest. Each kept target, after the base explosion hit, gets an
 * ActorKnockback that drags it in over pullTime.
 */
using System;
using System.Collections.Generic;
using Coma.Utility;
using UnityEngine;

namespace Coma.Game
{
    public class MagnetShotAmmo : ShotAmmo
    {
        [Serializable]
        public class MagnetAttributes
        {
            public int stickyCount = 5;
            public float pullTime = 0.5f;

            [Tooltip("Boss, Master, Minion, Creep")]
            public bool[] targets = new bool[Coma.Utility.Enum.Count<Actor.Grade>()];
        }

        public MagnetShotAmmo.MagnetAttributes magnetAttributes = new MagnetAttributes();
        public MagnetAttributes attributes { get { return this.magnetAttributes; } }

        protected override Character[] FindExplosionTargets(Character center, ActorRange range)
        {
            List<Character> finds = new List<Character>();
            finds.AddRange(base.FindExplosionTargets(center, range));
            for (int ii = 0; ii < finds.Count;)
            {
                var target = finds[ii];
                if (target != null)
                {
                    if (target.conditions.regist.push)
                    {
                        finds.RemoveAt(ii);
                        continue;
                    }
                    int grade = target.grade.ToInt();
                    // Grades whose index falls outside the targets array are kept.
                    if (grade >= 0 && grade < this.attributes.targets.Length && this.attributes.targets[grade] == false)
                    {
                        finds.RemoveAt(ii);
                        continue;
                    }
                }
                ii++;
            }
            // With stickyCount 5 and eight targets left, they are sorted by edge-to-edge distance
            // from the center, nearest first, and the last three are removed.
            if (finds.Count > this.attributes.stickyCount)
            {
                Comparison<Character> indexComparison = delegate(Character e1, Character e2)
                {
                    float d1 = SBMath.Circle2CircleDistance(center.position, center.radius, e1.position, e1.radius);
                    float d2 = SBMath.Circle2CircleDistance(center.position, center.radius, e2.position, e2.radius);
                    // Returns 1 when e1 is farther, -1 when nearer and 0 on a tie, giving an
                    // ascending sort.
                    return d1 != d2 ? d1 > d2 ? 1 : -1 : 0;
                };
                finds.Sort(indexComparison);
                finds.RemoveRange(this.attributes.stickyCount, finds.Count - this.attributes.stickyCount);
            }
            return finds.ToArray();
        }

        protected override void OnTargetExplosion(Character center, Vector3 position, Character target, Power power)
        {
            base.OnTargetExplosion(center, position, target, power);
            if (center != null && target != null)
            {
                // Pull distance is the flat center gap minus both radii, so the target stops
                // touching the center: centers 5 apart with radii 0.5 and 1 give a 3.5 pull.
                Vector3 direction = (center.position - target.position).FlatNormal();
                float offset = center.radius + target.radius;
                float distance = Vector3Extensions.FlatDistance(center.position, target.position) - offset;
                ActorKnockback knockback = target.gameObject.AddComponent<ActorKnockback>();
                if (knockback != null)
                {
                    knockback.direction = direction;
                    knockback.distance = distance;
                    knockback.time = this.attributes.pullTime;
                }
            }
        }
    }

}
