/*
 * Holds until a FocusButtonClicked event arrives, polling the complete flag once per frame.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.OutGame.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForFocusButtonClicked : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<FocusButtonClicked>(this.OnFocusButtonClicked);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            // The flag is reset at every start, so a click that came before the node ran is
            // ignored, and the node can wait again on later runs.
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnFocusButtonClicked(FocusButtonClicked data)
        {
            this.complete = true;
        }
    }
}
