/*
 * Actor list variable that replaces its values with whatever the source input resolves to, each
 * time Update runs.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System;

    [Serializable]
    public class ActorVariable : Variables<Actor>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput source;

        private void Awake()
        {
            RegisterNodeInput(source);
        }

        public override void Update()
        {
            base.m_values = source.ToValues<Actor>();
        }
    }
}
