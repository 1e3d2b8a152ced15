/*
 * Waits until a ServerResponsed event arrives and exposes its message as an output. The flag is
 * reset on each run, but message keeps the last response until a new one replaces it.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForServer : TimeAction
    {
        [ValueOutput(typeof(IValue<System.String>))]
        public string message;

        bool complete;

        private void Awake()
        {
            EventManager.Add<ServerResponsed>(this.OnServerResponsed);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnServerResponsed(ServerResponsed data)
        {
            this.complete = true;
            this.message = data.message;
        }
    }
}
