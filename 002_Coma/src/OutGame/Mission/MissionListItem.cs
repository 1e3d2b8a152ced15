/*
 * Renders one recycled row of the mission scroll view. SetData first clears everything through
 * Reset, then fills the title, the description, up to three reward slots and one of three states
 * chosen from the count. A count of zero or more shows a progress bar and an optional content
 * shortcut. Completed shows the claim button, and any other negative count shows the completed
 * marker. The claim button reads the bound data when clicked and asks MissionUILogic to claim that
 * mission's reward.
 */
using UnityEngine;
using Coma.Data;
using Coma.Utility;
using Coma.UI.Component;
using Coma.Game.GUI;

namespace Coma.OutGame.Mission
{
    public class MissionListItem : MonoBehaviour
    {
        /// <summary>
        /// Slot limit: __UI_RewardSlot and the reward table array are both indexed 0 to 2, up to
        /// this value.
        /// </summary>
        const int REWARD_COUNT_MAX = 3;

        [Tooltip("미션 제목")]
        public UILabel __UI_Label_MissionTitle;
        [Tooltip("미션 설명")]
        public UILabel __UI_Label_MissionDescription;
        [Tooltip("보상 제목")]
        public UILabel __UI_Label_RewardTitle;
        [Tooltip("보상 그리드")]
        public UIGrid __UI_Grid_Reward;
        [Tooltip("보상 아이템 (3개)")]
        public RewardSlot[] __UI_RewardSlot;
        [Tooltip("보상 받기 버튼")]
        public UIButton __UI_Button_Reward;
        [Tooltip("진행 상태 전체")]
        public GameObject __UI_GameObject_Progress;
        [Tooltip("진행 상태 텍스트")]
        public UILabel __UI_Label_Progress;
        [Tooltip("진행 상태 막대")]
        public UISprite __UI_Sprite_Progress;
        public UIButton __UI_Button_Shortcut;
        [Tooltip("완료 상태")]
        public GameObject __UI_GameObject_Completed;

        /// <summary>
        /// Null while no mission is bound, which makes the claim button do nothing.
        /// </summary>
        MissionData? data;

        void Awake()
        {
            // Registered once, but reads the data field at click time, so it follows whichever
            // mission the recycled row currently shows.
            EventDelegate.Add(__UI_Button_Reward.onClick, () =>
            {
                if (data == null)
                    return;
                MissionUILogic.Request_GetMissionReward(data.Value.id);
            });

            __UI_Label_RewardTitle.localize("UI.DailyQuest.Reward");

            Reset();
        }

        /// <summary>
        /// Clears every visible part so a recycled row never shows the previous mission's values.
        /// </summary>
        void Reset()
        {
            data = null;

            for (int i = 0; i < REWARD_COUNT_MAX; ++i)
            {
                __UI_RewardSlot[i].gameObject.SetActive(false);
            }

            __UI_Label_MissionTitle.localize();
            __UI_Label_MissionDescription.localize();
            __UI_Button_Reward.gameObject.SetActive(false);
            __UI_GameObject_Progress.SetActive(false);
            __UI_GameObject_Completed.SetActive(false);
            __UI_Label_Progress.text = string.Empty;
            __UI_Sprite_Progress.fillAmount = 0.0f;
        }

        public void SetData(MissionData? data)
        {
            Reset();

            if (data == null)
                return;

            var table = MissionTable.Get(data.Value.id);

            // An ID missing from MissionTable leaves the row blank and data null, so the claim
            // button is ignored.
            if (table == null)
                return;

            this.data = data;

            __UI_Label_MissionTitle.localize(table.missionName);
            __UI_Label_MissionDescription.localize(table.missionDescription);

            for (int i = 0; i < REWARD_COUNT_MAX; ++i)
            {
                __UI_RewardSlot[i].gameObject.SetActive(false);
            }

            var rewards = SBBUIUtil.getRewardTableDataArray(table.rewardID);
            int rewardCount = 0;

            for (int i = 0; i < REWARD_COUNT_MAX; ++i)
            {
                // A reward entry with type zero or below is an empty slot and stays hidden; the
                // number of filled slots sets the grid width.
                if (rewards[i].type > 0)
                {
                    __UI_RewardSlot[i].SetReward((CommonDataClass.GameResourceType)rewards[i].type, rewards[i].num, 1);
                    __UI_RewardSlot[i].gameObject.SetActive(true);
                    ++rewardCount;
                }
            }

            // Lays the filled slots out on one line; for example, two rewards give two per line.
            // With no rewards the grid falls back to three per line.
            __UI_Grid_Reward.maxPerLine = rewardCount > 0 ? rewardCount : REWARD_COUNT_MAX;
            __UI_Grid_Reward.Reposition();

            // A count of zero or more is progress toward achieveParam2.
            if (data.Value.count >= 0)
            {
                // 진행 중
                __UI_Label_Progress.text = string.Format("{0}/{1}", data.Value.count, table.achieveParam2);
                // ToFloat forces float division: a count of 3 with a target of 10 shows 3/10 and
                // fills the bar to 0.3. A target of zero or less gives an empty bar instead of
                // dividing by zero.
                __UI_Sprite_Progress.fillAmount = table.achieveParam2 > 0 ? data.Value.count.ToFloat() / table.achieveParam2 : 0.0f;
                
                if (table.shortcut == 0)
                {
                    __UI_Button_Shortcut.gameObject.SetActive(false);
                }
                else
                {
                    string unlockText = string.Empty;
                    int unlockLv = 1;
                    int unlockStage = 0;
                    __UI_Button_Shortcut.gameObject.SetActive(true);
                    ContentsGuide.SetContentsShortcut(__UI_Button_Shortcut, (ContentsType)table.shortcut, out unlockText, out unlockLv, out unlockStage);

                    // Unlocked when the account level reaches unlockLv and, if a stage is given,
                    // that story stage is cleared. For example, level 10 with unlockLv 15 stays
                    // locked without checking the stage.
                    bool isUnlock = Singleton<DataManager>.Instance.accountInfo.lv >= unlockLv;

                    if (isUnlock &&
                        unlockStage != 0)
                    {
                        isUnlock = SaveData.story.IsStageClear((int)unlockStage);
                    }

                    if (isUnlock)
                    {
                        __UI_Button_Shortcut.localizeButton("UI.Common.Guide.Shortcut");
                    }
                    else
                    {
                        __UI_Button_Shortcut.localizeButton("UI.Common.Guide.Lock");
                        // Removes the click handlers so tapping a locked shortcut triggers
                        // nothing.
                        __UI_Button_Shortcut.onClick.Clear();
                    }
                }

                __UI_Button_Reward.gameObject.SetActive(false);
                __UI_GameObject_Progress.SetActive(true);
                __UI_GameObject_Completed.SetActive(false);
            }
            else
            {
                // A negative count is a claim state, so no shortcut is offered.
                __UI_Button_Shortcut.gameObject.SetActive(false);

                if (data.Value.count == (int)MissionCountType.Completed)
                {
                    // 완료 -> 보상받기 가능
                    __UI_Button_Reward.gameObject.SetActive(true);
                    __UI_GameObject_Progress.SetActive(false);
                    __UI_GameObject_Completed.SetActive(false);
                }
                else
                {
                    // 보상 수령
                    __UI_Button_Reward.gameObject.SetActive(false);
                    __UI_GameObject_Progress.SetActive(false);
                    __UI_GameObject_Completed.SetActive(true);
                }
            }
        }
    }
}
