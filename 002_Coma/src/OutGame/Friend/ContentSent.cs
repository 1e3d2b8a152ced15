/*
 * Shows the friend requests the player has sent, with a count label and sorting by name or time,
 * in the same way as the received-requests tab. Friend_Refresh replaces the list, and
 * Friend_DeleteAskToBeFriend removes the cancelled target. Every change goes through
 * updateDataList, which updates the count, resizes the scroll view and re-sorts. Unlike the
 * received tab, it never acknowledges a new-count marker.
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
	public class ContentSent : ZENMETORContainerBase
	{
		[Tooltip("목록")]
		public SBBUIScrollView __UI_ScrollView;
		[Tooltip("현재/최대")]
		public UILabel __UI_Label_Count;
		[Tooltip("안내")]
		public UILabel __UI_Label_Info;

		/// <summary>
		/// Holds the refresh event's list itself rather than a copy, so sorting and removals change
		/// that list.
		/// </summary>
		private List<DC_SENT_FRIEND_REQ> dataList;
		private ZENMETORSortState sortState;

		public override void Initialize (bool isAdditiveUI = false)
		{
			__UI_ScrollView.onInitializeItem = onInitializeItem;
			sortState = new ZENMETORSortState(ZENMETORSortState.SortType.Name, ZENMETORSortState.AscDesc.Asc);

			EventManager.Add<Friend_Refresh>(OnRefresh);
			EventManager.Add<Friend_RefreshFriendList>(OnRefreshFriendList);
			EventManager.Add<Friend_DeleteAskToBeFriend>(OnDeleteAskToBeFriend);
		}

		private void Start()
		{
			ZENMETORTextUtil.localize(__UI_Label_Info, "UI.Friend.SentInvitation.Info",
					1, GlobalValueTable.Get(9).valueNum);
		}

		private void Reset()
		{
			setData(null);
		}

		private void setData(List<DC_SENT_FRIEND_REQ> dataList)
		{
			if (dataList == null)
			{
				// A null list becomes an empty one so that the count and sort steps never see
				// null.
				this.dataList = new List<DC_SENT_FRIEND_REQ>();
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

			ZENMETORTextUtil.localize(__UI_Label_Count, "UI.Friend.SentInvitation.Count",
					dataCount, GlobalValueTable.Get(8).valueNum);
			__UI_ScrollView.SetDataCount(dataCount);
			// sort also refreshes the scroll view, so the rows are filled again in sorted order.
			sort();
		}

		public void onInitializeItem(GameObject go, int index)
		{
			go.GetComponent<ContentSentListItem>().SetData(index == -1 ? null : dataList[index]);
		}

		private void sort()
		{
			ZENMETORSortState.SortType sortType = sortState.sortType;
			// 1 keeps each comparison's natural sign and -1 reverses it.
			int ascDescFlag = (sortState.ascDesc == ZENMETORSortState.AscDesc.Asc ? 1 : -1);
			if (sortType == ZENMETORSortState.SortType.Name)
			{
				dataList.Sort(delegate(DC_SENT_FRIEND_REQ p1, DC_SENT_FRIEND_REQ p2) {
					return p1.t_n_name.CompareTo(p2.t_n_name) * ascDescFlag;
				});
			}
			else if (sortType == ZENMETORSortState.SortType.Time)
			{
				dataList.Sort(delegate(DC_SENT_FRIEND_REQ p1, DC_SENT_FRIEND_REQ p2) {
					// The extra minus makes Asc put the larger utime first. For utimes 50 and 80,
					// CompareTo gives -1, which is negated to 1, so 80 comes first.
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
			setData(e.sent_friend_req_list);
		}

		private void OnRefreshFriendList(Friend_RefreshFriendList e)
		{
			__UI_ScrollView.Refresh(true);
		}

		private void OnDeleteAskToBeFriend(Friend_DeleteAskToBeFriend e)
		{
			if (dataList == null || dataList.Count == 0)
			{
				return;
			}

			int index = dataList.FindIndex((x) => {
				// Matches by target uid. Only the first match is removed, and the count and sort
				// update only when a row was found.
				return x.t_uid == e.t_auid;
				});
			if (index != -1)
			{
				dataList.RemoveAt(index);
				updateDataList();
			}

		}
	}
}
