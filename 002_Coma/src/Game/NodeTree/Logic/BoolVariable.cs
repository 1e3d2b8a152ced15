/*
 * Boolean variable whose value is overwritten from the source input each time Update runs, so it
 * mirrors the input rather than keeping its own state.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System;

    [Serializable]
    public class BoolVariable : Variable<Boolean>
    {
        [ValueInput(typeof(IValue<Boolean>))]
        public NodeInputBool source;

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
