/*
 * Shows one day of a cash-charge attendance reward and lets the player claim it. setData fills the
 * item from a table row and from the character at the same position in
 * AttendanceGlobals.attendanceInfo.pay_state: '1' allows claiming, '2' shows the completed marker.
 * The receive button sends the request only while claiming is allowed, and first stores the
 * 1-based day in AttendanceGlobals. Up to five reward slots are filled from the RewardTable row
 * that the table row points to.
 */
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using CommonDataClass;
using UnityEngine;

namespace Coma.OutGame.Attendance
{
    public class AttendanceChargeListItem : MonoBehaviour
    {
        [Tooltip("보상 받기까지 완료되었을 때 표시할 객체")]
        public GameObject __UI_Completed = null;
        [Tooltip("날짜 텍스트")]
        public UILabel __UI_Label_Date = null;
        [Tooltip("충전 보상 텍스트")]
        public UILabel __UI_Label_Reward = null;
        [Tooltip("보상 아이템 (5개)")]
        public RewardSlot[] __UI_RewardSlotArray = null;
        [Tooltip("보상 받기 버튼")]
        public UIButton __UI_Button_Receive = null;

        /// <summary>
        /// setData sets both fields; index stays -1 until a row is given.
        /// </summary>
        bool allowReward = false;
        int index = -1;

        void Awake()
        {
            __UI_Label_Reward.localize("UI.Attendance.RewardResult.Charge.Title");

            // The handler reads allowReward and index when clicked, so it always uses the values
            // from the latest setData.
            EventDelegate.Add(__UI_Button_Receive.onClick, delegate {
                if (allowReward)
                {
                    // index is zero-based, so index 0 requests day 1.
                    int day = index + 1;
                    AttendanceGlobals.attendanceCharge_day = day;
                    AttendanceUILogic.Request_GetCashChargeAttendanceReward(day, null);
                }
            });
        }

        public void reset()
        {
            __UI_Label_Date.text = string.Empty;
            for (int i = 0, max = __UI_RewardSlotArray.Length; i < max; i++)
            {
                __UI_RewardSlotArray[i].Reset();
                __UI_RewardSlotArray[i].gameObject.SetActive(false);
                __UI_RewardSlotArray[i].hideToolTip();
            }
            __UI_Button_Receive.isEnabled = false;
            index = -1;
        }

        public void setData(AttendanceChargeTable table, int index)
        {
            this.reset();
            if (table == null)
            {
                return;
            }
            this.index = index;
            allowReward = false;
            bool completed = false;
            // A missing or too-short pay_state leaves both flags false. For example, with "210",
            // index 0 is completed, index 1 can be claimed and index 2 shows neither.
            if (!string.IsNullOrEmpty(AttendanceGlobals.attendanceInfo.pay_state) && index >= 0 && index < AttendanceGlobals.attendanceInfo.pay_state.Length)
            {
                if (AttendanceGlobals.attendanceInfo.pay_state[index] == '1')
                {
                    allowReward = true;
                }
                else if (AttendanceGlobals.attendanceInfo.pay_state[index] == '2')
                {
                    completed = true;
                }
            }
            __UI_Button_Receive.isEnabled = allowReward;
            __UI_Completed.SetActive(completed);

            // For example, month 3 and day 7 become "03/07".
            __UI_Label_Date.text = string.Format("{0:00}/{1:00}", table.month, table.day);

            RewardTable rewardTable = RewardTable.Get(table.rewardID);
            if (rewardTable != null)
            {
                // The slot array must hold at least five slots.
                setReward(__UI_RewardSlotArray[0], rewardTable.reward01Type.ToEnum<GameResourceType>(), rewardTable.reward01Num);
                setReward(__UI_RewardSlotArray[1], rewardTable.reward02Type.ToEnum<GameResourceType>(), rewardTable.reward02Num);
                setReward(__UI_RewardSlotArray[2], rewardTable.reward03Type.ToEnum<GameResourceType>(), rewardTable.reward03Num);
                setReward(__UI_RewardSlotArray[3], rewardTable.reward04Type.ToEnum<GameResourceType>(), rewardTable.reward04Num);
                setReward(__UI_RewardSlotArray[4], rewardTable.reward05Type.ToEnum<GameResourceType>(), rewardTable.reward05Num);
            }
        }

        private void setReward(RewardSlot rewardSlot, GameResourceType type, int value)
        {
            UIRewardData reward = SBBUIUtil.getReward(type, value, 1);
            // Slots with no reward data stay hidden, as reset left them.
            if (reward.dataExist)
            {
                rewardSlot.SetReward(reward);
                rewardSlot.gameObject.SetActive(true);
            }
        }
    }
}
