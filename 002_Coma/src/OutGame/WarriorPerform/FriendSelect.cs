/*
 * Popup that lets the player pick one friend for the send slot at
 * WarriorPerformGlobals.sendListIndex. It keeps the full friend list from Friend_Refresh events,
 * but lists only friends not already in send slots 0 to 2. The scroll view fills its rows through
 * onInitializeItem, indexing into that filtered list. Opening through
 * WarriorPerform_FriendSelectOpen clears the selection, and a row click sets it and enables OK.
 * Confirm writes the choice to the globals and broadcasts WarriorPerform_UpdateSendList, which
 * this popup also handles by refiltering.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
using Coma.UI.Component;
using Coma.OutGame.UILogicEvent;
namespace Coma.OutGame.WarriorPerform
{

    /// <summary>
    /// 친구 선택 팝업
    /// </summary>
    public class FriendSelect : PopupBase
    {
		[Tooltip("목록")]
		public SBBUIScrollView __UI_ScrollView;

		[Tooltip("확인 버튼")]
		public UIButton __UI_Button_OK;

		[Tooltip("취소 버튼")]
		public UIButton __UI_Button_Cancel;

        //////////////////////////////
		/// 스크롤에 전달해줄 전체 리스트
		private List<DC_FRIEND> wholeFriendList;

		/// 스크롤에 전달해줄 선택 가능한 리스트 (선택된 친구 뺀 놈)
		private List<DC_FRIEND> dataList;

        //////////////////////////////
		/// <summary>
		/// 초기화
		/// </summary>
		public override void Initialize(bool isAdditiveUI = false)
		{
			//////////////////////////////
			// 전역 변수
			wholeFriendList = new List<DC_FRIEND>();
			dataList = new List<DC_FRIEND>();

			//////////////////////////////
			// 스크롤UI
			__UI_ScrollView.onInitializeItem = onInitializeItem;

			//////////////////////////////
			// 버튼
			EventDelegate.Add(__UI_Button_OK.onClick, Confirm);
			EventDelegate.Add(__UI_Button_Cancel.onClick, Close);

            //////////////////////////////
            // 이벤트
            EventManager.Add<Friend_Refresh>(OnRefresh);
            EventManager.Add<Friend_RefreshFriendList>(OnRefreshFriendList);
            EventManager.Add<WarriorPerform_UpdateSendList>(OnUpdateSendList);
            EventManager.Add<WarriorPerform_FriendSelectOpen>(OnOpenFriendSelect);
            EventManager.Add<WarriorPerform_FriendSelectSelect>(OnSelectFriend);

			//////////////////////////////
			// 초기 리셋
			Reset();

			//////////////////////////////
			/// Popup 실행시 Open 애니메이션이 보이지 않는 문제를 해결하기 위해 아래 코드 추가.
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

        /// <summary>
		/// 초기화
		/// </summary>
		public void onInitializeItem(GameObject go, int index)
		{
			// Index -1 hands the row a null friend, which makes the row reset itself; any other
			// index must be below the count passed to SetDataCount in updateList.
			go.GetComponent<FriendSelectListItem>().SetData((index == -1) ? null : dataList[index]);
		}

		private void Reset()
		{
			// -1 marks no selection; OK stays disabled until OnSelectFriend enables it, so Confirm
			// is never reached through the button with -1.
			WarriorPerformGlobals.selectedFriendID = -1L;
			__UI_Button_OK.isEnabled = false;

            filterFriend();
		}

		/// <summary>
		/// 친구 목록 설정하기
		/// </summary>
		private void setData(List<DC_FRIEND> wholeFriendList)
		{
			// A null list is replaced by an empty one so filterFriend can call FindAll on it.
			if (wholeFriendList == null)
			{
				this.wholeFriendList = new List<DC_FRIEND>();
			}
			else
			{
				this.wholeFriendList = wholeFriendList;
			}
            filterFriend();
		}

		/// <summary>
		/// 친구 필터링하기
		/// </summary>
		private void filterFriend()
		{
			// Friends already assigned to any of the three send slots are excluded; if slot 1
			// holds uid 77, friend 77 is dropped from dataList.
			long friendID_0 = WarriorPerformGlobals.GetSendDataAt(0).friendID;
			long friendID_1 = WarriorPerformGlobals.GetSendDataAt(1).friendID;
			long friendID_2 = WarriorPerformGlobals.GetSendDataAt(2).friendID;

			dataList = this.wholeFriendList.FindAll(x => 
                x.f_uid != friendID_0 &&
				x.f_uid != friendID_1 &&
                x.f_uid != friendID_2);


			updateList();

		}

		/// <summary>
		/// 리스트 갱신하기
		/// </summary>
		private void updateList()
		{
			// The scroll position is reset after each refilter.
			__UI_ScrollView.SetDataCount(dataList.Count);
			__UI_ScrollView.ResetScrollPosition();
		}

		private void _Show()
		{
			Reset();
			Show(null);
		}

        //////////////////////////////
		/// UI 이벤트 (Unity)

		/// <summary>
		/// 확인
		/// </summary>
		private void Confirm()
		{
            WarriorPerformGlobals.SetSendFriend(WarriorPerformGlobals.sendListIndex, WarriorPerformGlobals.selectedFriendID);

            EventManager.Send(default(WarriorPerform_UpdateSendList), false);
			Close();
		}

        //////////////////////////////
		/// 이벤트

        private void OnRefresh (Friend_Refresh e)
        {
            setData(e.friend_list);
        }

        private void OnRefreshFriendList(Friend_RefreshFriendList e)
        {
            __UI_ScrollView.Refresh(true);
        }

		private void OnUpdateSendList(WarriorPerform_UpdateSendList e)
		{
			filterFriend();
		}

		private void OnOpenFriendSelect(WarriorPerform_FriendSelectOpen e)
		{
			_Show();
		}

		private void OnSelectFriend(WarriorPerform_FriendSelectSelect e)
		{
			WarriorPerformGlobals.selectedFriendID = e.friendID;
			// Refreshes the rows so each one can compare its friend with the new selectedFriendID.
			__UI_ScrollView.Refresh(true);
			__UI_Button_OK.isEnabled = true;
		}

    }
}
