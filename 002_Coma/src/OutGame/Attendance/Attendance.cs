/*
 * Shows the attendance popup. Initialize subscribes Attendance_Open so the popup can be shown on
 * demand, and either shows it at once or leaves it hidden when added additively. Start wires the
 * reward check to the attendance-check request's callback and refreshes the charge-tab alarm
 * whenever attendance info changes. It also sends TutorialTitleFinished.
 */
using UnityEngine;
using Coma.Data;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Attendance
{
    using Action = System.Action;
    /// <summary>
    /// 출석부
    /// </summary>
    public class Attendance : PopupBase
    {
        /// <summary>
        /// 닫기 버튼
        /// </summary>
        [SerializeField, Tooltip("닫기 버튼")]
        public UIButton __UI_Button_Close;
        [SerializeField, Tooltip("충전 탭 버튼")]
        public UIButton __UI_Button_TabCharge;

        public override void Initialize(bool isAdditiveUI = false)
        {
            EventManager.Add<UILogicEvent.Attendance_Open>(OnOpen);

            // Switching the object on and then off leaves it hidden, but the first activation lets
            // Unity run Awake, so the close button is wired before Attendance_Open shows the
            // popup.
            if (isAdditiveUI)
            {
                this.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
            }
            else
            {
                _Show();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            EventDelegate.Add(__UI_Button_Close.onClick, () => { Close(); });
        }

        protected override void Start()
        {
            base.Start();

            // checkReward runs only from the request's completion callback, not directly in Start.
            AttendanceUILogic.Request_CheckAttendance(() => { checkReward(); });
 
            EventManager.Add<UILogicEvent.Attendance_AttendanceInfoChanged>(OnAttendanceInfoChanged);
            updateTabButtons();

            // 튜토리얼 상태
            EventManager.Send(new Event.TutorialTitleFinished());
        }

        void _Show()
        {
            Show(null);
        }

        private void updateTabButtons()
        {
            // The alarm child is shown when pay_state contains any '1' character, as
            // AttendanceGlobals.hasUnreceivedRewardCharge tests.
            __UI_Button_TabCharge.transform.SetChildActive("alarm", AttendanceGlobals.hasUnreceivedRewardCharge());
        }

        void checkReward()
        {
            if (AttendanceGlobals.hasUnreceivedReward())
            {
                // A negative cont_cnt prompts a yes/no question whose count is its magnitude. For
                // example, -3 shows 3, along with the PriceTable price, or 0 when no row is found.
                // The answer is passed to Request_GetAttendanceReward. A value of zero or above
                // requests the reward with no prompt.
                if (AttendanceGlobals.attendanceInfo.cont_cnt < 0)
                {
                    var price = PriceTable.Get((int)GlobalValueTable.Get(27).valueNum);
                    var msg = Localization.Format("UI.Attendance.Continue.Question", (-AttendanceGlobals.attendanceInfo.cont_cnt), (price == null) ? 0 : price.price01Num);
                    SceneBase.ShowMessage(msg, MessageBox.Type.YESNO, (result) => { AttendanceUILogic.Request_GetAttendanceReward(result); });
                }
                else
                {
                    AttendanceUILogic.Request_GetAttendanceReward();
                }
            }
        }

        private void OnOpen(UILogicEvent.Attendance_Open e)
        {
            _Show();
        }

        private void OnAttendanceInfoChanged(UILogicEvent.Attendance_AttendanceInfoChanged e)
        {
            updateTabButtons();
        }

    }
}
