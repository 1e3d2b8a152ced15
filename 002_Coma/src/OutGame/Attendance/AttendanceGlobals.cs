using UnityEngine;
using System;
using Coma.Data;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma.Utility;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 출석부 공용 변수
    /// </summary>
    public class AttendanceGlobals
    {
        /// <summary>
        /// -1 means not set yet; AttendanceCharge writes the month when its list is built.
        /// </summary>
        public static int attendanceCharge_month = -1;
        public static int attendanceCharge_day = -1;

        private static DC_ATTENDANCE_INFO _attendanceInfo = new DC_ATTENDANCE_INFO(0);
        public static DC_ATTENDANCE_INFO attendanceInfo { get { return _attendanceInfo; } }

        /// <summary>
        /// 서버에서 받은 월간 출석부 정보 설정
        /// </summary>
        /// <param name="token"></param>
        public static void setAttendanceInfo(JToken token)
        {
            // A null token keeps the previous info and sends no change event.
            if (token != null)
            {
                _attendanceInfo = token.ToObject<DC_ATTENDANCE_INFO>();
                EventManager.Send(new UILogicEvent.Attendance_AttendanceInfoChanged());
            }
        }

        /// <summary>
        /// 받지 않은 보상이 있는지?
        /// </summary>
        /// <returns>true : 받지 않음, false : 받음</returns>
        public static bool hasUnreceivedReward()
        {
            return hasRewardMonth();
        }

        /// <summary>
        /// 받지 않은 월간 보상이 있는지?
        /// </summary>
        /// <returns></returns>
        public static bool hasRewardMonth()
        {
            // reward_get equal to 1 means a monthly reward is waiting.
            return (_attendanceInfo.reward_get == 1);
        }

        /// <summary>
        /// 받지 않은 연속 보상이 있는지?
        /// </summary>
        /// <returns></returns>
        public static bool hasRewardContinue()
        {
            return hasRewardMonth();
        }

        /// <summary>
        /// 받지 않은 누적 보상이 있는지?
        /// </summary>
        /// <returns></returns>
        public static bool hasRewardAccumulation()
        {
            // True only on the exact day count that matches a goal.
            var data = AttendanceAccumulateTable.Find(x => (x.accumulateDay == attendanceInfo.accum_cnt));
            return (data != null);
        }

        /// <summary>
        /// 받지 않은 충전 보상이 있는지?
        /// </summary>
        /// <returns></returns>
        public static bool hasUnreceivedRewardCharge()
        {
            if (string.IsNullOrEmpty(_attendanceInfo.pay_state))
                return false;

            // pay_state is a character string; any '1' in it means a top-up reward is waiting.
            return (-1 != _attendanceInfo.pay_state.IndexOf('1'));
        }

        /// <summary>
        /// 오늘 출석했는지?
        /// </summary>
        /// <returns></returns>
        public static bool attendedToday()
        {
            return SBBUIUtil.IsInToday(_attendanceInfo.utime);
        }
    }
}
