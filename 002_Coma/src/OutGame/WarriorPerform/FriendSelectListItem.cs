/*
 * One row of the friend picker: SetData binds a friend, or clears the row when given null, and a
 * click on a bound row sends WarriorPerform_FriendSelectSelect with that friend's uid. The
 * selection mark is shown when the friend's uid equals WarriorPerformGlobals.selectedFriendID at
 * the time of binding.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Friend;

namespace Coma.OutGame.WarriorPerform
{
    /// <summary>
    /// 친구 선택 리스트 아이템
    /// </summary>
    public class FriendSelectListItem : MonoBehaviour
    {
		[Tooltip("이름")]
		public UILabel __UI_Label_Name;

		[Tooltip("레벨")]
		public UILabel __UI_Label_Level;

		[Tooltip("선택 표시")]
		public GameObject __UI_GameObject_Selection;

		[Tooltip("마스터 얼굴")]
		public UISprite __UI_Texture_Master;

        /// <summary>
        /// 친구 정보
        /// </summary>
        private DC_FRIEND data;

		//////////////////////////////
		/// MonoBehaviour

        void Awake()
        {
			Reset();
        }

		//////////////////////////////
		/// UI 이벤트
		
		/// <summary>
		/// 선택
		/// </summary>
		private void OnClick()
		{
			// An unbound or reset row sends nothing.
			if (data == null)
				return;

			EventManager.Send(new WarriorPerform_FriendSelectSelect(data.f_uid), false);
		}

		/// <summary>
		/// 초기화 
		/// </summary>
		private void Reset()
		{
			data = null;

			__UI_Label_Name.text = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_Level, string.Empty);
			
			__UI_GameObject_Selection.SetActive(false);
			__UI_Texture_Master.spriteName = string.Empty;
		}

		/// <summary>
		/// 데이터 셋
		/// </summary>
		public void SetData(DC_FRIEND data)
		{
			if (data == null)
			{
				Reset();
				return;
			}

			this.data = data;
			__UI_GameObject_Selection.SetActive(data.f_uid == WarriorPerformGlobals.selectedFriendID);

			// Without a cached simple account the row shows dashes; otherwise the master sprite
			// name is the file name of the leader image path, so A/B/face01 becomes face01.
			var acc = FriendGlobals.getSimpleAccount(data.f_uid);
			if (acc == null)
			{
				__UI_Label_Name.text = "-";
                ZENMETORTextUtil.setText(__UI_Label_Level, "-");
				__UI_Texture_Master.spriteName = string.Empty;
			}
			else
			{
				__UI_Label_Name.text = acc.name;
				ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(acc));
				__UI_Texture_Master.spriteName = System.IO.Path.GetFileName(SBBUIUtil.getLeaderMasterImage(acc));
			}
		}
    }
}
