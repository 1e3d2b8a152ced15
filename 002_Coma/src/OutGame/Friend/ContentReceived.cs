/*
 * Shows the friend requests the player has received, with a count label and sorting by name or
 * time. Friend events drive it: a Friend_Refresh replaces the whole list, and a
 * Request_AnswerToBeFriend removes the answered sender. Every change to the list goes through
 * updateDataList. It updates the count label, resizes the scroll view, re-sorts and refreshes the
 * rows, then may acknowledge the new-request marker. Rows are filled lazily through
 * onInitializeItem from dataList.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
using Coma.OutGame;
using Coma.Utility;
using Coma.Data;
using Coma.UI.Component;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Friend
{
	public class ContentReceived : ZENMETORContainerBase
	{
		[Tooltip("목록")]
		public SBBUIScrollView __UI_ScrollView;
		[Tooltip("현재/최대")]
		public UILabel __UI_Label_Count;
		[Tooltip("안내")]
		public UILabel __UI_Label_Info;

		/// <summary>
		/// Holds the requests in display order. It stays null until the first setData, which stores
		/// the event's list itself rather than a copy, so sorting and removals change that list.
		/// </summary>
		private List<DC_RECV_FRIEND_REQ> dataList;
		private ZENMETORSortState sortState;

		public override void Initialize (bool isAdditiveUI = false)
		{
			__UI_ScrollView.onInitializeItem = onInitializeItem;
			// The list starts sorted by name, ascending. The sort buttons change this through
			// toggleSort.
			sortState = new ZENMETORSortState(ZENMETORSortState.SortType.Name, ZENMETORSortState.AscDesc.Asc);

			EventManager.Add<Friend_Refresh>(OnRefresh);
			EventManager.Add<Friend_RefreshFriendList>(OnRefreshFriendList);
			EventManager.Add<Request_AnswerToBeFriend>(OnAnswerToBeFriend);
		}

		private void Start()
		{
			ZENMETORTextUtil.localize(__UI_Label_Info, "UI.Friend.ReceivedInvitation.Info",
					1, GlobalValueTable.Get(9).valueNum);
			checkNewCount();
		}

		private void checkNewCount()
		{
			// The marker is acknowledged only once a list has arrived and it is empty. In Start,
			// before any refresh, dataList is null, so nothing is acknowledged there.
			if (DataManager.Instance.newcntInfo.new_frd_req == 1 && dataList != null && dataList.Count == 0)
			{
				DataManager.Instance.AckNewCntInfo(AckNewCntInfoType.FRIEND_REQ);
			}
		}

		private void Reset()
		{
			setData(null);
		}

		private void setData(List<DC_RECV_FRIEND_REQ> dataList)
		{
			// A null list becomes an empty one so that updateDataList and sort never see null.
			if (dataList == null)
			{
				this.dataList = new List<DC_RECV_FRIEND_REQ>();
			}
			else
			{
				this.dataList = dataList;
			}
			updateDataList();
		}

		private void updateDataList()
		{
			int dataCount = dataList.Count;
			
			ZENMETORTextUtil.localize(__UI_Label_Count, "UI.Friend.ReceivedInvitation.Count",
					dataCount, GlobalValueTable.Get(8).valueNum);
			// The row count is set before sorting. sort then refreshes the scroll view so that the
			// rows are filled again in the new order.
			__UI_ScrollView.SetDataCount(dataCount);
			sort();

			checkNewCount();
		}

		public void onInitializeItem(GameObject go, int index)
		{
			// An index of -1 passes null, which clears the row.
			go.GetComponent<ContentReceivedListItem>().SetData(index == -1 ? null : dataList[index]);
		}

		private void sort()
		{
			ZENMETORSortState.SortType sortType = sortState.sortType;
			// The flag sets the comparer's sign: 1 keeps the natural order and -1 reverses it.
			int ascDescFlag = (sortState.ascDesc == ZENMETORSortState.AscDesc.Asc ? 1 : -1);
			if (sortType == ZENMETORSortState.SortType.Name)
			{
				dataList.Sort(delegate(DC_RECV_FRIEND_REQ p1, DC_RECV_FRIEND_REQ p2) {
					return p1.from_n_name.CompareTo(p2.from_n_name) * ascDescFlag;
				});
			}
			else if (sortType == ZENMETORSortState.SortType.Time)
			{
				dataList.Sort(delegate(DC_RECV_FRIEND_REQ p1, DC_RECV_FRIEND_REQ p2) {
					// Time is negated once more, so Asc puts the larger utime first. For utimes
					// 100 and 200, CompareTo gives -1, and multiplying by -1 gives 1, so 200 comes
					// before 100.
					return p1.utime.CompareTo(p2.utime) * -ascDescFlag;
				});
			}
			__UI_ScrollView.Refresh(true);
		}

		public void OnSortByName()
		{
			sortState.toggleSort(ZENMETORSortState.SortType.Name);
			sort();
		}

		public void OnSortByTime()
		{
			sortState.toggleSort(ZENMETORSortState.SortType.Time);
			sort();
		}

		private void OnRefresh(Friend_Refresh e)
		{
			setData(e.recv_friend_req_list);
		}

		private void OnRefreshFriendList(Friend_RefreshFriendList e)
		{
			__UI_ScrollView.Refresh(true);
		}

		private void OnAnswerToBeFriend(Request_AnswerToBeFriend e)
		{
			if (dataList == null || dataList.Count == 0)
			{
				return;
			}

			// Matches the sender's uid against the answered account. Only the first match is
			// removed, and updateDataList runs only when a row was removed, which also re-runs the
			// marker check.
			int index = dataList.FindIndex((x) => {
				return x.from_uid == e.t_auid;
				});
			if (index != -1)
			{
				dataList.RemoveAt(index);
				updateDataList();
			}
		}
	}
}
