/*
 * Popup that lets the player pick one of three interval-hour types before sending a master, given
 * by friend ID, master ID and index, on a warrior perform. Initialize wires the buttons and the
 * three HourChoiceItem entries once, then waits for WarriorPerform_HourChoiceOpen. Each open event
 * goes through _Show, which stores the three IDs, fills the items with the master's level and
 * resets the choice to type 1. OK sends the chosen type through WarriorPerformUILogic and closes,
 * while Cancel only closes.
 */
namespace Coma.OutGame.WarriorPerform
{
    using UnityEngine;

    public class HourChoice : PopupBase
    {
        private const int TYPE_COUNT = 3;
        [Tooltip("제목 텍스트")]
        public UILabel __UI_Label_Title;
        [Tooltip("무사 수행 보내기 타입 (3개)")]
        public HourChoiceItem[] __UI_MasterSendTypeArray;
        [Tooltip("확인 버튼")]
        public UIButton __UI_Button_OK;
        [Tooltip("취소 버튼")]
        public UIButton __UI_Button_Cancel;
        /// <summary>
        /// All three stay -1 until _Show finds the master, and OK treats any -1 as nothing to send.
        /// </summary>
        private int masterID = -1;
        private long friendID = -1;
        private int index = -1;
        private CommonDataClass.GlobalValueType selectedTypeIntervalHour;

        public override void Initialize(bool isAdditiveUI = false)
        {
            EventDelegate.Add(__UI_Button_OK.onClick, new EventDelegate.Callback(() =>
            {
                if (this.friendID == -1 || this.masterID == -1 || index == -1)
                {
                    this.Close();
                    return;
                }

                // The request takes the hour type as an int, so the enum is converted first; the
                // popup closes right after sending without waiting for a reply.
                WarriorPerformUILogic.Request_SendWarriorPerform(friendID, masterID, index, WarriorPerformGlobals.convertHourEnumToInt(selectedTypeIntervalHour));
                this.Close();
            }));
            EventDelegate.Add(__UI_Button_Cancel.onClick, new EventDelegate.Callback(() =>
            {
                this.Close();
            }));

            var slot = new CommonDataClass.GlobalValueType[] {
                CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR,
                CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR,
                CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR,
            };

            for (var i = 0; i < TYPE_COUNT; ++i)
            {
                __UI_MasterSendTypeArray[i].setType(slot[i]);

                // The loop variable is shared by every closure, so without this copy each callback
                // would read i after the loop ends, 3, and index past the array; this local also
                // hides the index field.
                var index = i;
                EventDelegate.Add(__UI_MasterSendTypeArray[i].getButton().onClick, new EventDelegate.Callback(() =>
                {
                    this.selectType(this.__UI_MasterSendTypeArray[index].typeIntervalHour);
                }));
            }

            EventManager.Add<UILogicEvent.WarriorPerform_HourChoiceOpen>(this.OnHourChoiceOpen);

            // Activating once lets Unity run Awake on the popup before it is hidden until an open
            // event.
            base.gameObject.SetActive(true);
            base.gameObject.SetActive(false);
        }
        private void selectType(CommonDataClass.GlobalValueType typeIntervalHour)
        {
            if (WarriorPerformGlobals.isValidTypeIntervalHour((int)typeIntervalHour))
            {
                this.selectedTypeIntervalHour = typeIntervalHour;
            }
            else
            {
                // Any value that fails the check falls back to type 1.
                this.selectedTypeIntervalHour = CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR;
            }

            for (var i = 0; i < TYPE_COUNT; ++i)
            {
                this.__UI_MasterSendTypeArray[i].selected = (__UI_MasterSendTypeArray[i].typeIntervalHour == this.selectedTypeIntervalHour);
            }
        }

        private void _Show(long friendID, int masterID, int index)
        {
            // Cleared first so that a failed master lookup leaves the popup unshown and its OK
            // path doing nothing.
            this.friendID = -1;
            this.masterID = -1;
            this.index = -1;

            var master = Coma.Data.DataManager.Instance.FindMaster(masterID);
            if (master == null)
            {
                return;
            }

            this.friendID = friendID;
            this.masterID = masterID;
            this.index = index;
            var masterLevel = master.lv;

            for (var i = 0; i < TYPE_COUNT; ++i)
            {
                this.__UI_MasterSendTypeArray[i].setData(masterLevel);
            }

            this.selectType(CommonDataClass.GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR);
            this.Show(null);
        }

        private void OnHourChoiceOpen(UILogicEvent.WarriorPerform_HourChoiceOpen e)
        {
            this._Show(e.friendID, e.masterID, e.index);
        }
    }
}
