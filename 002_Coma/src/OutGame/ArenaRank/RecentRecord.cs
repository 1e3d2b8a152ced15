/*
 * Popup listing recent arena matches. The stored record list is a semicolon-separated string; each
 * open splits it, reverses it and sets the scroll view count. The scroll view then calls
 * onInitializeItem to fill each row from this list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Coma.UI.Component;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class RecentRecord : PopupBase
	{
		[Tooltip("제목")] public UILabel __UI_Label_Title;
		[Tooltip("목록")] public SBBUIScrollView __UI_ScrollView;
		[Tooltip("확인 버튼")] public UIButton __UI_Button_OK;

		List<string> dataList;


		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.ArenaRank_RecentRecordOpen>(e =>
			{
				updateData();
				Show();
			});
            
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			__UI_ScrollView.onInitializeItem = onInitializeItem;

			ZENMETORTextUtil.localize(__UI_Label_Title, "UI.ArenaRank.RecentRecord.Title");
			EventDelegate.Add(__UI_Button_OK.onClick, () => { Close(); });
		}

		void updateData()
		{
			if (string.IsNullOrEmpty(Singleton<Data.DataManager>.Instance.rankingWarInfo.rw_list))
			{
				dataList = null;
				__UI_ScrollView.SetDataCount(0);
			}
			else
			{
				// Reversed so the last entry in the string appears first, e.g. "A;B;C" lists C, B,
				// A.
				dataList = new List<string>(Singleton<Data.DataManager>.Instance.rankingWarInfo.rw_list.Split(';'));
				dataList.Reverse();
				__UI_ScrollView.SetDataCount(dataList.Count);
			}
		}

		void onInitializeItem(GameObject go, int index)
		{
			// Index -1 passes null, which leaves the row blank.
			go.GetComponent<RecentRecordListItem>().setData(index == -1 ? null : dataList[index]);
		}
	}
}
