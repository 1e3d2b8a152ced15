/*
 * Holds the node tree until a BossWarningFinished event arrives. The handler is subscribed in
 * Awake, but the flag is cleared when the coroutine starts, so an earlier event is forgotten.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForBossWarning : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<BossWarningFinished>(this.OnBossWarningFinished);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnBossWarningFinished(BossWarningFinished data)
        {
            this.complete = true;
        }
    }
}
