/*
 * One row in the raid-ready master list, showing an icon, level, name, grade stars, a ready marker
 * and a change button. The helpers fill it through these setters, and InitMasterList resets each
 * new row with Clear.
 */
using Coma.Data;
using Coma.Utility;
using System.IO;
using UnityEngine;

namespace Coma.OutGame
{
    public class RaidReadyMasterItem : MonoBehaviour
    {
        public UISprite masterIcon;
        public UILabel levelLabel;
        public UILabel nameLabel;
        public GradeStars gradeStars;
        public UISprite readySprite;
        public UIButton changeButton;

        private void Start()
        {
            gradeStars.SetSpriteName("star_on", "star_off");
        }

        /// <summary>
        /// Puts the row into an empty state: no click handler, hidden change button, hidden name,
        /// level and stars, the icon for SID 0, and no ready marker.
        /// </summary>
        public void Clear()
        {
            SetChangeButtonOnClickHandler(null);
            SetChangeButtonEnable(false);
            SetDisplayName(null, null);
            SetLevel(0, false);
            SetGrade(0, false);
            SetMasterSID(0);
            SetReady(false);
        }

        /// <summary>
        /// Plain text wins over a localization key. The wifi helper passes an account name as text,
        /// and the solo helper passes a master name as a key. With both null or empty, the label is
        /// hidden and localized with no key.
        /// </summary>
        public void SetDisplayName(string text, string key)
        {
            if (!string.IsNullOrEmpty(text))
            {
                nameLabel.gameObject.SetActive(true);
                nameLabel.setText(text);
            }
            else if (!string.IsNullOrEmpty(key))
            {
                nameLabel.gameObject.SetActive(true);
                nameLabel.localize(key);
            }
            else
            {
                nameLabel.gameObject.SetActive(false);
                nameLabel.localize();
            }
        }

        public void SetLevel(int level, bool active = true)
        {
            levelLabel.gameObject.SetActive(active);
            // The level text is set even when the label is hidden.
            levelLabel.localize("Glossary.Common.Level", level);
        }

        public void SetGrade(int grade, bool active = true)
        {
            gradeStars.gameObject.SetActive(active);
            gradeStars.Value = grade;
        }

        public void SetMasterSID(int masterSID)
        {
            Coma.Data.Master master = Coma.Data.Master.Get(masterSID);
            if (master != null)
            {
                // Only the file-name part of master.icon becomes the sprite name, so "Icons/m01"
                // gives "m01".
                masterIcon.spriteName = Path.GetFileName(master.icon);
            }
            else
            {
                masterIcon.spriteName = string.Empty;
            }
        }

        public void SetReady(bool ready)
        {
            readySprite.gameObject.SetActive(ready);
            if (ready)
            {
                // The tweeners replay each time ready turns on, so the marker animates again.
                readySprite.ReplayTweeners();
            }
        }

        public void SetChangeButtonEnable(bool enable)
        {
            changeButton.gameObject.SetActive(enable);
        }

        public void SetChangeButtonOnClickHandler(EventDelegate handler)
        {
            changeButton.onClick.Clear();
            // Clear before Add keeps a single handler; Clear passes null here.
            changeButton.onClick.Add(handler);
        }
    }
}
