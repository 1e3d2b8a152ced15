/*
 * A friend-list row that shows one friend record and routes its four buttons to the visit, gift,
 * battle and delete actions. Awake wires the button callbacks and clears the row. SetData then
 * fills the row, or clears it again when given null. The stored record is the only state the
 * handlers share, and each handler does nothing until SetData has stored a non-null record. Name,
 * level, last-connect time and face come from a FriendGlobals lookup by the friend's uid, so the
 * row shows dashes when that lookup returns nothing.
 */
namespace Coma.OutGame.Friend
{
    using Action = System.Action;
    using System;
    using System.IO;
    using Coma.Network;
    using Coma.Utility;
    using Newtonsoft.Json.Linq;
    using UnityEngine;

    public class ContentFriendListItem : MonoBehaviour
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

        [Tooltip("우정 포인트 선물 버튼")]
        public UIButton __UI_Button_FriendPoint;

        [Tooltip("대전 버튼")]
        public UIButton __UI_Button_Battle;

        [Tooltip("삭제 버튼")]
        public UIButton __UI_Button_Delete;

        [Tooltip("우정 포인트 남은 시간")]
        public GameObject __UI_GameObject_FriendPoint;

        [Tooltip("우정 포인트 남은 시간 텍스트")]
        public UILabel __UI_Label_FriendPoint;

        /// <summary>
        /// Record shown by this row. It is null before SetData and after Reset, which makes every
        /// button handler return early.
        /// </summary>
        private CommonDataClass.DC_FRIEND data;

        private void Awake()
        {
            // Callbacks are added only here, and the handlers read data at click time, so giving
            // the row a new record through SetData needs no rewiring.
            EventDelegate.Add(__UI_Button_Visit.onClick, new EventDelegate.Callback(OnVisit));
            EventDelegate.Add(__UI_Button_FriendPoint.onClick, new EventDelegate.Callback(OnGift));
            EventDelegate.Add(__UI_Button_Battle.onClick, new EventDelegate.Callback(OnPvP));
            EventDelegate.Add(__UI_Button_Delete.onClick, new EventDelegate.Callback(OnRemove));
            // Starts the row empty so nothing is displayed until SetData runs.
            Reset();
        }

        /// <summary>
        /// Clears the record, name, level, time and face sprite, and hides both the gift button and
        /// the remaining-time block.
        /// </summary>
        private void Reset()
        {
            this.data = null;
            __UI_Label_Name.text = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_Level, null);
            ZENMETORTextUtil.localize(__UI_Label_Time, null);
            ZENMETORTextUtil.localize(__UI_Label_FriendPoint, null);

            __UI_Texture_Master.spriteName = string.Empty;

            __UI_GameObject_FriendPoint.SetActive(false);

            __UI_Button_FriendPoint.gameObject.SetActive(false);
        }

        public void SetData(CommonDataClass.DC_FRIEND data)
        {
            // A null record clears the row instead of leaving the previous friend's values on
            // screen.
            if (data == null)
            {
                Reset();
                return;
            }

            this.data = data;

            // 우정포인트를 선물할 수 있으면 선물가능 문구를 출력한다.
            bool canSendGift = (NetworkManager.Instance.ServerUtcNow >= data.fp_time.AddDays(1));//날짜계산
            // Exactly one of the gift button and the countdown block is visible at a time.
            if (canSendGift)
            {
                __UI_GameObject_FriendPoint.SetActive(false);
                ZENMETORTextUtil.localize(__UI_Label_FriendPoint, null);

                __UI_Button_FriendPoint.gameObject.SetActive(true);
            }
            else
            {
                __UI_GameObject_FriendPoint.SetActive(true);
                // The countdown targets the same fp_time plus one day used in the check above.
                ZENMETORTextUtil.setRemainTime(__UI_Label_FriendPoint, data.fp_time.AddDays(1));

                __UI_Button_FriendPoint.gameObject.SetActive(false);
            }

            var simpleAccount = FriendGlobals.getSimpleAccount(data.f_uid);
            // The gift state is already set at this point, so the gift button still works while
            // the name, level and time show dashes.
            if (simpleAccount == null)
            {
                __UI_Label_Name.text = "-";
                ZENMETORTextUtil.setText(__UI_Label_Level, "-");
                ZENMETORTextUtil.setText(__UI_Label_Time, "-");

                __UI_Texture_Master.spriteName = string.Empty;
                return;
            }

            __UI_Label_Name.text = simpleAccount.name;
            ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(simpleAccount));
            SBBUIUtil.setLastConnectTimeFromSimpleAccount(__UI_Label_Time, simpleAccount);
            // Only the file name of the leader image path becomes the sprite name, so a path
            // ending in a/b.png gives b.png.
            __UI_Texture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAccount));
        }
        private static Action<JObject> atf;
        private void OnVisit()
        {
            if (this.data == null)
                return;

            // The server result is passed straight to the visit popup. Null is passed as the
            // failure callback.
            Action<JObject> onSuccess = result => { SceneBase.showVisitPopUp(result); };

            NetworkManager.Instance.Request(CMMCMsgType.VisitAccount, onSuccess, (Action)null,
                this.data.f_uid);
        }

        public void OnGift()
        {
            if (this.data == null)
                return;

            FriendUILogic.Request_SendFriendPoint(this.data.f_uid);
        }

        public void OnPvP()
        {
            if (this.data == null)
                return;

            // No request is made here. An event carrying the friend's uid is sent for whichever
            // listener handles battles.
            EventManager.Send(new UILogicEvent.Friend_Battle(this.data.f_uid));
        }

        public void OnRemove()
        {
            if (this.data == null)
                return;

            var simpleAccount = FriendGlobals.getSimpleAccount(this.data.f_uid);
            // When no cached account is found, the confirmation text is formatted with an empty
            // name.
            SceneBase.ShowMessage(Localization.Format("UI.Friend.Friend.RemoveFriend.Confirm", simpleAccount != null ? simpleAccount.name : string.Empty), MessageBox.Type.YESNO,
                (response) =>
                {
                    // The delete request is sent only on a Yes answer. data is read when the
                    // answer arrives, not when the prompt opened.
                    if (response)
                        FriendUILogic.Request_DeleteFriend(this.data.f_uid);
                });
        }
    }
}
