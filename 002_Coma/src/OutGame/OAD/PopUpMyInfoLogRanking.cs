/*
 * Lists the ranking history in a scroll view. The row count comes from DataManager's oad history,
 * and each row is filled on demand by index. It re-counts the rows each time an
 * OAD_RankingDataChanged event is raised.
 */
using UnityEngine;

using System;

using Coma.Data;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.UILogicEvent;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoLogRanking : ZENMETORContainerBase
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("ScrollView")]
            public SBBUIScrollView ScrollView;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        void Start()
        {
            // The callback is hooked up before the first SetDataCount so that rows created by that
            // call can already be filled.
            uiElements.ScrollView.onInitializeItem = onInitializeItem;

            updateScreen();

            EventManager.Add<OAD_RankingDataChanged>(( e ) => 
            {
                updateScreen();
            } );
        }

        private void updateScreen() 
        {
            uiElements.ScrollView.SetDataCount(Singleton<DataManager>.Instance.oad.history.rankingInfoCount);
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 passes null, which makes the row reset to its placeholder text.
            go.GetComponent<PopUpMyInfoLogRankingListItem>().SetData(( index == -1 ) ? null : Singleton<DataManager>.Instance.oad.history.getRankingInfoAt(index));     
        }
    }
}
