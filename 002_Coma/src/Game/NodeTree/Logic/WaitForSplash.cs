/*
 * Polls each frame until CoreSplashFinished sets the complete flag. Because the flag is reset at
 * each run, only a splash that finishes after the node starts releases it.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForSplash : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<CoreSplashFinished>(this.OnCoreSplashFinished);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnCoreSplashFinished(CoreSplashFinished data)
        {
            this.complete = true;
        }
    }
}
