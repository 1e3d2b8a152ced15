/*
 * Shows the player's friend list in a scroll view with a count label, a send-points-to-all action
 * and name or time sorting. Initialize hooks the scroll view's item callback and subscribes to the
 * friend events. A refresh event replaces the list through setData, which sets the count label and
 * the item count, then sorts and redraws. A delete event removes one entry and runs the same
 * update. The sort buttons change the shared sortState and re-sort the same dataList that the item
 * callback reads by index.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Data;
using Coma.Network;

namespace Coma.OutGame.Friend
{
	public class ContentFriend : ZENMETORContainerBase
	{
		[Tooltip("목록")]
		public UI.Component.SBBUIScrollView __UI_ScrollView;
		[Tooltip("현재 친구/최대 친구")]
		public UILabel __UI_Label_Count;
		[Tooltip("친구 삭제 안내")]
		public UILabel __UI_Label_Info;

		/// <summary>
		/// The list the scroll view reads by index; setData may replace it with the caller's own
		/// list object, so later sorts and removals change that object.
		/// </summary>
		List<CommonDataClass.DC_FRIEND> dataList = new List<CommonDataClass.DC_FRIEND>();
		/// <summary>
		/// Current sort key and direction. Initialize sets it to name ascending, and the sort
		/// buttons toggle it.
		/// </summary>
		ZENMETORSortState sortState;


		/// <summary>
		/// Must run before any friend event or scroll callback, since those use sortState and the
		/// item callback set here.
		/// </summary>
		public override void Initialize(bool isAdditiveUI = false)
		{
			__UI_ScrollView.onInitializeItem = onInitializeItem;

			sortState = new ZENMETORSortState(ZENMETORSortState.SortType.Name, ZENMETORSortState.AscDesc.Asc);

			EventManager.Add<Friend_Refresh>(OnRefresh);
			EventManager.Add<Friend_RefreshFriendList>(OnRefreshFriendList);
			EventManager.Add<Friend_DeleteFriendSuccess>(OnDeleteFriendSuccess);
			EventManager.Add<Friend_SendFriendPointSuccess>(OnSendFriendPointSuccess);
		}

		void Start ()
		{
			ZENMETORTextUtil.localize(__UI_Label_Info, "UI.Friend.Friend.Info", 1, GlobalValueTable.Get(7).valueNum);
		}

		/// <summary>
		/// Unity calls Reset in the editor. Passing null leaves an empty list and a count of zero.
		/// </summary>
		void Reset()
		{
			setData(null);
		}

		void setData(List<CommonDataClass.DC_FRIEND> dataList)
		{
			// Null becomes an empty list, so Count and the sort never meet a null list.
			if (dataList == null)
			{
				this.dataList = new List<CommonDataClass.DC_FRIEND>();
			}
			else
			{
				this.dataList = dataList;
			}

			updateDataList();
		}

		void updateDataList()
		{
			int dataCount = dataList.Count;
			// The count label shows dataCount against the numeric value of global entry 6.
			ZENMETORTextUtil.localize(__UI_Label_Count, "UI.Friend.Friend.Count", dataCount, GlobalValueTable.Get(6).valueNum);

			// The item count is set before sort() so that the Refresh at its end redraws the right
			// number of rows.
			__UI_ScrollView.SetDataCount(dataCount);

			sort();
		}

		public void onInitializeItem(GameObject go, int index)
		{
			// Index -1 hands the item null. Any other index reads the list in its current sorted
			// order.
			go.GetComponent<ContentFriendListItem>().SetData(index == -1 ? (CommonDataClass.DC_FRIEND)null : dataList[index]);
		}

		#region Gift
		public void OnGiftAll()
		{
			// A friend counts as sendable once the account-local time reaches midnight after the
			// day of their fp_time. For example, an fp_time of 10:00 on day D becomes sendable
			// from 00:00 on D+1.
			bool remainFriend = dataList.Exists(x => NetworkManager.Instance.AccountLocalTime >= NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(x.fp_time).Date.AddDays(1));

			if (remainFriend)
			{
				FriendUILogic.Request_SendFriendPoint(0L);
			}
			else
			{
				SceneBase.ShowMessage(Localization.Get("UI.Friend.Friend.SendFriendPoint.AlreadySentWhole"), MessageBox.Type.OK, null);
			}
		}
		#endregion



		#region Sort
		// 정렬을 수행합니다.
		void sort()
		{
			ZENMETORSortState.SortType sortType = sortState.sortType;
			// The compare result is multiplied by this flag: 1 keeps the ascending order and -1
			// reverses it.
			int ascDescFlag = sortState.ascDesc == ZENMETORSortState.AscDesc.Asc ? 1 : -1;

			if (sortType == Utility.ZENMETORSortState.SortType.Name)
			{
                dataList.Sort((p1, p2) =>
				{
					CommonDataClass.DC_SIMPLE_ACCOUNT simpleUser1 = FriendGlobals.getSimpleAccount(p1.f_uid);
					CommonDataClass.DC_SIMPLE_ACCOUNT simpleUser2 = FriendGlobals.getSimpleAccount(p2.f_uid);
					// Entries whose account lookup returns null sort after all others in both
					// directions, because these returns are not multiplied by the flag.
					if (simpleUser1 == null && simpleUser2 == null) return 0;
					else if (simpleUser1 == null) return 1;
					else if (simpleUser2 == null) return -1;
                    
					return simpleUser1.name.CompareTo(simpleUser2.name) * ascDescFlag;
				});
			}

			else if (sortType == Utility.ZENMETORSortState.SortType.Time)
			{
                dataList.Sort((p1, p2) =>
				{
					CommonDataClass.DC_SIMPLE_ACCOUNT simpleUser1 = FriendGlobals.getSimpleAccount(p1.f_uid);
					CommonDataClass.DC_SIMPLE_ACCOUNT simpleUser2 = FriendGlobals.getSimpleAccount(p2.f_uid);
					if (simpleUser1 == null && simpleUser2 == null) return 0;
					else if (simpleUser1 == null) return 1;
					else if (simpleUser2 == null) return -1;
                    
					// The result is multiplied by -ascDescFlag, so ascending puts the larger utime
					// first. For example, with 100 and 200: -1 × -1 = 1, so 200 comes before 100.
					return simpleUser1.utime.CompareTo(simpleUser2.utime) * -ascDescFlag;
				});
			}


			__UI_ScrollView.Refresh(true);
		}

		public void OnSortByName()
		{
			// sortState decides the new key and direction, and sort() then applies them.
			sortState.toggleSort(ZENMETORSortState.SortType.Name);
			sort();
		}

		public void OnSortByTime()
		{
			sortState.toggleSort(ZENMETORSortState.SortType.Time);
			sort();
		}
		#endregion



		#region Event Handler
		void OnRefresh(Friend_Refresh e)
		{
			setData(e.friend_list);
		}

		void OnRefreshFriendList(Friend_RefreshFriendList e)
		{
			// Only re-sorts and redraws the current data, so entries whose account info has
			// changed move into place.
			sort();
		}

		void OnDeleteFriendSuccess(Friend_DeleteFriendSuccess e)
		{
			if (dataList == null || dataList.Count == 0)
				return;

			// Only the first entry with the deleted uid is removed. If the uid is missing, the
			// list and labels stay as they are.
			int dataIndex =  dataList.FindIndex(x => x.f_uid == e.delete_friend_uid);
			if (dataIndex != -1)
			{
				dataList.RemoveAt(dataIndex);
				updateDataList();
			}
		}

		void OnSendFriendPointSuccess(Friend_SendFriendPointSuccess e)
		{
			// 전송 성공 시, 메시지박스로 안내
            SceneBase.ShowMessage(Localization.Format("UI.Friend.Friend.SendFriendPoint.Success", e.send_count), MessageBox.Type.OK,
                (bool answer) =>
                {
					// Runs once the message box is closed, asking for the friend info again so the
					// list can reload.
					FriendUILogic.Request_GetFriendInfo();
                });
		}
		#endregion Event Handler
	}
}
