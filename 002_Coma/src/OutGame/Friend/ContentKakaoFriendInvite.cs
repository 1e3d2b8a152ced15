/*
 * An invite panel with two scroll views. One lists the invitation reward tiers from the
 * KakaoInvite table. The other lists unregistered Kakao friends, loaded page by page from
 * kakaoFriendManager.unregisteredFriendManager. Awake sets the static texts, binds both lists,
 * fills them from current manager data and then subscribes to two update events. The
 * unregistered-friends event resizes the friend list, and the reward-list event refreshes the
 * invitation count and redraws the reward rows. Reaching the end of the friend list requests the
 * next page, which appears once the update event arrives.
 */
namespace Coma.OutGame.Friend
{
    using Coma.Data;
    using Coma.UI.Component;
    using Coma.Utility;
    using UnityEngine;

    public class ContentKakaoFriendInvite : ZENMETORContainerBase
    {
        [System.Serializable]
        public struct UIElementsReward
        {
            [Tooltip("텍스트 : 친구 초대시마다")]
            public UILabel Label_Count1;

            [Tooltip("텍스트 : 숫자")]
            public UILabel Label_Count2;

            [Tooltip("텍스트 : 을 드립니다.")]
            public UILabel Label_Count3;

            [Tooltip("목록")]
            public SBBUIScrollView ScrollView;
        }

        [System.Serializable]
        public struct UIElementsFriend
        {
            [Tooltip("텍스트 : 카톡 친구 초대 현재")]
            public UILabel Label_InviteCount1;

            [Tooltip("텍스트 : 숫자")]
            public UILabel Label_InviteCount2;

            [Tooltip("텍스트 : 명")]
            public UILabel Label_InviteCount3;

            [Tooltip("한 페이지 당 가져올 친구 개수")]
            public int countPerPage;

            [Tooltip("목록")]
            public SBBUIScrollView ScrollView;

        }
        [Tooltip("보상 UI 요소들")]
        public UIElementsReward uiElementsReward;
        [Tooltip("친구 UI 요소들")]
        public UIElementsFriend uiElementsFriend;

        private void Awake()
        {
            ZENMETORTextUtil.localize(uiElementsReward.Label_Count1, "UI.Friend.KakaoFriend.InviteRewardInfo1");
            // Shows the per-invite reward amount with an x prefix, for example x5, or x0 when the
            // reward table is missing.
            uiElementsReward.Label_Count2.text = string.Format("x{0}", getRewardValueWhenFriendInvite());
            ZENMETORTextUtil.localize(uiElementsReward.Label_Count3, "UI.Friend.KakaoFriend.InviteRewardInfo2");
            uiElementsReward.ScrollView.onInitializeItem = reward_onInitializeItem;
            // The reward row count is fixed by the table size. Later updates only redraw these
            // rows.
            uiElementsReward.ScrollView.SetDataCount(KakaoInvite.table.Count);

            ZENMETORTextUtil.localize(uiElementsFriend.Label_InviteCount1, "UI.Friend.KakaoFriend.InviteTotalInfo1");
            ZENMETORTextUtil.localize(uiElementsFriend.Label_InviteCount3, "UI.Friend.KakaoFriend.InviteTotalInfo2");
            uiElementsFriend.ScrollView.onInitializeItem = friend_onInitializeItem;
            uiElementsFriend.ScrollView.onScrollEnd = () =>
            {
                requestNextFriendData();
            };

            updateFriendList();
            updateRewardScreen();

            EventManager.Add<UILogicEvent.KakaoFriend_UpdateUnregisteredFriends>(OnUpdateUnregisteredFriends);
            EventManager.Add<UILogicEvent.KakaoFriend_UpdateFriendInvitationRewardList>(OnUpdateFriendInvitationRewardList);
        }

        private int getRewardValueWhenFriendInvite()
        {
            // Global value 8000 supplies the reward table id, and its valueNum is cast to int.
            int dropTableId = (int)GlobalValueTable.Get(8000).valueNum;
            RewardTable table = RewardTable.Get(dropTableId);
            // A missing reward table yields 0 instead of failing.
            if (table == null)
            {
                return 0;
            }
            // Only the amount in the table's first reward slot is used.
            return table.reward01Num;
        }

        private void requestNextFriendData()
        {
            FriendGlobals.kakaoFriendManager.unregisteredFriendManager.requestNextData();
        }

        private void updateRewardScreen()
        {
            // The invite count label belongs to the friend elements but is updated here, because
            // it follows the reward-list event.
            uiElementsFriend.Label_InviteCount2.text = FriendGlobals.kakaoFriendManager.finvitationcnt.ToString();
            // Redraws the reward rows without changing their count.
            uiElementsReward.ScrollView.Refresh(true);
        }

        private void updateFriendList()
        {
            // The list length equals the number of entries loaded so far, and it grows as each
            // page arrives.
            uiElementsFriend.ScrollView.SetDataCount(FriendGlobals.kakaoFriendManager.unregisteredFriendManager.dataCount);
        }

        public void friend_onInitializeItem(GameObject go, int index)
        {
            // Friend rows must carry a ContentKakaoFriendInviteFriendListItem component, and they
            // receive only their index.
            go.GetComponent<ContentKakaoFriendInviteFriendListItem>().SetData(index);
        }

        public void reward_onInitializeItem(GameObject go, int index)
        {
            // Reward rows use their own component type, ContentKakaoFriendInviteRewardListItem,
            // and are also initialized by index alone.
            go.GetComponent<ContentKakaoFriendInviteRewardListItem>().SetData(index);
        }

        private void OnUpdateUnregisteredFriends(UILogicEvent.KakaoFriend_UpdateUnregisteredFriends e)
        {
            updateFriendList();
        }

        private void OnUpdateFriendInvitationRewardList(UILogicEvent.KakaoFriend_UpdateFriendInvitationRewardList e)
        {
            updateRewardScreen();
        }
    }
}
