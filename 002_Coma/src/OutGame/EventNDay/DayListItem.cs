/*
 * Draws one day cell of the day list and turns a click on it into a day-selection event. The
 * owning list calls setData with the day number and its flags. setData uses the account's local
 * time to decide whether the day is unlocked, and it keeps the day only in that case, so a click
 * on a locked or blank cell does nothing. Passing -1, or calling reset, blanks the cell and shows
 * the disabled background.
 */
using System;
using UnityEngine;

namespace Coma.OutGame.EventNDay
{
    public class DayListItem : MonoBehaviour
    {
        #region - Types

        [Serializable]
        public struct UIElements
        {

            [Tooltip("날짜 텍스트")]
            public UILabel Label_Day;

            [Tooltip("알림 표시")]
            public GameObject GameObject_Notification;

            [Tooltip("완료 표시")]
            public GameObject GameObject_Completed;

            [Tooltip("선택 표시")]
            public GameObject GameObject_Selection;

            [Tooltip("배경 : 일반")]
            public GameObject GameObject_BG_Enabled;

            [Tooltip("배경 : 비활성")]
            public GameObject GameObject_BG_Disabled;

        }

        #endregion


        #region - UI

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion


        #region - Private Fields

        /// <summary>
        /// Day number the click reports. It is -1 while the cell is blank or its day is still
        /// locked, and the click handler sends nothing for -1.
        /// </summary>
        private int day = -1;

        #endregion


        #region - Initialize

        protected void Start()
        {
            // The handler reads the day field at click time, so it follows later setData and reset
            // calls without being bound again.
            EventDelegate.Set(gameObject.GetComponent<UIButton>().onClick, () =>
            {
                if (day == -1)
                {
                    return;
                }

                EventManager.Send(new Coma.OutGame.UILogicEvent.EventNDay_SelectDay(day));
            });
        }

        #endregion


        #region - Public Methods

        public void setData(int day, bool selected, bool hasReward, bool completedAndReceivedAll)
        {
            if (day == -1)
            {
                reset();
                return;
            }

            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Day, "UI.EventNDay.Day", day);

            DateTime fromDateTime =
                Coma.Utility.SBBUIUtil.getPreviousServerResetTime(EventNDayGlobals.data.server_open_time, true);

            // Day 1 unlocks at the reset time before the server opened, and each later day unlocks
            // one day after the one before. For example, day 3 unlocks two days after that reset
            // time.
            fromDateTime = fromDateTime.AddDays(day - 1);

            // The notification, completion and selection marks below are still shown for a locked
            // day. Only the background and the stored day depend on this check.
            bool currentTimeOkay = Coma.Network.NetworkManager.Instance.AccountLocalTime >= fromDateTime;
            if (currentTimeOkay)
            {
                this.day = day;

                uiElements.GameObject_BG_Enabled.SetActive(true);
                uiElements.GameObject_BG_Disabled.SetActive(false);
            }
            else
            {
                this.day = -1;

                uiElements.GameObject_BG_Enabled.SetActive(false);
                uiElements.GameObject_BG_Disabled.SetActive(true);
            }

            uiElements.GameObject_Notification.SetActive(hasReward);
            uiElements.GameObject_Completed.SetActive(completedAndReceivedAll);
            uiElements.GameObject_Selection.SetActive(selected);
        }

        /// <summary>
        /// Puts the cell into its blank state: no day, no marks and the disabled background.
        /// setData uses it for -1, and the popup uses it for scroll item index -1.
        /// </summary>
        public void reset()
        {
            day = -1;

            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Day);

            uiElements.GameObject_Notification.SetActive(false);
            uiElements.GameObject_Completed.SetActive(false);
            uiElements.GameObject_Selection.SetActive(false);

            uiElements.GameObject_BG_Enabled.SetActive(false);
            uiElements.GameObject_BG_Disabled.SetActive(true);
        }

        #endregion

    }

}
