/*
 * Waits, checking once per frame, until a DialogFinished event sets the complete flag.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForDialogue : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<DialogFinished>(this.OnDialogFinished);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            // The flag is cleared on each run, so a DialogFinished received before this point does
            // not end the wait.
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnDialogFinished(DialogFinished data)
        {
            this.complete = true;
        }
    }
}
