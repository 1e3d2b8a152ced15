/*
 * Lists the current month's charge-attendance rows in a recycling scroll view. Start installs the
 * item callback, builds the list, sets the item count and subscribes to info changes. initDataList
 * takes the month from the account's local time and stores it in AttendanceGlobals. It then keeps
 * only that month's rows, sorted by day. An info change refreshes the visible items without
 * rebuilding the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.Data;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 출석부 충전
    /// </summary>
    public class AttendanceCharge : ZENMETORContainerBase
    {
        /// <summary>
        /// 목록
        /// </summary>
        [SerializeField, Tooltip("목록")]
        public UI.Component.SBBUIScrollView __UI_ScrollView;

        private List<AttendanceChargeTable> dataList;

        protected void Start()
        {
            __UI_ScrollView.onInitializeItem = onInitializeItem;
            updateData();
            EventManager.Add<UILogicEvent.Attendance_AttendanceInfoChanged>(OnAttendanceInfoChanged);
        }

        private void updateData()
        {
            initDataList();
            __UI_ScrollView.SetDataCount(dataList.Count);
        }

        private void initDataList()
        {
            var month = Singleton<Network.NetworkManager>.Instance.AccountLocalTime.Month;
            AttendanceGlobals.attendanceCharge_month = month;
            dataList = AttendanceChargeTable.FindAll(x => (x.month == month));
            dataList.Sort((x, y) => { return x.day.CompareTo(y.day); });
        }

        /// <summary>
        /// An index of -1 passes null data and -1 to the list item; any other index passes the
        /// matching row of the day-sorted list.
        /// </summary>
        void onInitializeItem(GameObject go, int index)
        {
            if (index == -1)
            {
                go.GetComponent<AttendanceChargeListItem>().setData(null, -1);
            }
            else
            {
                go.GetComponent<AttendanceChargeListItem>().setData(dataList[index], index);
            }
        }

        private void OnAttendanceInfoChanged(UILogicEvent.Attendance_AttendanceInfoChanged e)
        {
            __UI_ScrollView.Refresh(true);
        }
    }
}
