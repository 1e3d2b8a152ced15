/*
 * Lists the player's offense battle log in a scroll view, the offense counterpart of the defense
 * log tab. Start wires the item callback and sets the row count from the history's
 * offenseLogCount. An OAD_LogDataChanged event resets the count whenever log data changes. Rows
 * are bound lazily to the entry at their index, or cleared when the index is -1.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoLogOffense : ZENMETORContainerBase
    {
        [Serializable]
        public struct UIElements
        {
            [Tooltip("ScrollView")]
            public SBBUIScrollView ScrollView;
        }

        // ------------------------------------------------------------
        #region Inspector

        #region Struct

        #endregion

        #region Variable

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Implement Unity

        private void Start()
        {
            // The callback must be set before SetDataCount so that rows created by the count are
            // bound.
            this.uiElements.ScrollView.onInitializeItem = this.onInitializeItem;
            this.updateScreen();

            // Registered once in Start; the same log-changed event also refreshes the defense
            // list, since both read the same history.
            EventManager.Add<OAD_LogDataChanged>(e =>
            {
                this.updateScreen();
            });
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Update Screen

        private void updateScreen()
        {
            // Only the count is set here; each row reads its entry on demand through
            // onInitializeItem.
            this.uiElements.ScrollView.SetDataCount(Singleton<DataManager>.Instance.oad.history.offenseLogCount);
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Receive Events

        private void onInitializeItem(GameObject go, int index)
        {
            // Index -1 clears the row; any other index reads the offense log entry at that
            // position.
            go.GetComponent<PopUpMyInfoLogOffenseListItem>().SetData(
                (index == -1) ? null : Singleton<DataManager>.Instance.oad.history.getOffenseLogAt(index));
        }

        #endregion
        // ------------------------------------------------------------
    }
}
