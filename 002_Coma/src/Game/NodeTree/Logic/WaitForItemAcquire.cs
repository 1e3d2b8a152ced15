/*
 * Waits frame by frame until the next ModalPopUpClosed event. The flag is reset when the coroutine
 * starts, so a popup closed earlier does not count.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.OutGame.Event;
    using System.Collections;

    [System.Serializable]
    [NodeCategory("Hold")]
    public class WaitForItemAcquire : TimeAction
    {
        bool complete;

        private void Awake()
        {
            EventManager.Add<ModalPopUpClosed>(this.OnModalPopUpClosed);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            this.complete = false;

            while (this.complete == false)
                yield return null;
        }

        private void OnModalPopUpClosed(ModalPopUpClosed data)
        {
            this.complete = true;
        }
    }
}
