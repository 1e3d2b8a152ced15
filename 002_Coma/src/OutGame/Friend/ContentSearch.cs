/*
 * Lists accounts the player can send friend requests to. The list is either the recommendations
 * from a full refresh, filtered down, or the single result of a name search. OnSearch picks
 * between a full friend-info request and a name lookup. The replies arrive as Friend_Refresh or
 * Friend_FindFriendSuccess, and both end in setData. After a friend request succeeds, that account
 * is removed. Unlike the request tabs, this list has no sorting and no count label.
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
	public class ContentSearch : ZENMETORContainerBase
	{
		[Tooltip("목록")]
		public SBBUIScrollView __UI_ScrollView;
		[Tooltip("검색어 입력")]
		public UIInput __UI_input_search;

		private List<DC_SIMPLE_ACCOUNT> dataList;

		public override void Initialize (bool isAdditiveUI = false)
		{
			__UI_ScrollView.onInitializeItem = onInitializeItem;

			EventManager.Add<Friend_Refresh>(OnRefresh);
			EventManager.Add<Friend_RefreshFriendList>(OnRefreshFriendList);
			EventManager.Add<Friend_FindFriendSuccess>(OnFindFriendSuccess);
			EventManager.Add<Friend_AskToBeFriend>(OnAskToBeFriend);
		}

		private void Start()
		{
			ZENMETORTextUtil.localizeDefaultText(__UI_input_search, "UI.Friend.Search.Input");
			// Each change replaces the typed text with the result of UnicodeRange.Check on it.
			EventDelegate.Add(__UI_input_search.onChange,
					() => __UI_input_search.value = UnicodeRange.Check(__UI_input_search.value));
		}

		private void Reset()
		{
			setData(null);
		}

		private void setData(List<DC_SIMPLE_ACCOUNT> dataList)
		{
			if (dataList == null)
			{
				this.dataList = new List<DC_SIMPLE_ACCOUNT>();
			}
			else
			{
				this.dataList = dataList;
			}
			updateDataList();
		}

		private void filterData(
				List<DC_RECV_FRIEND_REQ> 	recv_friend_req_list,
				List<DC_SENT_FRIEND_REQ> 	sent_friend_req_list,
				List<DC_FRIEND> 			friend_list,
				List<DC_SIMPLE_ACCOUNT> 	recommend_friend_list)
		{
			// When there are no recommendations, the list is emptied rather than left as it was.
			if (recommend_friend_list == null || recommend_friend_list.Count == 0)
			{
				Reset();
				return;
			}

			// Removes the player's own account from the recommendations, then anyone who is
			// already a friend, already asked, or already asking. The event's list is changed in
			// place.
			removeDuplicatedItem(recommend_friend_list, DataManager.Instance.accountInfo.uid);
			friend_list.ForEach((x) => { removeDuplicatedItem(recommend_friend_list, x.f_uid); });
			sent_friend_req_list.ForEach((x) => { removeDuplicatedItem(recommend_friend_list, x.t_uid); });
			recv_friend_req_list.ForEach((x) =>  { removeDuplicatedItem(recommend_friend_list, x.from_uid); });
				
			setData(recommend_friend_list);
		}

		/// <summary>
		/// Removes only the first account with that uid, so a uid listed twice keeps its second
		/// entry.
		/// </summary>
		private void removeDuplicatedItem(List<DC_SIMPLE_ACCOUNT> list, long auid)
		{
			var index = list.FindIndex((x) => { return x.owner_uid == auid; });
			if (index != -1)
			{
				list.RemoveAt(index);
			}
		}

		private void convertDataOne(DC_SIMPLE_ACCOUNT simple_account)
		{
			if (simple_account == null)
			{
				setData(null);
				return;
			}

			// Finding the player's own account by name shows an empty result.
			if (simple_account.owner_uid == DataManager.Instance.accountInfo.uid)
			{
				setData(null);
				return;
			}

			List<DC_SIMPLE_ACCOUNT> list = new List<DC_SIMPLE_ACCOUNT>();
			list.Add(simple_account);
			setData(list);
		}

		private void updateDataList()
		{
			// Only the row count is pushed to the scroll view.
			__UI_ScrollView.SetDataCount(dataList.Count);
		}

		public void onInitializeItem(GameObject go, int index)
		{
			go.GetComponent<ContentSearchListItem>().SetData(index == -1 ? null : dataList[index]);
		}

		public void OnSearch()
		{
			// A blank term calls Request_GetFriendInfo, since three spaces, for example, trim to
			// an empty string. Any other term is looked up by name.
			string name = __UI_input_search.value.Trim();
			if (name == null || name.Length == 0)
			{
				FriendUILogic.Request_GetFriendInfo();
			}
			else
			{
				FriendUILogic.Request_FindFriend(name);
			}
		}

		private void OnRefresh(Friend_Refresh e)
		{
			filterData(e.recv_friend_req_list, e.sent_friend_req_list,
					e.friend_list, e.recommend_friend_list);
		}

		private void OnRefreshFriendList(Friend_RefreshFriendList e)
		{
			// Only refreshes the visible rows; dataList itself is unchanged.
			__UI_ScrollView.Refresh(true);
		}

		private void OnFindFriendSuccess(Friend_FindFriendSuccess e)
		{
			convertDataOne(e.simple_account);
		}

		private void OnAskToBeFriend(Friend_AskToBeFriend e)
		{
			if (dataList == null || dataList.Count == 0)
			{
				return;
			}

			// Once a request to an account succeeds, its row is removed by owner uid and the row
			// count is updated.
			int index = dataList.FindIndex((x) => {
				return x.owner_uid == e.t_auid;
				});
			if (index != -1)
			{
				dataList.RemoveAt(index);
				updateDataList();
			}
		}
	}
}
