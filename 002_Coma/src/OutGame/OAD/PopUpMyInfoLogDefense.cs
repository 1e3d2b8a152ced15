/*
 * Lists the player's defense battle log in a scroll view. Start wires the item callback and sets
 * the row count from the history's defenseLogCount. An OAD_LogDataChanged event resets the count
 * so the list follows newly received log data. Each row is bound to the history entry at its
 * index, or cleared when the index is -1.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using System;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoLogDefense : ZENMETORContainerBase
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

            // Registered once in Start; the list refreshes whenever the log data changes, for
            // example after PopUpMyInfo's log request completes.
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
            // Only the count is set here; row contents are fetched lazily per index by
            // onInitializeItem.
            this.uiElements.ScrollView.SetDataCount(Singleton<DataManager>.Instance.oad.history.defenseLogCount);
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Receive Events

        private void onInitializeItem(GameObject go, int index)
        {
            // Index -1 clears the row; any other index reads the defense log entry at that
            // position from the history.
            go.GetComponent<PopUpMyInfoLogDefenseListItem>().SetData(
                (index == -1) ? null : Singleton<DataManager>.Instance.oad.history.getDefenseLogAt(index));
        }

        #endregion
        // ------------------------------------------------------------
    }
}
