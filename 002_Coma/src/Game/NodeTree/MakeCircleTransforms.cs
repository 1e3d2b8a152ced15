/*
 * Places count transforms evenly on a circle of the given radius in the XZ plane around the center
 * input, or around the origin when no center resolves. Every point sits at height zero with no
 * rotation and unit scale.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Transform")]
    public class MakeCircleTransforms : Decorators<Transform>
    {
        [ValueInput(typeof(IValue<Transform>))]
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput center;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber radius;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber count;

        void Awake()
        {
            RegisterNodeInput(center);
            RegisterNodeInput(radius);
            RegisterNodeInput(count);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_values.Clear();
            var center = this.center.ToValue<Transform>();
            float radius = this.radius.value;
            float count = this.count.value;
            // The loop bound truncates count while the angle step uses the unrounded value. For
            // example, count 4 and radius 2 give points at about (2,0), (0,2), (-2,0) and (0,-2)
            // relative to the center; count 2.5 gives two points 144 degrees apart.
            for (int i = 0; i < (int)count; ++i)
            {
                float rad = 360f / count * i * Mathf.Deg2Rad;
                float x = (center != null ? center.position.x : 0f) + Mathf.Cos(rad) * radius;
                float z = (center != null ? center.position.z : 0f) + Mathf.Sin(rad) * radius;
                // y is fixed at 0 regardless of the center's height.
                m_values.Add(new Transform(new Vector3(x, 0, z), Quaternion.Euler(0f, 0f, 0f), Vector3.one));
            }
            return true;
        }
    }
}
