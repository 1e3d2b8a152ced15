/*
 * Shows up to seven consecutive-attendance rewards. Awake numbers the items 1 to 7, makes their
 * day labels visible, then fills them. updateData marks the first |cont_cnt| items as completed
 * and shows each item's first reward. It runs again on every attendance-info change.
 */
using UnityEngine;
using Coma.Game.GUI;
using Coma.Data;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 연속 출석 보상 정보
    /// </summary>
    public class AttendanceContinuous : ZENMETORContainerBase
    {
        /// <summary>
        /// 아이템 (7개)
        /// </summary>
        [SerializeField, Tooltip("아이템 (7개)")]
        public AttendanceItem2[] __UI_ItemArray;
        /// <summary>
        /// The loops index __UI_ItemArray from 0 to 6 by this count.
        /// </summary>
        private const int ITEM_COUNT = 7;


        private void Awake()
        {
            reset();
            EventManager.Add<UILogicEvent.Attendance_AttendanceInfoChanged>(OnAttendanceInfoChanged);

            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                __UI_ItemArray[i].reset();
                // AttendanceItem2.reset does not clear the day label or its visibility, so the
                // numbers set here survive the reset inside updateData.
                __UI_ItemArray[i].day = i + 1;
                __UI_ItemArray[i].dayVisible = true;
            }
            updateData();
        }

        public void reset()
        {
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                __UI_ItemArray[i].reset();
            }
        }

        private void updateData()
        {
            reset();
            var attendCnt = AttendanceGlobals.attendanceInfo.cont_cnt;
            // The sign is dropped, so -3 and 3 both mark items 0, 1 and 2 as completed.
            if (attendCnt < 0)
                attendCnt = -attendCnt;

            var dataCnt = AttendanceConsecutivelyTable.table.Count;
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                // Items beyond the table's row count, or without a reward row, stay hidden after
                // reset; only each row's first reward is shown.
                if (i < dataCnt)
                {
                    var attendanceData = AttendanceConsecutivelyTable.table[i];
                    var rewardData = RewardTable.Get(attendanceData.rewardID);
                    if (rewardData != null)
                    {
                        __UI_ItemArray[i].setData(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward01Type), rewardData.reward01Num, i < attendCnt);
                    }
                }
            }
        }

        private void OnAttendanceInfoChanged(UILogicEvent.Attendance_AttendanceInfoChanged e)
        {
            updateData();
        }
    }
}
