/*
 * Exposes the GameObject of the Ammo component assigned in source as m_value, or null when nothing
 * is assigned.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Prefab")]
    public class GetAmmoPrefab : Decorator<GameObject>
    {
        public Ammo source;

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = source != null ? source.gameObject : null;
            return true;
        }
    }
}
