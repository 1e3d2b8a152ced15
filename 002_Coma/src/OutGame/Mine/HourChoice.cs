/*
 * Popup where the player picks one of up to three mine durations; on OK it sends the chosen row's
 * play time as a Mine_SendMasters event. Initialize subscribes to the open event. Start fills the
 * three slots from the first rows of MineTable and wires their buttons and OK/Cancel. selectedID
 * is the state the slots and OK share: selectType writes it and highlights the matching slot, and
 * OK looks it up in MineTable. Each open through the event resets the choice to the first table
 * row.
 */
using UnityEngine;
using Coma.Data;
using Coma.Utility;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mine
{
	public class HourChoice : PopupBase
    {
        /// <summary>
        /// Number of slots. __UI_MasterSendTypeArray must hold at least this many items, because
        /// Start and selectType index it up to this count.
        /// </summary>
        private const int TYPE_COUNT = 3;

        [Tooltip("제목 텍스트")]
        public UILabel __UI_Label_Title;

        [Tooltip("설명 텍스트")]
        public UILabel __UI_Label_Info;
        
        [Tooltip("무사 수행 보내기 타입 (3개)")]
		public HourChoiceItem[] __UI_MasterSendTypeArray;

		[Tooltip("확인 버튼")]
		public UIButton __UI_Button_OK;

		[Tooltip("취소 버튼")]
		public UIButton __UI_Button_Cancel;

        /// <summary>
        /// 0 means no valid choice, and OK then only closes. Otherwise it holds the MineTable ID of
        /// the slot picked last.
        /// </summary>
        private int selectedID;
        public override void Initialize(bool isAdditiveUI = false)
		{
            EventManager.Add<Mine_HourChoiceOpen>(OnHourChoiceOpen);

            // Activating once lets Unity run Awake, so the labels are localized. Deactivating
            // straight away keeps the popup hidden, and Start waits until it is first shown.
            gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Awake()
		{
			base.Awake();

		    __UI_Label_Title.localize("UI.Mine.SelectTime");
		    __UI_Label_Info.localize("UI.Mine.SelectTimeInfo");
		}

		protected override void Start()
        {
			base.Start ();

			EventDelegate.Add(__UI_Button_OK.onClick, () =>
				{
				    // Covers slots that never got a row, since their id stays at its default of 0.
				    if (selectedID == 0)
				    {
                        Close();
                        return;
				    }

				    // An ID missing from the table closes without sending anything.
				    var tMine = MineTable.Get(selectedID);
				    if (tMine == null)
				    {
				        Close();
				        return;
				    }

				    EventManager.Send(new Mine_SendMasters(tMine.playTime), false);
				    Close();
				});

		    EventDelegate.Add(__UI_Button_Cancel.onClick, Close);
            
            for (int i = 0; i < TYPE_COUNT; ++i)
            {
                // With fewer than three rows, the extra slots get null. They show empty and keep
                // id 0, so clicking one makes OK just close.
                if (i < MineTable.table.Count)
                {
                    __UI_MasterSendTypeArray[i].setData(MineTable.table[i]);
                }
                else
                {
                    __UI_MasterSendTypeArray[i].setData(null);
                }

			    // Copies i for the lambda. The for-loop variable is shared, so capturing it
			    // directly would make every handler read TYPE_COUNT.
			    int index = i;
                EventDelegate.Add(__UI_MasterSendTypeArray[i].getButton().onClick, () =>
                    {
                        // Reads the slot's id at click time rather than at wiring time.
                        selectType(__UI_MasterSendTypeArray[index].id);
                    });
            }

            selectDefault();
        }

        /// <summary>
        /// Marks every slot whose id equals the choice. For example, with rows 5 and 7 plus one
        /// empty slot, choosing 7 highlights only the second slot, but choosing 0 would highlight
        /// the empty one.
        /// </summary>
        private void selectType(int id)
        {
            selectedID = id;
            for (int i = 0; i < TYPE_COUNT; ++i)
            {
                __UI_MasterSendTypeArray[i].selected = (__UI_MasterSendTypeArray[i].id == selectedID);
            }
        }

        private void selectDefault()
        {
            // Indexes row 0, so MineTable.table must not be empty here; _Show checks this before
            // calling.
            selectType(MineTable.table[0].ID);
        }

        private void _Show()
        {
            // With an empty table the popup is not shown at all.
            if (MineTable.table.Count == 0) return;
            
            // Resets the choice on every open, so an earlier pick does not carry over.
            selectDefault();
            Show(null);
        }

        private void OnHourChoiceOpen(Mine_HourChoiceOpen e)
        {
            _Show();
        }
    } // class : HourChoice
} // namespace : Coma.OutGame.Mine
