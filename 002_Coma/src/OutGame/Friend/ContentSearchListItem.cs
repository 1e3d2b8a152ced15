/*
 * Fills one row of the search list with the name, level, elapsed time and face sprite from a
 * simple account. It offers an add-friend button behind a yes/no confirmation. SetData with null
 * clears a reused row.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using System.IO;

namespace Coma.OutGame.Friend
{
	public class ContentSearchListItem : MonoBehaviour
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

		private DC_SIMPLE_ACCOUNT data;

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

		public void SetData(DC_SIMPLE_ACCOUNT data)
		{
			if (data == null)
			{
				Reset();
			}
			else
			{
				this.data = data;
				__UI_Label_Name.text = data.name;
				// The level is derived from the account by SBBUIUtil rather than read from a
				// field.
				ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level",
						SBBUIUtil.getLevelFromSimpleAccount(data));
				ZENMETORTextUtil.setElapsedTime(__UI_Label_Time, data.utime,
						ZENMETORTextUtil.TimeFormat.Before);

				// The face is looked up again through FriendGlobals by owner uid instead of being
				// taken from the bound account. When nothing is cached, the sprite is blanked.
				var simpleAccount = FriendGlobals.getSimpleAccount(data.owner_uid);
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

		public void OnAdd()
		{
			// A cleared row ignores the add button.
			if (data == null) return;

			SceneBase.ShowMessage(
					Localization.Format(
						"UI.Friend.Friend.AddFriend.Confirm",
						data.name),
					MessageBox.Type.YESNO,
					delegate(bool response) {
						if (response)
						{
							// Sends the request by owner uid. When Friend_AskToBeFriend arrives,
							// ContentSearch removes this row.
							FriendUILogic.Request_AskToBeFriend(data.owner_uid);
						}
					});
		}
	}
}
