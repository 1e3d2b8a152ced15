/*
 * Fills one row of the received-requests list with the sender's name, level, elapsed time and face
 * sprite from a received request. It offers accept or reject, each behind a yes/no confirmation.
 * The list calls SetData with null to clear a reused row. The stored data is what the buttons act
 * on.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using System.IO;

namespace Coma.OutGame.Friend
{
	public class ContentReceivedListItem : MonoBehaviour
	{
		[Tooltip("마스터 얼굴")]
		public UISprite __UI_Texture_Master;
		[Tooltip("이름")]
		public UILabel __UI_Label_Name;
		[Tooltip("레벨")]
		public UILabel __UI_Label_Level;
		[Tooltip("시간")]
		public UILabel __UI_Label_Time;
		[Tooltip("방문 버튼")]
		public UIButton __UI_Button_Visit;

		private DC_RECV_FRIEND_REQ data;

		private void Awake()
		{
			EventDelegate.Add(__UI_Button_Visit.onClick, OnVisit);
			// The visit button is hidden right after its click handler is attached.
			__UI_Button_Visit.gameObject.SetActive(false);
			Reset();
		}

		private void Reset()
		{
			data = null;
			
			__UI_Label_Name.text = string.Empty;
			ZENMETORTextUtil.localize(__UI_Label_Level, null);
			ZENMETORTextUtil.localize(__UI_Label_Time, null);
			__UI_Texture_Master.spriteName = string.Empty;
		}

		public void SetData(DC_RECV_FRIEND_REQ data)
		{
			if (data == null)
			{
				Reset();
			}
			else
			{
				this.data = data;

				__UI_Label_Name.text = data.from_n_name;
				ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", data.from_lv);
				ZENMETORTextUtil.setElapsedTime(__UI_Label_Time, data.utime,
						ZENMETORTextUtil.TimeFormat.Before);

				// The face comes from the cached simple account, looked up by the sender's uid.
				// When none is found, the sprite is blanked so a reused row does not keep the
				// previous face.
				var simpleAccount = FriendGlobals.getSimpleAccount(data.from_uid);
				if (simpleAccount == null)
				{
					__UI_Texture_Master.spriteName = string.Empty;
				}
				else
				{
					// Only the file-name part of the leader master image path is used as the
					// sprite name.
					__UI_Texture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAccount));
				}
			}
		}

		private void OnVisit()
		{
			SceneBase.ShowMessage("방문 기능 구현되지 않음", MessageBox.Type.OK);
		}

		public void OnAccept()
		{
			// A cleared row ignores the button.
			if (data == null) return;

			SceneBase.ShowMessage(
					Localization.Format(
						"UI.Friend.ReceivedInvitation.Accept",
						data.from_n_name), 
					MessageBox.Type.YESNO,
					delegate(bool response) {
						if (response)
						{
							// true accepts the request. OnReject sends the same request with
							// false.
							FriendUILogic.Request_AnswerToBeFriend(data.from_uid, true);
						}
					});
		}

		public void OnReject()
		{
			if (data == null) return;

			SceneBase.ShowMessage(
					Localization.Format(
						"UI.Friend.ReceivedInvitation.Reject",
						data.from_n_name), 
					MessageBox.Type.YESNO,
					delegate(bool response) {
						if (response)
						{
							FriendUILogic.Request_AnswerToBeFriend(data.from_uid, false);
						}
					});
		}
	}
}
