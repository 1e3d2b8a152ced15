/*
 * One row of the received list, showing the sending master's icon, the friend's name and level,
 * and the time left. SetData clears the row before filling it, so a null or partly missing request
 * leaves empty fields. The receive button sends a confirm request by the request's uid, and
 * Receive removes the row when a WarriorPerform_ConfirmPointReceived event with that uid arrives.
 */
namespace Coma.OutGame.WarriorPerform
{
    using System.IO;
    using Coma.Data;
    using CommonDataClass;
    using Coma.Utility;
    using UnityEngine;
    using Coma.OutGame.Friend;

    public class ReceiveListItem : MonoBehaviour
    {
        [Tooltip("마스터 얼굴")]
        public UISprite __UI_Texture_Master;
        [Tooltip("이름")]
        public UILabel __UI_Label_Name;
        [Tooltip("레벨")]
        public UILabel __UI_Label_Level;
        [Tooltip("시간")]
        public UILabel __UI_Label_Time;
        [Tooltip("보상 받기 버튼")]
        public UIButton __UI_Button_Receive;

        private DC_RECV_WARRIOR_PERFORM_REQ data;

        private void Awake()
        {
            EventDelegate.Add(__UI_Button_Receive.onClick, DoReceive);
        }
        
        private void Reset()
        {
            this.data = null;

            this.__UI_Texture_Master.spriteName = string.Empty;
            this.__UI_Label_Name.text = string.Empty;
            this.__UI_Label_Level.localize(null);
            this.__UI_Label_Time.localize(null);
        }
        
        public void SetData(DC_RECV_WARRIOR_PERFORM_REQ data)
        {
            this.Reset();

            if (data == null)
            {
                return;
            }
            
            this.data = data;
            var master = Master.Get(data.chr_sid);
            if (master != null)
            {
                // The master icon is a path; only its file name is used as the sprite name.
                this.__UI_Texture_Master.spriteName = Path.GetFileName(master.icon);
            }
            var hour = WarriorPerformGlobals.getHour(data.type);
            // The countdown ends at the start time plus the type's hours; a utime of 10:00 with an
            // 8-hour type counts down to 18:00.
            this.__UI_Label_Time.setRemainTime(data.utime.AddHours(hour), ZENMETORTextUtil.TimeFormat.None, null);
            
            var friend = FriendGlobals.getSimpleAccount(data.f_uid);
            if (friend == null)
            {
                this.__UI_Label_Name.text = string.Empty;
                this.__UI_Label_Level.localize(null);
                return;
            }
            this.__UI_Label_Name.text = UIURLLabel.MakeVisitAccountText(friend.owner_uid, friend.name);
            this.__UI_Label_Level.localize("Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(friend));
        }
        
        public void DoReceive()
        {
            // Nothing is sent before SetData has given the row a request.
            if (this.data == null)
            {
                return;
            }

            WarriorPerformUILogic.Request_ConfirmRecvWarriorPerformReq(data.uid);
        }
    }
}
