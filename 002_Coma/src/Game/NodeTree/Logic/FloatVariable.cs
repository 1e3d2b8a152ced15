/*
 * Float variable refreshed from the number input each time Update runs. It is also exposed as a
 * Number through the value property, so it can feed number inputs of other nodes.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System;

    [Serializable]
    public class FloatVariable : Variable<Single>, IValue, IValue<Number>
    {
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber source;

        public Number value
        {
            get
            {
                return (Number)m_value;
            }
        }

        private void Awake()
        {
            RegisterNodeInput(source);
        }

        public override void Update()
        {
            base.m_value = source.value;
        }
    }
}
