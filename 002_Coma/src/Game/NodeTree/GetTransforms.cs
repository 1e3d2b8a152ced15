/*
 * Converts the actor list wired to source into a list of transforms through ToValues<Transform>.
 * m_values is replaced by the returned list instead of being cleared and refilled.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Transform")]
    public class GetTransforms : Decorators<Transform>
    {
        [ValueInput(typeof(IValues<Actor>))]
        public NodeInput source;

        void Awake()
        {
            RegisterNodeInput(source);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var values = source.ToValues<Transform>();
            m_values = values;
            return true;
        }
    }
}
