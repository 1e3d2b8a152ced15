/*
 * Integer variable refreshed from the number input each time Update runs, through an explicit int
 * cast. It is exposed back as a Number through value, so it can feed number inputs.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System;

    [Serializable]
    public class IntVariable : Variable<Int32>, IValue, IValue<Number>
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
            base.m_value = (int)source.value;
        }
    }
}
