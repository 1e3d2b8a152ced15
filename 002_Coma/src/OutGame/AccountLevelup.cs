/*
 * Level-up popup that shows the new level, closes itself after closeTime seconds, and on closing
 * runs the content checks for that level.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame
{
    public class AccountLevelup : PopupBase
    {
        private int level;

        [Tooltip("창 닫히는 시간")]
        public float closeTime = 2f;

        public void Show(int level, PopupBase.Callback callback = null)
        {
            isPossibleToClose = false;

            // Drops a pending Close from an earlier Show, so a repeated show gets the full
            // closeTime.
            base.CancelInvoke();

            base.Show(callback);

            this.level = level;

            transform.localize("LevelUP", "Glossary.Common.Level", this.level);

            transform.ReplayTweeners();

            Invoke("Close", closeTime);
        }

        public override void Close()
        {
            base.Close();

            // Uses the level from the latest Show.
            ContentsChecker.CheckLevelContents(level);
        }
    }
}
