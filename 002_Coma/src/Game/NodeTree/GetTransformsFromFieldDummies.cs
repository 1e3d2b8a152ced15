/*
 * Builds one transform per element of the FieldDummies set registered under the id input. Each
 * transform sits at the dummy's position, is turned about the vertical axis by the dummy's angle,
 * and has unit scale.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Transform")]
    public class GetTransformsFromFieldDummies : Decorators<Transform>
    {
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString id;

        void Awake()
        {
            RegisterNodeInput(id);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            // An id with no registered FieldDummies fails the node and leaves the list empty.
            m_values.Clear();
            var id = this.id.value;
            var dummies = FieldElements.Get<FieldDummies>(id);
            if (dummies == null) return false;
            for (int i = 0; i < dummies.elements.Length; ++i)
            {
                var dummy = dummies.elements[i];
                var transform = new Transform();
                transform.position = dummy.position;
                // For example, a dummy angle of 90 gives a rotation of 90 degrees around Y only.
                transform.rotation = Quaternion.Euler(0f, dummy.angle, 0f);
                transform.scale = Vector3.one;
                m_values.Add(transform);
            }
            return true;
        }
    }
}
