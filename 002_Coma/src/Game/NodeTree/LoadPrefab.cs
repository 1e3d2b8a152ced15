/*
 * Loads a prefab through ResourceManager.LoadPrefab using the uri input and outputs it as m_value.
 * Whatever the loader returns is passed through, and Execute returns true regardless.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Prefab")]
    public class LoadPrefab : Decorator<GameObject>
    {
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString uri;

        void Awake()
        {
            RegisterNodeInput(uri);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = ResourceManager.LoadPrefab(uri.value);
            return true;
        }
    }
}
