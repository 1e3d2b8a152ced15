/*
 * Outputs true when the target input resolves to no actor and false otherwise; the check itself
 * never fails the node.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class IsNullActor : Decorator<bool>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput target;

        void Awake()
        {
            RegisterNodeInput(target);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var target = this.target.ToValue<Actor>();
            m_value = target == null;
            return true;
        }
    }
}
