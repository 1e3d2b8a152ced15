/*
 * Lists the characters still mining with their remaining time and offers give-up and paid
 * quick-finish buttons. Mine passes in its MinerState list and the two request callbacks, and
 * calls Refresh each second so the rows redraw from the shared objects.
 */
using UnityEngine;
using System;
using Coma.Data;
using Coma.Network;
using Coma.Utility;
using Coma.OutGame.Event;
using Coma.OutGame;
using System.Collections.Generic;
using Coma.UI.Component;

namespace Coma.OutGame.Mine
{
	public class MineInfoPopup : PopupBase {

		#region Inspector
		[Serializable]
		public struct Attributes
		{
			public SBBUIScrollView scrollview;
			public UILabel UILabel_cash;
		}
		public Attributes attributes;
		#endregion

		/// <summary>
		/// Invoked with the character sid when the player confirms a give-up or a quick finish.
		/// </summary>
		System.Action<int> cancelCallback;
		System.Action<int> cashFinishCallback;

		List<Mine.MinerState> list;

		protected override void Start()
		{
			base.Start();
			attributes.scrollview.onInitializeItem = OnInitializeItem; 
		}

		/// <summary>
		/// The counter shows qc_cm_amount only when qc_cm_time falls on today, and 0 otherwise. The
		/// list is copied before finished entries are dropped, so Mine's own list stays intact.
		/// </summary>
		public void Show(List<Mine.MinerState> list, System.Action<int> cancel, System.Action<int> cashFinish)
		{
			int cnt = 0;
			if(Coma.Utility.SBBUIUtil.IsInToday(Singleton<Coma.Data.DataManager>.Instance.mineJewelInfo.qc_cm_time)){
				cnt = Singleton<Coma.Data.DataManager>.Instance.mineJewelInfo.qc_cm_amount;
			}
			int max = (int)Coma.Data.GlobalValueTable.Get(98).valueNum;
			ZENMETORTextUtil.localize(attributes.UILabel_cash, "UI.Mine.CashConsume.Description", cnt, max);
			
			this.list = new List<Mine.MinerState>(list);
			this.list.RemoveAll(e => e.remainSec == 0);

			cancelCallback = cancel;
			cashFinishCallback = cashFinish;

			attributes.scrollview.SetDataCount(this.list.Count);
			attributes.scrollview.scrollToIndex(0);

			base.Show();
		}

		/// <summary>
		/// Rows under a minute show minutes and seconds; longer ones show minutes to one decimal,
		/// for example 150 s as 2.5. Entries that reach 0 after Show stay in the copy, so their
		/// give-up button is hidden.
		/// </summary>
		void OnInitializeItem(GameObject go, int index)
		{
			Mine.MinerState item = list[index];
			float remainMin = item.remainSec / 60f;
			string remainMinString = remainMin.ToString("0.0");
			go.name = item.sid.ToString();

			go.transform.SetChildSpriteName("Face/Texture", System.IO.Path.GetFileName(Master.Get(item.sid).icon), true);

			if((int)(item.remainSec/60f) == 0)
			{
				ZENMETORTextUtil.localize(go.transform, "Time/Label", "UI.Common.Time.MinSec", 0, item.remainSec);
			}
			else
				ZENMETORTextUtil.localize(go.transform, "Time/Label", "UI.Mine.Minute", remainMinString);

			UIButton button = go.transform.FindComponent<UIButton>("Giveup", true);
			if(item.remainSec == 0)
			{
				button.gameObject.SetActive(false);
			}
			else
			{
				button.gameObject.SetActive(true);
				EventDelegate.Set(button.onClick, 
					delegate
					{
						EventManager.Send<ShowMessage>(new ShowMessage(Localization.Format("UI.Mine.GiveUp.Msg", remainMinString), 
						MessageBox.Type.YESNO, delegate(bool yes) {
							if(yes)
								cancelCallback.Invoke(item.sid);
						// The popup closes whether or not the player confirms.
						Close();
						}));
					}
				);
			}

			button = go.transform.FindComponent<UIButton>("Fast", true);
			// Quick finish is hidden under 60 s. The quoted cost is whole minutes times
			// immediateEndCost, so 150 s at cost 2 gives 2 × 2 = 4.
			if(item.remainSec < 60)
			{
				button.gameObject.SetActive(false);
			}
			else
			{
				button.gameObject.SetActive(true);
				EventDelegate.Set(button.onClick, 
					delegate
					{
						int min = (int)remainMin;
						int coolTime = min * item.immediateEndCost;
						EventManager.Send<ShowMessage>(new ShowMessage(Localization.Format("UI.Mine.Skip.Msg", coolTime ,remainMinString), MessageBox.Type.YESNO, delegate(bool yes) {
							if(yes)
								cashFinishCallback.Invoke(item.sid);
						Close();
						}));
					}
				);
			}
		}

		public void Refresh()
		{
			attributes.scrollview.Refresh(true);
		}
	}
}
