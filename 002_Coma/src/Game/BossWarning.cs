/*
 * Shows a boss-warning banner. The tweens under this transform replay on Awake and again on each
 * Play, and Play also passes the text to whichever of the two labels is assigned. OnFinished sends
 * a finished event and then destroys the object at once.
 */
using Coma.Utility;
using UnityEngine;

namespace Coma.Game
{
    public class BossWarning : MonoBehaviour
    {
        public UILabel label1;
        public UILabel label2;

        void Awake()
        {
            transform.ReplayTweeners();
        }

        public void Play(string text)
        {
            if (label1 != null)
                ZENMETORTextUtil.localize(label1, text);

            if (label2 != null)
                ZENMETORTextUtil.localize(label2, text);
            
            transform.ReplayTweeners();
        }

        public void OnFinished()
        {
            EventManager.Send(new Event.BossWarningFinished());
            DestroyImmediate(gameObject);
        }
    }
}
