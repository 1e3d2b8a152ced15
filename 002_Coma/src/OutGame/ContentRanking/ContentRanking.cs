/*
 * Shows a ranking screen with three tabs (combat power, total level, adventure), a panel with the
 * player's own rank, and a scrolling list of ranked accounts. Start binds the scroll view's item
 * callback, registers the tabs and selects combat power. Selecting a tab checks its toggle and
 * updates the description. It then reuses cached data in ContentRankingGlobals or requests it
 * through ContentRankingUILogicUILogic, passing updateData as the reply callback. updateData fills
 * MyRanking and sets the list's row count, and onInitializeItem fills each row from
 * currentDataList. OnDestroy empties the static cache, so the next visit fetches again.
 */
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.UI;
using Coma.UI.Component;
using Coma.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.ContentRanking
{
    using Action = System.Action;
    /// <summary> 컨텐츠 순위 </summary>
    public class ContentRanking : OutGameScene
    {
        /// <summary> UI 요소들 </summary>
        [Tooltip("UI 요소들")] public UIElements uiElements;

        /// <summary> 탭 리스트 </summary>
        private List<TabData> tabDataList;

        /// <summary> 순위 리스트 </summary>
        private List<DC_SIMPLE_ACCOUNT> currentDataList;

        /// <summary> 선택된 순위 타입 </summary>
        private ContentRankingGlobals.ContentRankingType selectedRankingType = ContentRankingGlobals.ContentRankingType.None;

        /// <summary> UI 요소들 </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 설명")] public UILabel Label_Description;

            [Tooltip("탭 버튼 : 전투력")] public UIButton Button_1;
            [Tooltip("탭 버튼 : 통합 레벨")] public UIButton Button_2;
            [Tooltip("탭 버튼 : 모험 하기")] public UIButton Button_3;

            [Tooltip("내 순위")] public MyRanking myRanking;

            [Tooltip("스크롤 뷰")] public SBBUIScrollView scrollView;
        }

        /// <summary> 탭 데이터 </summary>
        private struct TabData
        {
            public UIButton button;
            public ContentRankingGlobals.ContentRankingType rankingType;
        }


        protected override void Start()
        {
            base.Start();
            EventManager.Send(new SetCurrentScene(this, "Lobby", null));

            // Bound before the first tab is selected, so the row callback is in place by the time
            // updateData sets a row count.
            uiElements.scrollView.onInitializeItem = onInitializeItem;

            // 탭 설정
            tabDataList = new List<TabData>();
            // Each call stores the button and its type in tabDataList, so the list must be created
            // first. The order here only fixes the order of tabDataList.
            addTabData(ContentRankingGlobals.ContentRankingType.CombatPower, uiElements.Button_1);
            addTabData(ContentRankingGlobals.ContentRankingType.TotalLevel, uiElements.Button_2);
            addTabData(ContentRankingGlobals.ContentRankingType.Adventure, uiElements.Button_3);

            // 컨텐츠 순위 타입 : 전투력 기본 선택
            selectRankingType(ContentRankingGlobals.ContentRankingType.CombatPower);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The cache lives in static dictionaries that outlive this scene, so it is emptied
            // here and hasData is false for every type on the next visit.
            ContentRankingGlobals.clearAllData();
        }

        /// <summary> 데이터 타입 추가 </summary>
        private void addTabData(ContentRankingGlobals.ContentRankingType rankingType, UIButton button)
        {
            TabData tabData = new TabData();
            tabData.button = button;
            tabData.rankingType = rankingType;
            tabDataList.Add(tabData);

            // The key is built from the enum name, for example TotalLevel gives
            // "UI.ContentRanking.TabButton.TotalLevel".
            ZENMETORTextUtil.localizeButton(button, string.Format("UI.ContentRanking.TabButton.{0}", rankingType.ToString()));

            EventDelegate.Set(button.onClick, () =>
            {
                // The lambda captures this call's rankingType, so each button selects its own
                // type.
                selectRankingType(rankingType);
            });
        }

        /// <summary> 항목 생성 </summary>
        private void onInitializeItem(GameObject go, int index)
        {
            // index가 -1이면, 순위 설정되지 않음.
            if (index == -1)
            {
                // An index of -1 means the row has no rank, so its labels and sprites are cleared
                // instead of filled.
                go.GetComponent<ListItem>().reset();
            }
            else
            {
                // Indexes are zero-based, so row 0 shows rank 1. currentDataList and the row count
                // are set together in updateData, which keeps the index in range.
                go.GetComponent<ListItem>().setData(index + 1, currentDataList[index], selectedRankingType);
            }
        }

        /// <summary> 컨텐츠 순위 타입 선택 </summary>
        private void selectRankingType(ContentRankingGlobals.ContentRankingType rankingType)
        {
            // 이미 같은 데이터 타입 선택되어 있으면 로직 실행 안함.
            if (rankingType == selectedRankingType)
                return;

            // Stored before any request, because updateData reads this field when the reply
            // arrives. If another tab is picked first, the reply fills the UI for that newer tab.
            // The field starts at None, so the first selection from Start always gets past the
            // duplicate check.
            selectedRankingType = rankingType;

            // 탭 업데이트
            for (int i = 0, max = tabDataList.Count; i < max; i++)
            {
                if (tabDataList[i].rankingType == selectedRankingType)
                {
                    // Only the matching tab's toggle is set here, and the other toggles are not
                    // touched.
                    tabDataList[i].button.gameObject.GetComponentInChildren<UIToggle>().value = true;
                }
            }

            // 설명 업데이트
            ZENMETORTextUtil.localize(uiElements.Label_Description, string.Format("UI.ContentRanking.Description.{0}", selectedRankingType.ToString()));

            // 컨텐츠 랭킹 타입에 따른 데이터가 있는 경우 UI 업데이트, 없으면 데이터 가져오기
            if (ContentRankingGlobals.hasData(selectedRankingType))
            {
                updateData();
            }
            else
            {
                // On reply the callback stores the rank and list in ContentRankingGlobals and then
                // calls updateData.
                ContentRankingUILogicUILogic.RequestGetContentsRankingList(selectedRankingType, updateData);
            }
        }

        /// <summary> 데이터 업데이트 </summary>
        private void updateData()
        {
            // 나의 랭킹 업데이트
            if (ContentRankingGlobals.hasMyData(selectedRankingType))
            {
                uiElements.myRanking.setData(selectedRankingType);
            }
            else
            {
                // With no cached own rank, the panel is cleared rather than left showing the
                // previous tab.
                uiElements.myRanking.reset();
            }

            // 순위 리스트 업데이트
            if (ContentRankingGlobals.hasData(selectedRankingType))
            {
                currentDataList = ContentRankingGlobals.getData(selectedRankingType);
                uiElements.scrollView.SetDataCount(currentDataList == null ? 0 : currentDataList.Count);
                // The position is reset so a newly chosen tab starts at the top of its list.
                uiElements.scrollView.ResetScrollPosition();
            }
            else
            {
                currentDataList = null;
                // Reached when the reply had no list, which is stored as null, so the list shows
                // no rows.
                uiElements.scrollView.SetDataCount(0);
            }
        }
    }
}
