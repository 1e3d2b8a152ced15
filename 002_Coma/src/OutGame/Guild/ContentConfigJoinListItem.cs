/*
 * Shows one pending guild join request as a list row, with the requester's level and name, plus
 * accept and reject buttons. SetData stores the row's position in DataManager's guildJoinReqList
 * and fills the labels from that entry. The handlers bound in Awake read request_uid at the stored
 * position only when clicked. Passing -1 clears the row instead.
 */
namespace Coma.OutGame.Guild
{
    //=====================================================================

    using UnityEngine;
    using Coma.Data;
    using Coma.Utility;
    using Coma.OutGame.Friend;

    //=====================================================================

    public class ContentConfigJoinListItem : MonoBehaviour
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("유저 레벨")]
            public UILabel UILabel_Level;
            [Tooltip("유저 이름")]
            public UILabel UILabel_UserName;

            [Tooltip("수락 버튼")]
            public UIButton UIButton_Accept;
            [Tooltip("거절 버튼")]
            public UIButton UIButton_Reject;
        };

        //---------------------------------------------------------------------

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// -1 marks a row with no request. SetData replaces it with a position in guildJoinReqList,
        /// and both button handlers read that position.
        /// </summary>
        private int index = -1;

        //---------------------------------------------------------------------

        void Awake()
        {
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Accept, "UI.Friend.Status.Accept");
            // The uid is looked up at click time, not captured here, so the handler follows
            // whatever index SetData last stored.
            EventDelegate.Set(uiElements.UIButton_Accept.onClick, delegate ()
                {
                    GuildUILogic.Request_GuildJoinPermit(DataManager.Instance.guild.guildJoinReqList[index].request_uid, true, null);
                }
            );

            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Reject, "UI.Friend.Status.Reject");
            EventDelegate.Set(uiElements.UIButton_Reject.onClick, delegate ()
                {
                    // This is the same call as Accept, but with false, which sends a rejection.
                    GuildUILogic.Request_GuildJoinPermit(DataManager.Instance.guild.guildJoinReqList[index].request_uid, false, null);
                }
            );
        }

        //---------------------------------------------------------------------

        void Reset()
        {
            // Clears the index and both labels so a reused row shows nothing from its previous
            // request.
            index = -1;

            ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
            uiElements.UILabel_UserName.text = string.Empty;
        }

        //---------------------------------------------------------------------

        public void SetData(int index)
        {
            if (index == -1)
            {
                Reset();
                return;
            }
            
            this.index = index;

            CommonDataClass.DC_GUILD_JOIN_REQ gjr = DataManager.Instance.guild.guildJoinReqList[index];

            CommonDataClass.DC_SIMPLE_ACCOUNT sa = FriendGlobals.getSimpleAccount(gjr.request_uid);    
            // If no simple account is found for the uid, the name text is still built from the
            // uid, with an empty name.
            if (sa == null)
            {
                uiElements.UILabel_UserName.text = UIURLLabel.MakeVisitAccountText(gjr.request_uid, string.Empty);
            }
            else
            {
                uiElements.UILabel_UserName.text = UIURLLabel.MakeVisitAccountText(gjr.request_uid, sa.name);
            }

            // sa is passed even when it is null, so the level shown then depends on
            // getLevelFromSimpleAccount.
            ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(sa));
        }
    }
}
