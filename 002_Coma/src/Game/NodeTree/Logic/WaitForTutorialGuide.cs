/*
 * Holds until a TutorialGuideFinished event arrives, checking the flag once per frame. The
 * subscription is made once in Awake, and the flag is cleared at each start.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.OutGame.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForTutorialGuide : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<TutorialGuideFinished>(this.OnTutorialGuideFinished);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnTutorialGuideFinished(TutorialGuideFinished data)
        {
            this.complete = true;
        }
    }
}
