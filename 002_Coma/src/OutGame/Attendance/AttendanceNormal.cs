/*
 * Fills a grid of attendance item widgets from the attendance table and marks the first mon_cnt
 * entries as completed. Start collects the items, subscribes to the info-changed event and does
 * the first fill, and each later event refills the whole grid.
 */
using UnityEngine;

using Coma.Data;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;

namespace Coma.OutGame.Attendance {
    public class AttendanceNormal : ZENMETORContainerBase {
        [Tooltip( "스크롤 뷰" )]
        public UIScrollView __UI_ScrollView;
        [Tooltip( "아이템 28개가 담겨있는 Grid" )]
        public UIGrid __UI_Grid;

        AttendanceItem[] itemArray;

        protected void Start() {
            itemArray = __UI_Grid.GetComponentsInChildren<AttendanceItem>();

            SBBUIScrollView.setScrollViewProps( __UI_ScrollView );

            EventManager.Add< Attendance_AttendanceInfoChanged > ( OnAttendanceInfoChanged );

            updateData();
        }

        private void updateData() {
            int checked_day = AttendanceGlobals.attendanceInfo.mon_cnt;

            int length1 = AttendanceTable.table.Count;
            int length2 = itemArray.Length;

            // Slots past the end of the table are reset instead of filled, so a table shorter than
            // the grid leaves the trailing slots blank; with mon_cnt 3, indices 0 to 2 are
            // completed and index 3 onward are not.
            for( int i = 0; i < length2; ++i) {
                if( i < length1 ) {
                    itemArray[ i ].setData( AttendanceTable.table[ i ] );
                    itemArray[ i ].isCompleted = ( i < checked_day );
                }
                else {
                    itemArray[ i ].reset();
                }
            }
        }

        private void OnAttendanceInfoChanged( Attendance_AttendanceInfoChanged e ) {
            updateData();
        }
    }
}
