/*
 * Produces a circular ActorRange whose radius comes from the radius input. The range object is
 * allocated once in Awake, and each Execute sets its type to Circle and updates the radius on that
 * same instance.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Range")]
    public class MakeCircleRange : Decorator<ActorRange>
    {
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber radius;

        void Awake()
        {
            m_value = new ActorRange();
            RegisterNodeInput(radius);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var radius = this.radius.value;

            m_value.type = ActorRange.Type.Circle;
            m_value.circle.radius = radius;
            return true;
        }
    }
}
