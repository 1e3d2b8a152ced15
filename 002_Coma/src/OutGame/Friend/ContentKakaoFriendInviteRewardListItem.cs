/*
 * Shows one row of the invite reward table, bound by index into KakaoInvite.table. The row
 * displays the number of invites required and the first reward set in the linked RewardTable row.
 * It also shows the claim state: a received mark, or a claim button that is enabled once the
 * player's invitation count reaches the required number. Claiming sends a request through
 * FriendUILogic, and the callback redraws the row from the same index.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Friend
{
    using Action = System.Action;
    //순정카카오 친구 초대 - 초대 보상 아이템
    public class ContentKakaoFriendInviteRewardListItem : MonoBehaviour
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("보상 슬롯")]
            public RewardSlot rewardSlot;
            [Tooltip("텍스트 : 숫자")]
            public UILabel Label_Info_1;
            [Tooltip("텍스트 : 명 초대하면 보상 획득!")]
            public UILabel Label_Info_2;
            [Tooltip("보상 받기 버튼")]
            public UIButton Button_ReceiveReward;
            [Tooltip("보상 완료 표시")]
            public GameObject GameObject_RewardReceived;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// Index into KakaoInvite.table; -1 (or any out-of-range value) leaves the row blank.
        /// </summary>
        int index = -1;

        void Awake()
        {
            // The second info label does not depend on row data, so it is localized once here
            // rather than in updateScreen.
            ZENMETORTextUtil.localize(uiElements.Label_Info_2, "UI.Friend.KakaoFriend.InviteRewardInfo3");

            EventDelegate.Set(uiElements.Button_ReceiveReward.onClick, delegate {
                KakaoInvite data = getData();
                if (data == null)
                    return;
                // The callback redraws the row so the received state is read again after the
                // server has answered.
                FriendUILogic.Request_KakaofriendInvitationReward(data.ID, () => {
                    updateScreen();
                });
            });
        }
        public void SetData(int index) 
        {
            this.index = index;
            //---------------------
            updateScreen();
        }
        void reset() 
        {
            index = -1;
            uiElements.Label_Info_1.text = string.Empty;
            uiElements.Button_ReceiveReward.isEnabled = false;
            //3.0 보상 보여주기
            uiElements.rewardSlot.Reset();
            uiElements.GameObject_RewardReceived.SetActive(false);
        }
        KakaoInvite getData() 
        {
            // Valid indices are 0 to Count-1; for example, with 3 entries, index 3 or -1 returns
            // null.
            if (index < 0 || index > KakaoInvite.table.Count-1)
                return null;
            return KakaoInvite.table[index];
        }
        void updateScreen() { 
            KakaoInvite data = getData();
            if (data == null) {
                // reset also sets index to -1, so a later click on the claim button does nothing.
                reset();
                return;
            }
            //-------------------------------
            uiElements.Label_Info_1.text = data.count.ToString();
            //3.0 보상 아이템 표시
            uiElements.rewardSlot.Reset();
            // If no reward row exists for rewardID, the slot stays in the reset state.
            RewardTable rewardTable = RewardTable.Get(data.rewardID);
            if (rewardTable != null)
            {
                // Checks the columns reward01 to reward05 in order (i = 0 gives "reward01Type")
                // and shows only the first one whose type is above 0, then stops.
                for (int i = 0; i < 5; i++)
                {
                    int rewardType = (int)rewardTable[string.Format("reward0{0}Type", i + 1)];
                    int rewardNum = (int)rewardTable[string.Format("reward0{0}Num", i + 1)];
                    if (rewardType > 0)
                    {
                        uiElements.rewardSlot.SetReward((CommonDataClass.GameResourceType)rewardType, rewardNum, 1);
                        break;
                    }
                }
            }
            //-------------------------------
            //완료 여부
            bool isComplete = FriendGlobals.kakaoFriendManager.isRewardReceived(data.ID);
            // Once the reward has been received, the mark is shown and claiming is disabled
            // regardless of the invite count.
            if (isComplete) {
                uiElements.GameObject_RewardReceived.SetActive(true);
                uiElements.Button_ReceiveReward.isEnabled = false;
            } else { 
                uiElements.GameObject_RewardReceived.SetActive(false);
                // For example, with data.count = 5, an invitation count of 4 leaves the button
                // disabled and 5 enables it.
                uiElements.Button_ReceiveReward.isEnabled = (FriendGlobals.kakaoFriendManager.finvitationcnt >= data.count);
            }
        }
    }
}
