/*
 * Polls each frame until a TutorialTitleFinished event sets the flag. A title finishing before the
 * coroutine starts is ignored, because the flag is cleared first.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.OutGame.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForTutorialTitle : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<TutorialTitleFinished>(this.OnTutorialTitleFinished);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnTutorialTitleFinished(TutorialTitleFinished data)
        {
            this.complete = true;
        }
    }
}
