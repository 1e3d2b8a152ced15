/*
 * Drives one row of the warrior-perform send list. The row reads its slot's SendData from
 * WarriorPerformGlobals by index and shows or hides the friend, master and status objects to
 * match. updateData is the refresh entry point: it hides the row when the slot has no data or is
 * Locked, and otherwise redraws the friend button, the master button and the one status panel that
 * fits the slot status. Button callbacks never redraw the row themselves; they write to
 * WarriorPerformGlobals or send EventManager events for other code to handle. SetIndex must be
 * called before updateData or any callback can find data.
 */
using System.IO;

using CommonDataClass;

using Coma.Data;
using Coma.OutGame.Friend;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

using UnityEngine;


namespace Coma.OutGame.WarriorPerform
{
	public class SendListItem : MonoBehaviour
	{
		#region Inspector

		[Tooltip("친구 선택 버튼 (선택 전)")]
		public UIButton __UI_Button_Friend_NotSelected;

		[Tooltip("친구 선택 버튼 (선택 후)")]
		public UIButton __UI_Button_Friend_Selected;

		[Tooltip("친구 레벨")]
		public UILabel __UI_Label_FriendLevel;

		[Tooltip("친구 이름")]
		public UILabel __UI_Label_FriendName;

		[Tooltip("친구 대표 마스터 이미지")]
		public UISprite __UI_Texture_FriendMaster;

		[Tooltip("마스터 선택 버튼 (선택 전)")]
		public UIButton __UI_Button_Master_NotSelected;

		[Tooltip("마스터 선택 버튼 (선택 후)")]
		public UIButton __UI_Button_Master_Selected;

		[Tooltip("마스터 이미지")]
		public UISprite __UI_Texture_Master;

		[Tooltip("마스터 이름")]
		public UILabel __UI_Label_MasterName;

		[Tooltip("마스터 레벨")]
		public UILabel __UI_Label_MasterLevel;

		[Tooltip("상태 : 보내기 전")]
		public StatusBeforeSend __UI_StatusBeforeSend;
		/// <summary>
		/// Groups the before-send panel; updateSlotStatus toggles only its root, and the Send
		/// button inside it leads to DoSend.
		/// </summary>
		[System.Serializable]
		public struct StatusBeforeSend
		{
			[Tooltip("객체 최상위 루트")]
			public GameObject GameObject_Root;

			[Tooltip("보내기 버튼")]
			public UIButton Button_Send;
		}

		[Tooltip("상태 : 보낸 후, 취소 전")]
		public StatusAfterSendAndBeforeCancel __UI_StatusAfterSendAndBeforeCancel;
		[System.Serializable]
		public struct StatusAfterSendAndBeforeCancel
		{
			[Tooltip("객체 최상위 루트")]
			public GameObject GameObject_Root;

			[Tooltip("취소 버튼")]
			public UIButton Button_Cancel;

			[Tooltip("남은 시간 텍스트")]
			public UILabel Label_RemainTime;
		}

		[Tooltip("상태 : 보낸 후, 취소 후")]
		public StatusAfterSendAndAfterCancel __UI_StatusAfterSendAndAfterCancel;
		[System.Serializable]
		public struct StatusAfterSendAndAfterCancel
		{
			[Tooltip("객체 최상위 루트")]
			public GameObject GameObject_Root;

			[Tooltip("텍스트 : 안내")]
			public UILabel Label_Info;

			[Tooltip("텍스트 : 남은 시간 제목")]
			public UILabel Label_RemainTimeTitle;

			[Tooltip("텍스트 : 남은 시간 값")]
			public UILabel Label_RemainTime;
		}


		#endregion


		#region 시스템

		// Awake is called when the script instance is being loaded.
		private void Awake()
		{
			// EventDelegate.Set replaces any onClick delegates assigned in the inspector, so each
			// button ends up with just the handler wired here.
			EventDelegate.Set(__UI_Button_Friend_NotSelected.onClick,   new EventDelegate.Callback(DoSelectFriend));
			EventDelegate.Set(__UI_Button_Friend_Selected  .onClick,    new EventDelegate.Callback(DoDeselectFriend));
			EventDelegate.Set(__UI_Button_Master_NotSelected.onClick,   new EventDelegate.Callback(DoSelectMaster));
			EventDelegate.Set(__UI_Button_Master_Selected  .onClick,    new EventDelegate.Callback(DoDeselectMaster));
			EventDelegate.Set(__UI_StatusBeforeSend.Button_Send.onClick, new EventDelegate.Callback(DoSend));
			EventDelegate.Set(__UI_StatusAfterSendAndBeforeCancel.Button_Cancel.onClick, new EventDelegate.Callback(DoCancel));
			// Later updates toggle only the panel roots and never this button, so it stays hidden
			// after this line.
			__UI_StatusAfterSendAndBeforeCancel.Button_Cancel.gameObject.SetActive(false); // 스크립트 상으로 표시해둔다.

			// 텍스트 현지화
			__UI_StatusAfterSendAndAfterCancel.Label_Info.localize("UI.WarriorPerform.Send.ListItem.CanceledInfo");
			__UI_StatusAfterSendAndAfterCancel.Label_RemainTimeTitle.localize("UI.Common.RemainTime");

			// Running Reset here leaves the row hidden and blank until updateData finds usable
			// data.
			Reset();
		}

		/// <summary>
		/// Unity also sends a message named Reset in the editor when the component is reset, so
		/// this method can run outside play mode too.
		/// </summary>
		private void Reset()
		{
			gameObject.SetActive(false);
			resetFriendButton();
			resetMasterButton();
			resetSlotStatus();
		}

		/// <summary>
		/// -1 means no slot has been assigned yet; getData returns null while it holds that value.
		/// </summary>
		private int index = -1;

		/// <summary>
		/// Only the first call takes effect: SetIndex(3) followed by SetIndex(5) keeps 3, so a row
		/// stays bound to one slot.
		/// </summary>
		public void SetIndex(int index)
		{
			if (this.index == -1)
				this.index = index;
		}

		private SendData getData()
		{
			if (index == -1)
				return null;

			return WarriorPerformGlobals.GetSendDataAt(index);
		}

		public void updateData()
		{
			SendData data = getData();
			if (data == null)
			{
				Reset();
				return;
			}

			// A Locked slot only hides the row; its child objects keep whatever state the last
			// update left them in.
			if (data.status == WarriorPerformSlotStatus.Locked)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
				updateFriendButton(data);
				updateMasterButton(data);
				updateSlotStatus(data);
			}
		}


		#endregion


		#region 친구 버튼

		private void resetFriendButton()
		{
			__UI_Button_Friend_NotSelected.gameObject.SetActive(true);
			__UI_Button_Friend_Selected.gameObject.SetActive(false);

			__UI_Texture_FriendMaster.spriteName = string.Empty;
			__UI_Label_FriendName.text = string.Empty;
			__UI_Label_FriendLevel.localize(null);
		}

		private void updateFriendButton(SendData data)
		{
			bool validFriendID = false;
			// A friend is shown only while the slot is BeforeSend or AfterSendAndBeforeCancel. For
			// example, an AfterSendAndAfterCancel slot with friendID 42 falls through to
			// resetFriendButton.
			if (data.status == WarriorPerformSlotStatus.BeforeSend || data.status == WarriorPerformSlotStatus.AfterSendAndBeforeCancel)
				validFriendID = (data.friendID > 0);

			if (validFriendID)
			{
				__UI_Button_Friend_NotSelected.gameObject.SetActive(false);
				__UI_Button_Friend_Selected.gameObject.SetActive(true);

				DC_SIMPLE_ACCOUNT simpleAcc = FriendGlobals.getSimpleAccount (data.friendID);
				// If no account is found for the ID, the Selected button is still shown, but with
				// an empty sprite, name and level.
				if (simpleAcc == null)
				{
					__UI_Texture_FriendMaster.spriteName = string.Empty;
					__UI_Label_FriendName.text = string.Empty;
					__UI_Label_FriendLevel.localize(null);
				}
				else
				{
					// Path.GetFileName keeps only the last path segment, so "UI/Master/m01"
					// becomes the sprite name "m01".
					__UI_Texture_FriendMaster.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAcc));
					__UI_Label_FriendName.text = UIURLLabel.MakeVisitAccountText(simpleAcc.owner_uid, simpleAcc.name);
					__UI_Label_FriendLevel.localize("Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(simpleAcc));
				}
			}
			else
			{
				resetFriendButton();
			}
		}

		#endregion


		#region 보내기 마스터 버튼

		private void resetMasterButton()
		{
			__UI_Button_Master_NotSelected.gameObject.SetActive(true);
			__UI_Button_Master_Selected  .gameObject.SetActive(false);

			__UI_Texture_Master.spriteName = string.Empty;
			__UI_Label_MasterName .localize(null);
			__UI_Label_MasterLevel.localize(null);
		}

		private void updateMasterButton(SendData data)
		{
			// Unlike the friend button, the master button does not check the slot status, so a
			// master stays visible after a cancel.
			bool validMasterID = (data.masterID > 0);
			if (validMasterID)
			{
				__UI_Button_Master_NotSelected.gameObject.SetActive(false);
				__UI_Button_Master_Selected  .gameObject.SetActive(true);

				// The icon and name come from the Master table, while the level comes from the
				// player's own master list. Each has its own empty fallback, so one can be shown
				// without the other.
				Master mtr = Master.Get(data.masterID);
				if (mtr != null)
				{
					__UI_Texture_Master.spriteName = Path.GetFileName(mtr.icon);
					__UI_Label_MasterName.localize(mtr.name);
				}
				else
				{
					__UI_Texture_Master.spriteName = string.Empty;
					__UI_Label_MasterName.localize(null);
				}

				DC_CHAR _mtr = Singleton<DataManager>.Instance.masters.Find(x => x.sid == data.masterID);
				if (_mtr != null)
				{
					__UI_Label_MasterLevel.localize("Glossary.Common.Level", _mtr.lv);
				}
				else
				{
					__UI_Label_MasterLevel.localize(null);
				}
			}
			else
			{
				resetMasterButton();
			}
		}
		#endregion


		#region 슬롯 상태

		private void resetSlotStatus()
		{
			__UI_StatusBeforeSend         .GameObject_Root.SetActive(false);
			__UI_StatusAfterSendAndBeforeCancel.GameObject_Root.SetActive(false);
			__UI_StatusAfterSendAndAfterCancel .GameObject_Root.SetActive(false);
		}

		/// <summary>
		/// At most one of the three status roots is active. Any status not listed here hides all of
		/// them.
		/// </summary>
		private void updateSlotStatus(SendData data)
		{
			if (data.status == WarriorPerformSlotStatus.BeforeSend)
			{
				__UI_StatusBeforeSend         .GameObject_Root.SetActive(true);
				__UI_StatusAfterSendAndBeforeCancel.GameObject_Root.SetActive(false);
				__UI_StatusAfterSendAndAfterCancel .GameObject_Root.SetActive(false);
			}
			else if (data.status == WarriorPerformSlotStatus.AfterSendAndBeforeCancel)
			{
				__UI_StatusBeforeSend         .GameObject_Root.SetActive(false);
				__UI_StatusAfterSendAndBeforeCancel.GameObject_Root.SetActive(true);
				__UI_StatusAfterSendAndAfterCancel .GameObject_Root.SetActive(false);

				// The end time is the send time plus the hour count for the slot type. For
				// example, a send at 10:00 with an 8-hour type gives 18:00, which setRemainTime
				// counts down to.
				int hour = WarriorPerformGlobals.getHour(data.type);
				System.DateTime endTime = data.sendTime.AddHours(hour);
				__UI_StatusAfterSendAndBeforeCancel.Label_RemainTime.setRemainTime(endTime);
			}
			else if (data.status == WarriorPerformSlotStatus.AfterSendAndAfterCancel)
			{
				__UI_StatusBeforeSend         .GameObject_Root.SetActive(false);
				__UI_StatusAfterSendAndBeforeCancel.GameObject_Root.SetActive(false);
				__UI_StatusAfterSendAndAfterCancel .GameObject_Root.SetActive(true);

				int hour = WarriorPerformGlobals.getHour(data.type);
				System.DateTime endTime = data.sendTime.AddHours(hour);
				__UI_StatusAfterSendAndAfterCancel.Label_RemainTime.setRemainTime(endTime);
			}
			else
			{
				resetSlotStatus();
			}
		}

		#endregion


		#region 콜백 - 슬롯

		/// <summary>
		/// Gates every slot callback except DoCancel, so selecting, deselecting and sending work
		/// only before the slot has been sent.
		/// </summary>
		private bool canToUse()
		{
			SendData data = getData();
			if (data == null)
				return false;

			return (data.status == WarriorPerformSlotStatus.BeforeSend);
		}

		private void DoSelectFriend()
		{
			if (!canToUse())
				return;

			// Stores this row's index in shared state so the picker opened by the event knows
			// which slot to fill.
			WarriorPerformGlobals.sendListIndex = index;

			EventManager.Send<UILogicEvent.WarriorPerform_FriendSelectOpen>();
		}

		private void DoDeselectFriend()
		{
			if (!canToUse())
				return;

			// Passing 0 clears the friend, which matches the friendID > 0 test in
			// updateFriendButton. The following event asks for the list to be redrawn.
			WarriorPerformGlobals.SetSendFriend(index, 0);

			EventManager.Send<UILogicEvent.WarriorPerform_UpdateSendList>();
		}

		private void DoSelectMaster()
		{
			if (!canToUse())
				return;

			WarriorPerformGlobals.sendListIndex = index;

			EventManager.Send<UILogicEvent.WarriorPerform_MasterSelectOpen>();
		}

		private void DoDeselectMaster()
		{
			if (!canToUse())
				return;

			WarriorPerformGlobals.SetSendMaster(index, 0);

			EventManager.Send<UILogicEvent.WarriorPerform_UpdateSendList>();
		}

		private void DoSend()
		{
			if (!canToUse())
				return;

			SendData data = getData();
			// Both a friend and a master must be chosen before the hour choice opens.
			if (data == null || data.friendID == 0 || data.masterID == 0)
				return;

			// The event takes a one-based slot number, so index 0 is sent as 1.
			EventManager.Send<UILogicEvent.WarriorPerform_HourChoiceOpen>
				( new UILogicEvent.WarriorPerform_HourChoiceOpen(data.friendID, data.masterID, index+1)
				);
		}

		private void DoCancel()
		{
			SendData data = getData();
			if (data == null || data.status != WarriorPerformSlotStatus.AfterSendAndBeforeCancel)
				return;

			// The cancel request waits for the player's answer in a yes/no message box. The
			// callback reads the index field when it runs.
			Coma.SceneBase.ShowMessage(Localization.Get("UI.WarriorPerform.SendCancel"), MessageBox.Type.YESNO
				, (bool result) =>
				{
					// The cancel request is sent only on Yes; No closes the box without changing
					// anything.
					if (result)
						WarriorPerformUILogic.Request_CancelWarriorPerform(index, null);
				}
			);
		}
		#endregion
	}
}
