/*
 * Outputs the ActorPrefab assigned in the source field as m_value, with no inputs to resolve; a
 * null source passes through as null.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Prefab")]
    public class GetActorPrefab : Decorator<ActorPrefab>
    {
        public ActorPrefab source;

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = source;
            return true;
        }
    }
}
