/*
 * Fills one row of the sent-requests list with the target's name, level, elapsed time and face
 * sprite. It offers cancelling the request behind a yes/no confirmation. SetData with null clears
 * a reused row, and the stored data is what the cancel button acts on.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using System.IO;

namespace Coma.OutGame.Friend
{
	public class ContentSentListItem : MonoBehaviour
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

		private DC_SENT_FRIEND_REQ data;

		private void Awake()
		{
			EventDelegate.Add(__UI_Button_Visit.onClick, OnVisit);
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

		public void SetData(DC_SENT_FRIEND_REQ data)
		{
			if (data == null)
			{
				Reset();
			}
			else
			{
				this.data = data;

				__UI_Label_Name.text = data.t_n_name;
				// The level is read straight from the request's t_lv field.
				ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", data.t_lv);
				ZENMETORTextUtil.setElapsedTime(__UI_Label_Time, data.utime,
						ZENMETORTextUtil.TimeFormat.Before);

				// The face comes from the cached simple account for the target uid. When none is
				// cached, the sprite is blanked so a reused row does not keep the previous face.
				var simpleAccount = FriendGlobals.getSimpleAccount(data.t_uid);
				if (simpleAccount == null)
				{
					__UI_Texture_Master.spriteName = string.Empty;
				}
				else
				{
					__UI_Texture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAccount));
				}
			}
		}

		private void OnVisit()
		{
			SceneBase.ShowMessage("방문 기능 구현되지 않음", MessageBox.Type.OK);
		}

		public void OnCancel()
		{
			// A cleared row ignores cancel.
			if (data == null) return;

			SceneBase.ShowMessage(
					Localization.Format(
						"UI.Friend.SentInvitation.Cancel",
						data.t_n_name), 
					MessageBox.Type.YESNO,
					delegate(bool response) {
						if (response)
						{
							// Deletes the request by target uid. The Friend_DeleteAskToBeFriend
							// event then removes the row in ContentSent.
							FriendUILogic.Request_DeleteAskToBeFriend(data.t_uid);
						}
					});
		}
	}
}
