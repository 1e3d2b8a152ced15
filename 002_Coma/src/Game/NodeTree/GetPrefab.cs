/*
 * Passes the GameObject set in source through as m_value; reading gameObject on a GameObject
 * yields the same object.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Prefab")]
    public class GetPrefab : Decorator<GameObject>
    {
        public GameObject source;

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = source != null ? source.gameObject : null;
            return true;
        }
    }
}
