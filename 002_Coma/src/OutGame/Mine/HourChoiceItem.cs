/*
 * One selectable slot in the mine duration popup. It shows a MineTable row's duration and up to
 * three rewards from that row's RewardTable entry. It exposes its row ID, its button and a
 * selection marker to the owning popup. setData always clears the slot first and fills it only
 * when both the row and its reward entry exist.
 */
using System;
using UnityEngine;
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame.Mine
{
    public class HourChoiceItem : MonoBehaviour
    {
        [Tooltip("보상 슬롯 (3개)")]
        public RewardSlot[] __UI_RewardSlot;

        [Tooltip("선택 버튼")]
        public UIButton __UI_Button;

        [Tooltip("선택 표시")]
        public GameObject __UI_GameObject_Selection;


        [Tooltip("시간")]
        public UILabel __UI_Label_Time;

        [Tooltip("보상 제목")]
        public UILabel __UI_Label_RewardTitle;

        /// <summary>
        /// Keeps its previous value (0 at first) when setData gets null or a row whose reward entry
        /// is missing.
        /// </summary>
        private int _id;

        public int id
        {
            get { return _id; }
        }

        public bool selected
        {
            set
            {
                __UI_GameObject_Selection.SetActive(value);
            }
        }

        public UIButton getButton()
        {
            return __UI_Button;
        }

        void Start()
        {
            __UI_Label_RewardTitle.localize("Glossary.Common.Reward");
        }

        private void reset()
        {
            // Clears the time text by passing a null key.
            __UI_Label_Time.localize((string)null);

            for (int i = 0, iend = __UI_RewardSlot.Length; i < iend; ++i)
                __UI_RewardSlot[i].Reset();
        }

        public void setData(MineTable table)
        {
            reset();

            if (table == null) return;

            var tReward = RewardTable.Get(table.rewardID);
            if (tReward == null) return;

            // Set only after the reward lookup succeeds, so a slot with no reward row stays
            // unselectable by ID.
            _id = table.ID;
            
            // playTime is read as minutes: 90 becomes 5400 seconds, which is 1:30.
            __UI_Label_Time.setTimeFormat(System.TimeSpan.FromSeconds(table.playTime * 60));
            
            // j walks the columns reward01 to reward05 across all three slots, so each slot takes
            // the next column with a non-zero type. For example, types 0,3,0,0,2 give slot 0
            // column 2 and slot 1 column 5, and slot 2 finds none.
            int j = 0;
            for (int i = 0; i < 3; ++i)
            {
                int type = 0;
                int num = 0;
                while (j < 5)
                {
                    string typeKey = string.Format("reward0{0}Type", j+1);
                    string numKey = string.Format("reward0{0}Num", j+1);
                    type = Convert.ToInt32(tReward[typeKey]);
                    num = Convert.ToInt32(tReward[numKey]);
                    ++j;
                    if (type != 0) break;
                }

                // A type of 0 here means every remaining column was empty, so the slot is cleared.
                if (type == 0)
                {
                    __UI_RewardSlot[i].Reset();
                }
                else
                {
                    __UI_RewardSlot[i].SetReward((GameResourceType)type, num, 1);
                }
            }
        }
    } // class : HourChoiceItem
} // namespace : Coma.OutGame.Mine
