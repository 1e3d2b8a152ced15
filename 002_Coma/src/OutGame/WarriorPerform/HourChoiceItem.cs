/*
 * One selectable interval-hour entry in the HourChoice popup, showing its hour count, a selection
 * mark and a reward row. Its type is set once through setType, and Start reads the hours for that
 * type from GlobalValueTable, so setType must run before the item's first Start. Slot 0 of the
 * reward row shows character experience chosen by master level in setData, and slots 1 and 2 show
 * the shared completion reward.
 */
namespace Coma.OutGame.WarriorPerform
{
    using Coma.Data;
    using Coma.Game.GUI;
    using Coma.Utility;
    using UnityEngine;

    public class HourChoiceItem : MonoBehaviour
    {
        [Tooltip("선택 버튼")]
        public UIButton __UI_Button;
        [Tooltip("선택 표시")]
        public GameObject __UI_GameObject_Selection;
        [Tooltip("시간")]
        public UILabel __UI_Label_Time;
        [Tooltip("보상 제목")]
        public UILabel __UI_Label_RewardTitle;
        [Tooltip("보상 슬롯 (3개)")]
        public RewardSlot[] __UI_RewardSlot;
        [Tooltip("UIGrid")]
        public UIGrid __UI_Grid;

        private CommonDataClass.GlobalValueType _typeIntervalHour;
        public CommonDataClass.GlobalValueType typeIntervalHour
        {
            get { return this._typeIntervalHour; }
        }
        
        public UIButton getButton()
        {
            return this.__UI_Button;
        }

        private void Start()
        {
            this.__UI_Label_Time.localize("UI.Common.Time.Hour", GlobalValueTable.Get((int)this._typeIntervalHour).valueNum.ToInt());
            this.__UI_Label_RewardTitle.localize("Glossary.Common.Reward");

            // The completion reward is the same for all three types; only its first two entries
            // get a slot, and any more are not shown.
            var rewardID = GlobalValueTable.Get((int)CommonDataClass.GlobalValueType.WARRIOR_PERFORM_COMPLETE_REWARDID).valueNum.ToInt();
            var reward = SBBUIUtil.getReward(rewardID);
            var rewardLen = (reward == null) ? 0 : reward.Count;

            var i = 0;
            var childIndex = 0;

            for (i = 0; i < 2; ++i)
            {
                var slot = __UI_RewardSlot[1 + i];
                if (i < rewardLen)
                {
                    slot.gameObject.SetActive(true);
                    slot.SetReward(reward[i]);
                    ++childIndex;
                }
                else
                {
                    // Activating before hiding lets Unity run the slot's Awake once even though it
                    // stays hidden; hideInactive then leaves it out of the grid.
                    slot.gameObject.SetActive(true);
                    slot.gameObject.SetActive(false);
                }
            }
            // Counts slot 0, which holds experience. Example: a reward with one entry shows slots
            // 0 and 1 and hides slot 2, so childIndex ends at 2 and the grid lays out two per
            // line.
            ++childIndex;
            
            __UI_Grid.hideInactive = true;
            __UI_Grid.maxPerLine = (childIndex > 0) ? childIndex : 3;
            __UI_Grid.Reposition();
        }

        public bool selected
        {
            set
            {
                __UI_GameObject_Selection.SetActive(value);
            }
        }
        
        public void setType(CommonDataClass.GlobalValueType typeIntervalHour)
        {
            // Only the first assignment away from NONE sticks; later calls are ignored.
            if (this._typeIntervalHour != CommonDataClass.GlobalValueType.NONE)
            {
                return;
            }

            this._typeIntervalHour = typeIntervalHour;
        }

        public void setData(int masterLevel)
        {
            if (WarriorPerformGlobals.isValidTypeIntervalHour((int)this._typeIntervalHour))
            {
                var rewardO = 0;
                var levelMaster = LevelMaster.Get(masterLevel);
                // A missing level row, or a type outside the three branches, leaves the experience
                // at 0.
                if (levelMaster != null)
                {
                    if (this._typeIntervalHour == CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR)
                    {
                        rewardO = levelMaster.warriorPerformRewardExp1;
                    }
                    else if (this._typeIntervalHour == CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR)
                    {
                        rewardO = levelMaster.warriorPerformRewardExp2;
                    }
                    else if (this._typeIntervalHour == CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR)
                    {
                        rewardO = levelMaster.warriorPerformRewardExp3;
                    }
                }
                this.__UI_RewardSlot[0].SetReward(CommonDataClass.GameResourceType.CHAR_EXP, rewardO, 1);
            }
            else
            {
                this.__UI_RewardSlot[0].Reset();
            }
        }
    }
}
