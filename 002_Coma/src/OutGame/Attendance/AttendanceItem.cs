/*
 * Displays one attendance calendar cell through write-only properties. Each property checks its
 * target for null, so an unassigned reference is simply skipped. setData resets the cell, sets the
 * day, and shows the VIP badge in place of the day object when vIPLevel is positive. It then puts
 * the first reward into the slot.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 출석부 항목
    /// </summary>
    public class AttendanceItem : MonoBehaviour
    {
        /// <summary>
        /// 보상 받기까지 완료되었을 때 표시할 객체
        /// </summary>
        [SerializeField, Tooltip("보상 받기까지 완료되었을 때 표시할 객체")]
        public GameObject __UI_Completed;

        /// <summary>
        /// 날짜 텍스트
        /// </summary>
        [SerializeField, Tooltip("날짜 텍스트")]
        public UILabel __UI_Label_Day;

        /// <summary>
        /// 날짜 전체
        /// </summary>
        [SerializeField, Tooltip("날짜 전체")]
        public GameObject __UI_GameObject_Day;

        /// <summary>
        /// VIP 텍스트
        /// </summary>
        [SerializeField, Tooltip("VIP 텍스트")]
        public UILabel __UI_Label_VIP;

        /// <summary>
        /// VIP 전체
        /// </summary>
        [SerializeField, Tooltip("VIP 전체")]
        public GameObject __UI_GameObject_VIP;

        /// <summary>
        /// 보상 슬롯
        /// </summary>
        [SerializeField, Tooltip("보상 슬롯")]
        public RewardSlot rewardSlot;

        /// <summary>
        /// Shows or hides the completed marker when one is assigned.
        /// </summary>
        public bool isCompleted
        {
            set
            {
                if (__UI_Completed != null)
                {
                    __UI_Completed.SetActive(value);
                }
            }
        }

        /// <summary>
        /// A positive value shows its number, so 5 becomes "5"; zero or negative blanks the label.
        /// </summary>
        public int day
        {
            set
            {
                if (__UI_Label_Day != null)
                {
                    if (value > 0)
                    {
                        __UI_Label_Day.text = value.ToString();
                    }
                    else
                    {
                        __UI_Label_Day.text = string.Empty;
                    }
                }
            }
        }

        public bool dayVisible
        {
            set
            {
                if (__UI_GameObject_Day != null)
                {
                    __UI_GameObject_Day.SetActive(value);
                }
            }
        }

        /// <summary>
        /// A positive level is localized through the UI.VIP.Level key; other values are passed to
        /// localize with a null key.
        /// </summary>
        public int vip
        {
            set
            {
                if (__UI_Label_VIP != null)
                {
                    if (value > 0)
                    {
                        ZENMETORTextUtil.localize(__UI_Label_VIP, "UI.VIP.Level", value);
                    }
                    else
                    {
                        ZENMETORTextUtil.localize(__UI_Label_VIP, (string)null);
                    }
                }
            }
        }

        public bool vipVisible
        {
            set
            {
                if (__UI_GameObject_VIP != null)
                {
                    __UI_GameObject_VIP.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Clears markers, day and VIP, but leaves rewardSlot untouched, unlike
        /// AttendanceItem2.reset.
        /// </summary>
        public void reset()
        {
            isCompleted = false;
            day = 0;
            dayVisible = false;
            vip = 0;
            vipVisible = false;
        }

        public void setData(AttendanceTable attendanceTable)
        {
            reset();

            // The day text is written even for a VIP row, though its object is then hidden in
            // favour of the VIP badge.
            day = attendanceTable.day;
            if (attendanceTable.vIPLevel > 0)
            {
                vip = attendanceTable.vIPLevel;
                vipVisible = true;
                dayVisible = false;
            }
            else
            {
                vip = 0;
                vipVisible = false;
                dayVisible = true;
            }
            // Without a reward row, the slot keeps whatever reward it showed before, because reset
            // does not clear it.
            var rewardData = RewardTable.Get(attendanceTable.rewardID);
            if (rewardData != null)
            {
                setReward(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward01Type), rewardData.reward01Num);
            }
        }

        /// <summary>
        /// 보상 정보 설정
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void setReward(GameResourceType type, int value)
        {
            // Passes the type and amount to the slot unchanged.
            rewardSlot.SetReward(type, value);
        }
    }
}
