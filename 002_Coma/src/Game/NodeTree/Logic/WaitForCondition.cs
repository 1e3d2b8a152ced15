/*
 * Holds until the condition input reads true, calling Execute once per frame while it is false. A
 * condition that is already true at start ends the wait without yielding a frame.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForCondition : TimeAction
    {
        [ValueInput(typeof(IValue<System.Boolean>))]
        public NodeInputBool condition;

        private void Awake()
        {
            RegisterNodeInput(condition);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            while (condition.value != true)
            {
                Execute();

                yield return null;
            }
        }
    }
}
