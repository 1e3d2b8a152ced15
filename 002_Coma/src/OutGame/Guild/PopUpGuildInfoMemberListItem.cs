/*
 * Fills one member row in the guild info popup. It shows the member's portrait sprite, account
 * level, visit-link name and guild rank label. The account details come from FriendGlobals, which
 * is filled with the guild's member accounts when the guild info arrives. A null member clears the
 * row.
 */
using Coma.Utility;
using CommonDataClass;
using System;
using UnityEngine;
using System.IO;
using Coma.OutGame.Friend;

namespace Coma.OutGame.Guild
{
	public class PopUpGuildInfoMemberListItem : MonoBehaviour
	{
        [Serializable]
        public struct UIElements
        {
            [Tooltip("마스터 얼굴")]
            public UISprite UITexture_Master;

            [Tooltip("레벨")]
            public UILabel UILabel_Level;

            [Tooltip("닉네임")]
            public UILabel UILabel_Name;

            [Tooltip("길드 레벨")]
            public UILabel UILabel_GuildLevel;
        }

        [Tooltip("UI 요소들")]
        public PopUpGuildInfoMemberListItem.UIElements uiElements;

        private void reset()
        {
            // Clearing means an empty sprite and name, with the localize calls passing no key.
            uiElements.UITexture_Master.spriteName = string.Empty;
            ZENMETORTextUtil.localize(uiElements.UILabel_Level);
            uiElements.UILabel_Name.text = string.Empty;
            ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel);
        }

        public void SetData(DC_GUILD_MEMBER guildMember)
        {
            if (guildMember == null)
            {
                reset();
                return;
            }

            DC_SIMPLE_ACCOUNT simpleAccount = FriendGlobals.getSimpleAccount(guildMember.auid);
            // Without cached account data, the row still gets a visit link for the auid, but with
            // an empty name and no portrait.
            if (simpleAccount == null)
            {
                uiElements.UITexture_Master.spriteName = string.Empty;
                uiElements.UILabel_Name.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, string.Empty);
            }
            else
            {
                // Only the file name part of the leader image path is used as the sprite name.
                uiElements.UITexture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(simpleAccount));
                uiElements.UILabel_Name.text = UIURLLabel.MakeVisitAccountText(guildMember.auid, simpleAccount.name);
            }
            ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(simpleAccount));
            // Member levels 0 to 3 map to keys such as "UI.Guild.MemberLevel.2". Level 4 and above
            // get a localize call with no key, the same call reset uses.
            if (guildMember.level < 4)
            {
                ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel, string.Format("UI.Guild.MemberLevel.{0}", guildMember.level));
            }
            else
            {
                ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel);
            }
        }
	}
}
