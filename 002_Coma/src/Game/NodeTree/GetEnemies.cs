/*
 * Asks Field.instance.FindEnemies for the actors hostile to the detector within the given range
 * and outputs the non-null ones as a list. The list is cleared before the checks, so a missing
 * detector, range or field leaves it empty and fails the node.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class GetEnemies : Decorators<Actor>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput detector;
        [ValueInput(typeof(IValue<ActorRange>))]
        public NodeInput range;

        void Awake()
        {
            RegisterNodeInput(detector);
            RegisterNodeInput(range);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_values.Clear();

            var actor = detector.ToValue<Actor>();
            var range = this.range.ToValue<ActorRange>();
            if (actor == null || range == null || Field.instance == null) return false;

            var enemies = Field.instance.FindEnemies(actor, range);
            foreach (var actorPrefab in enemies)
            {
                if (actorPrefab != null)
                    m_values.Add(actorPrefab);
            }
            return true;
        }
    }
}
