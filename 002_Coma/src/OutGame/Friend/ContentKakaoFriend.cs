/*
 * A panel that lists registered Kakao friends in a paged scroll view and offers a button to
 * collect all accumulated friendship points at once. Its counts come from
 * FriendGlobals.kakaoFriendManager.registeredFriendManager. Scrolling to the end asks that manager
 * for the next page, and the manager's update event makes the panel refresh its total count, list
 * length and button state. Each visible row is initialized with only its index.
 */
namespace Coma.OutGame.Friend
{
    using Coma.Data;
    using Coma.UI.Component;
    using Coma.Utility;
    using UnityEngine;

    public class ContentKakaoFriend : ZENMETORContainerBase
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("목록")]
            public SBBUIScrollView ScrollView;

            [Tooltip("텍스트 : 전체 친구 수")]
            public UILabel Label_FriendCount;

            [Tooltip("텍스트 : 우정포인트 모두 받기 안내")]
            public UILabel Label_ReceivePointAll;

            [Tooltip("우정포인트 모두 받기 버튼")]
            public UIButton Button_ReceivePointAll;

            [Tooltip("한 페이지 당 가져올 친구 개수")]
            public int countPerPage;
        }
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        private void Awake()
        {
            ZENMETORTextUtil.localize(uiElements.Label_ReceivePointAll, "UI.Friend.KakaoFriend.PointReceive.Info");
            uiElements.ScrollView.onInitializeItem = onInitializeItem;
            uiElements.ScrollView.onScrollEnd = () => 
            {
                // This only requests the next page. The list grows later, when the update event
                // calls updateDataList.
                requestNextData();
            };

            ZENMETORTextUtil.localizeButton(uiElements.Button_ReceivePointAll, "UI.Friend.KakaoFriend.PointReceive");
            EventDelegate.Set(uiElements.Button_ReceivePointAll.onClick, () =>
            {
                FriendUILogic.Request_KakaofriendPointReceive(result =>
                {
                    // The collected amount shown is computed here as global value 70 times the
                    // returned receive count. For example, a value of 10 and 3 friends gives 30
                    // points.
                    int cnt = int.Parse(result["receivecnt"].ToString());
                    int point = (int)GlobalValueTable.Get(70).valueNum * cnt;
                    SceneBase.ShowMessage(Localization.Format("UI.Friend.KakaoFriend.PointReceive.Completed", cnt, point), MessageBox.Type.OK, null);
                    // The local accumulated total is set to zero before updateReceivePointButton
                    // re-reads the button state.
                    FriendGlobals.kakaoFriendManager.registeredFriendManager.setTotfpoint(0);
                    updateReceivePointButton();
                });
            });

            // Fills the panel from the data the manager already holds, before subscribing to later
            // updates.
            updateDataList();

            EventManager.Add<UILogicEvent.KakaoFriend_UpdateRegisteredFriends>(OnUpdateRegisteredFriends);
        }

        private void requestNextData()
        {
            FriendGlobals.kakaoFriendManager.registeredFriendManager.requestNextData();
        }

        private void updateDataList()
        {
            ZENMETORTextUtil.localize(uiElements.Label_FriendCount, "UI.Friend.KakaoFriend.Count", FriendGlobals.kakaoFriendManager.registeredFriendManager.totalCount);
            uiElements.ScrollView.SetDataCount(FriendGlobals.kakaoFriendManager.registeredFriendManager.dataCount);
            updateReceivePointButton();
        }

        private void updateReceivePointButton()
        {
            // The button is clickable only while the manager reports accumulated points.
            uiElements.Button_ReceivePointAll.isEnabled = FriendGlobals.kakaoFriendManager.registeredFriendManager.hasAccumulatedPoint;
        }

        public void onInitializeItem(GameObject go, int index)
        {
            // Rows must carry a ContentKakaoFriendListItem component, and they receive just their
            // index.
            go.GetComponent<ContentKakaoFriendListItem>().SetData(index);
        }

        private void OnUpdateRegisteredFriends(UILogicEvent.KakaoFriend_UpdateRegisteredFriends e)
        {
            updateDataList();
        }
    }
}
