/*
 * Shows progress toward the next accumulated-attendance milestone and that milestone's rewards in
 * four item slots. Awake localizes the title, clears the view and subscribes to info changes.
 * Start and every change event then call updateData. It picks the first table row whose
 * accumulateDay exceeds accum_cnt, falling back to the last row once all are reached.
 */
using UnityEngine;
using Coma.Game.GUI;
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 출석부 누적 보상 정보
    /// </summary>
    public class AttendanceAccumulation : ZENMETORContainerBase
    {
        /// <summary>
        /// 제목
        /// </summary>
        [SerializeField, Tooltip("제목")]
        public UILabel __UI_Label_Title;

        /// <summary>
        /// 내용
        /// </summary>
        [SerializeField, Tooltip("내용")]
        public UILabel __UI_Label_Content;

        /// <summary>
        /// 아이템 (4개)
        /// </summary>
        [SerializeField, Tooltip("아이템 (4개)")]
        public AttendanceItem2[] __UI_ItemArray;
        

        private void Awake()
        {
            ZENMETORTextUtil.localize(__UI_Label_Title, "UI.Attendance.Main.Accumulation.Title");
            reset();
            EventManager.Add<UILogicEvent.Attendance_AttendanceInfoChanged>(OnAttendanceInfoChanged);
        }

        private void Start()
        {
            updateData();
        }

        /// <summary>
        /// Sets the counter to "0/0" and resets every item. AttendanceItem2.reset also deactivates
        /// each item, so slots stay hidden unless updateData fills them.
        /// </summary>
        public void reset()
        {
            __UI_Label_Content.text = "0/0";
            for (int i = 0, length = __UI_ItemArray.Length; i < length; ++i)
            {
                __UI_ItemArray[i].reset();
            }
        }

        private void updateData()
        {
            reset();

            // With an empty table the reset state stays as it is. This check also keeps the
            // last-row fallback from indexing at -1.
            if (AttendanceAccumulateTable.table.Count == 0)
                return;

            // Find returns the first match in table order. For example, with rows 7, 14 and 28 and
            // accum_cnt 10, row 14 is chosen and "10/14" is shown. With accum_cnt 30 nothing
            // matches, so row 28 is used and "30/28" is shown.
            var accumulateData = AttendanceAccumulateTable.Find(x => (x.accumulateDay > AttendanceGlobals.attendanceInfo.accum_cnt));
            if (accumulateData == null)
            {
                accumulateData = AttendanceAccumulateTable.table[AttendanceAccumulateTable.table.Count - 1];
            }

            if (accumulateData != null)
            {
                __UI_Label_Content.text = string.Format("{0}/{1}", AttendanceGlobals.attendanceInfo.accum_cnt, accumulateData.accumulateDay);

                var rewardData = RewardTable.Get(accumulateData.rewardID);
                if (rewardData != null)
                {
                    // A row found by Find always has accumulateDay above accum_cnt, so isCompleted
                    // can be true only in the last-row fallback.
                    bool isCompleted = AttendanceGlobals.attendanceInfo.accum_cnt >= accumulateData.accumulateDay;
                    // Fills slots 0 to 3 from the reward row's four type and amount pairs. setData
                    // keeps a slot hidden when SBBUIUtil.getReward reports no data for its reward.
                    __UI_ItemArray[0].setData(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward01Type), rewardData.reward01Num, isCompleted);
                    __UI_ItemArray[1].setData(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward02Type), rewardData.reward02Num, isCompleted);
                    __UI_ItemArray[2].setData(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward03Type), rewardData.reward03Num, isCompleted);
                    __UI_ItemArray[3].setData(EnumExtensions.ToEnum<GameResourceType>(rewardData.reward04Type), rewardData.reward04Num, isCompleted);
                }
            }
        }

        private void OnAttendanceInfoChanged(UILogicEvent.Attendance_AttendanceInfoChanged e)
        {
            updateData();
        }
    }
}
