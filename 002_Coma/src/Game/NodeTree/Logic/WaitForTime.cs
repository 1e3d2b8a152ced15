/*
 * Waits for the number of seconds in the time input, read once at start, using Unity's
 * WaitForSeconds, which follows scaled game time.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForTime : TimeAction
    {
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber time;

        private void Awake()
        {
            RegisterNodeInput(time);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            var time = this.time.value;
            yield return new UnityEngine.WaitForSeconds(time);
        }
    }
}
