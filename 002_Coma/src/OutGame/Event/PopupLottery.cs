/*
 * Scratch-card popup with three slots. It subscribes to Event_LotteryPopUpOpen in Initialize; the
 * handler clears the slots, writes the prize from lotteryEvent's player data into each one and
 * shows the popup. Update then polls every frame until all three slots report enough cover
 * scratched off. doComplete then clears every cover, schedules Close after one second and sends a
 * cash acquire event for the same prize, and the done flag stops this repeating until the next
 * open.
 */
using CommonDataClass;
using UnityEngine;
using Coma.Data;
using Coma.Utility;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Event
{
	public class PopUpLottery : PopupBase
	{
		private const int SLOT_COUNT = 3;
	    [Tooltip("안내 텍스트")]                          public UILabel               __UI_Label_Info;
		[Tooltip("100% 당첨")]							public UILabel		__UI_Label_InfoText1;
		[Tooltip("복권 긁기")]							public UILabel		__UI_Label_InfoText2;
		[Tooltip("슬롯 (3개)")]							public PopUpLotterySlot[]		__UI_SlotArray;

		bool done;

		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<Event_LotteryPopUpOpen>(OnLotteryPopUpOpen);

			this.gameObject.SetActive(true);
			this.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			ZENMETORTextUtil.localize(__UI_Label_Info, "UI.Event.Lottery.PleaseScratch");
			ZENMETORTextUtil.localize(__UI_Label_InfoText1, "UI.Event.Lottery.InfoText1");
			ZENMETORTextUtil.localize(__UI_Label_InfoText2, "UI.Event.Lottery.InfoText2");
		}

		void Update()
		{
			if(done)
				return;

			// Returns on the first slot still covered, so completion needs all SLOT_COUNT slots;
			// __UI_SlotArray must hold at least three entries.
			for(int i = 0; i < SLOT_COUNT; i++)
			{
				if(!__UI_SlotArray[i].IsCompleted())
					return;
			}

			doComplete();
		}

		private void doComplete()
		{
			done = true;
			for(int i = 0; i < SLOT_COUNT; i++)
			{
				__UI_SlotArray[i].doComplete();
			}

			// Close is invoked by its name as a string, so renaming that method would stop the
			// delayed close without a compile error.
			Invoke("Close", 1.0f);

			EventManager.Send(ItemAcquire_Open.createInstanceCash(EventGlobals.allEventData.lotteryEvent.getMyData().peri));
		}

		private void reset()
		{
			for(int i = 0; i < SLOT_COUNT; i++)
			{
				__UI_SlotArray[i].Reset();
			}

			done = false;
		}

		private void OnLotteryPopUpOpen(Event_LotteryPopUpOpen e)
		{
			reset();

			// 데이터에 접근해 획득한 보상을 표시한다.
			int peri = EventGlobals.allEventData.lotteryEvent.getMyData().peri;

			for(int i = 0; i < SLOT_COUNT; i++)
			{
				__UI_SlotArray[i].SetValue(peri);
			}

			Show();
		}
	}
}
