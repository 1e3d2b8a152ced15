/*
 * Lets a UIButton's click handlers run only when the account level is high enough. Awake moves the
 * button's onClick delegates into a private list so the button no longer fires them itself.
 * SetLimit compares the level, toggles the lock object and sets the popup text. OnClick runs the
 * saved handlers or shows the limit popup, and any selection change hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Coma.Data;
using Coma.Utility;

namespace Coma.OutGame
{
    [RequireComponent(typeof(UIButton))]
    public class LevelLimitter : MonoBehaviour
    {
        public GameObject limitPopup;
        public GameObject lockObject;

        List<EventDelegate> onClick;

        UIButton button;

        /// <summary>
        /// Starts true, so clicks are blocked until SetLimit finds the level high enough.
        /// </summary>
        bool limited = true;

        void Awake()
        {
            button = transform.GetComponent<UIButton>();
            onClick = new List<EventDelegate>(button.onClick);
            button.onClick.Clear();

            limitPopup.SetActive(false);
        }

        public void SetLimit(int limitLevel)
        {
            // For example, level 9 with a limit of 10 stays limited, and level 10 does not.
            limited = DataManager.Instance.accountInfo.lv < limitLevel;

            if (lockObject != null)
                lockObject.SetActive(limited);

            limitPopup.transform.localize("Label", "UI.Common.LevelLimit.Format", limitLevel.ToString());
        }

        void OnClick()
        {
            if (limited)
            {
                if (limitPopup != null)
                    limitPopup.SetActive(true);
            }
            else
            {
                if (onClick != null)
                {
                    for (int i = 0; i < onClick.Count; ++i)
                    {
                        // The handlers saved in Awake run in their original order.
                        onClick[i].Execute();
                    }
                }
            }
        }

        void OnSelect(bool select)
        {
            if (limitPopup != null)
                limitPopup.SetActive(false);
        }
    }
}
