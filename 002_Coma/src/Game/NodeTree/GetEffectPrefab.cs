/*
 * Outputs the GameObject of the Effect component chosen in source, or null when the field is
 * empty; there are no inputs to resolve.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Prefab")]
    public class GetEffectPrefab : Decorator<GameObject>
    {
        public Effect source;

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = source != null ? source.gameObject : null;
            return true;
        }
    }
}
