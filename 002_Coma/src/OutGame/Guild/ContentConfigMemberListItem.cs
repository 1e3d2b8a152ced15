/*
 * Fills one row of a guild member list from a DC_GUILD_MEMBER. SetData looks up the member's
 * simple account through FriendGlobals for the face sprite, name link, level and last-connect
 * time, then shows the member's guild level and contribution score. It compares the member's auid
 * with the DataManager account uid to pick the "me" or "other" background and to decide whether
 * the command button appears. The stored member is later read by the button's click handler, which
 * raises an event to open the member menu for that auid. Passing null to SetData clears the row
 * through Reset.
 */
namespace Coma.OutGame.Guild
{
    using CommonDataClass;
    using Coma.Data;
    using Coma.OutGame.Friend;
    using Coma.OutGame.UILogicEvent;
    using Coma.Utility;
    using System;
    using System.IO;
    using UnityEngine;

    public class ContentConfigMemberListItem : MonoBehaviour
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Stored by SetData and cleared by Reset; onClickCommand reads its auid when the command
        /// button is pressed.
        /// </summary>
        private DC_GUILD_MEMBER guildMember;

        private void Awake()
        {
            // EventDelegate.Set replaces any onClick handlers already on the button, so
            // onClickCommand ends up as the only one.
            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Command, "UI.Guild.Config.Button.Menu", new object[0]);
            EventDelegate.Set(this.uiElements.UIButton_Command.onClick, new EventDelegate.Callback(this.onClickCommand));
        }

        /// <summary>
        /// Returns the row to a blank "other user" look: no member, empty face and texts, hidden
        /// command button. Unity also calls a method named Reset in the editor when the component
        /// is added or reset.
        /// </summary>
        private void Reset()
        {
            this.guildMember = null;
            this.uiElements.UITexture_Master.spriteName = string.Empty;
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Level, null, new object[0]);
            this.uiElements.UILabel_UserName.text = string.Empty;
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Time, null, new object[0]);
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Score, null, new object[0]);
            ZENMETORTextUtil.localize(this.uiElements.UILabel_GuildLevel, null, new object[0]);
            this.uiElements.UIButton_Command.gameObject.SetActive(false);
            this.uiElements.GameObject_BGMe.SetActive(false);
            this.uiElements.GameObject_BGOther.SetActive(true);
        }

        public void SetData(DC_GUILD_MEMBER guildMember)
        {
            if (guildMember == null)
            {
                // A null member is treated as a request to blank the row, not as an error.
                this.Reset();
            }
            else
            {
                this.guildMember = guildMember;
                // The null check below shows that getSimpleAccount can return null; that branch
                // falls back to an empty sprite and an empty name in the visit link.
                DC_SIMPLE_ACCOUNT simpleAccount = FriendGlobals.getSimpleAccount(guildMember.auid);
                if (simpleAccount == null)
                {
                    this.uiElements.UITexture_Master.spriteName = string.Empty;
                    this.uiElements.UILabel_UserName.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, string.Empty);
                }
                else
                {
                    // Path.GetFileName keeps only the last path segment of the leader image path,
                    // because spriteName expects a bare sprite name.
                    this.uiElements.UITexture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAccount));
                    this.uiElements.UILabel_UserName.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, simpleAccount.name);
                }
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Level, "Glossary.Common.Level", new object[] { SBBUIUtil.getLevelFromSimpleAccount(simpleAccount) });
                SBBUIUtil.setLastConnectTimeFromSimpleAccount(this.uiElements.UILabel_Time, simpleAccount);
                // Below 4 the level number is appended to the key, so level 2 gives
                // "UI.Guild.MemberLevel.2". Level 4 or higher clears the label instead.
                if (guildMember.level < 4)
                {
                    ZENMETORTextUtil.localize(this.uiElements.UILabel_GuildLevel, string.Format("UI.Guild.MemberLevel.{0}", guildMember.level), new object[0]);
                }
                else
                {
                    ZENMETORTextUtil.localize(this.uiElements.UILabel_GuildLevel, null, new object[0]);
                }
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Score, "UI.Guild.MemberList.Score", new object[] { guildMember.contribute });
                // On your own row there is no command button and the "me" background shows. Reset
                // and both branches here always set the two backgrounds to opposite states.
                if (Singleton<DataManager>.Instance.accountInfo.uid == guildMember.auid)
                {
                    this.uiElements.UIButton_Command.gameObject.SetActive(false);
                    this.uiElements.GameObject_BGMe.SetActive(true);
                    this.uiElements.GameObject_BGOther.SetActive(false);
                }
                else
                {
                    this.uiElements.UIButton_Command.gameObject.SetActive(true);
                    // The button stays visible for other members but is clickable only when the
                    // guild data reports at least one command available against that auid.
                    this.uiElements.UIButton_Command.isEnabled = Singleton<DataManager>.Instance.guild.hasLeastOneCommandForOtherUser(guildMember.auid);
                    this.uiElements.GameObject_BGMe.SetActive(false);
                    this.uiElements.GameObject_BGOther.SetActive(true);
                }
            }
        }

        private void onClickCommand()
        {
            // Hands the choice to listeners of Guild_OpenGuildMemberMenu instead of opening a menu
            // here.
            EventManager.Send<Guild_OpenGuildMemberMenu>(new Guild_OpenGuildMemberMenu(this.guildMember.auid), false);
        }

        /// <summary>
        /// Serializable so these references can be assigned on the prefab in the Inspector.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("마스터 얼굴")]
            public UISprite UITexture_Master;
            [Tooltip("유저 레벨")]
            public UILabel UILabel_Level;
            [Tooltip("유저 이름")]
            public UILabel UILabel_UserName;
            [Tooltip("시각")]
            public UILabel UILabel_Time;
            [Tooltip("기여도")]
            public UILabel UILabel_Score;
            [Tooltip("길드 레벨")]
            public UILabel UILabel_GuildLevel;
            [Tooltip("명령 버튼")]
            public UIButton UIButton_Command;
            [Tooltip("배경 : 자기 자신")]
            public GameObject GameObject_BGMe;
            [Tooltip("배경 : 다른 유저")]
            public GameObject GameObject_BGOther;
        }
    }
}
