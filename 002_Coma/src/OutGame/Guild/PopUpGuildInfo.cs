/*
 * Shows a popup with one guild's name, level, member count, introduction and member list, opened
 * through the Guild_OpenGuildInfo event. Awake localizes the labels and wires the buttons, and
 * open fills the fields from the event's guild and member list. The member scroll view calls back
 * into onInitializeItem, which hands each row its entry from the stored member list. The Join
 * button sends a join request through GuildUILogic and closes the popup once that request's
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Utility;
using Coma.UI.Component;
using Coma.Data;
using Coma.OutGame.Friend;

namespace Coma.OutGame.Guild
{
    using Action = System.Action;
    public class PopUpGuildInfo : PopupBase
    {

        [Serializable]
        public struct UIElements
        {

            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;

            [Tooltip("텍스트 : 길드 이름")]
            public UILabel UILabel_GuildName;

            [Tooltip("텍스트 : 길드 레벨")]
            public UILabel UILabel_GuildLevel;

            [Tooltip("텍스트 : 길드원")]
            public UILabel UILabel_GuildMember;

            [Tooltip("텍스트 : 인원")]
            public UILabel UILabel_GuildMemberCount;

            [Tooltip("멤버 목록")]
            public SBBUIScrollView SBBUIScrollView_Member;

            [Tooltip("스크롤 뷰 : 길드 소개")]
            public UIScrollView UIScrollView_GuildIntroduction;

            [Tooltip("텍스트 : 길드 소개")]
            public UILabel UILabel_GuildIntroduction;

            [Tooltip("가입 신청 버튼")]
            public UIButton UIButton_Join;

            [Tooltip("닫기 버튼")]
            public UIButton UIButton_Close;
        }

        [Tooltip("UI 요소들")]
        public PopUpGuildInfo.UIElements uiElements;

        /// <summary>
        /// This is the guild last passed to open. The Join button reads its key.
        /// </summary>
        private DC_GUILD guild;

        /// <summary>
        /// These are the members last passed to open, in sorted order. Scroll view rows index into
        /// this list.
        /// </summary>
        private List<DC_GUILD_MEMBER> guildMemberList;

        //
        // Public Methods

        public override void Initialize(bool isAdditiveUI = false)
        {
            // Both handlers are registered here, in Initialize, and not in Awake.
            EventManager.Add<UILogicEvent.Guild_OpenGuildInfo>(new EventManager.Handler<UILogicEvent.Guild_OpenGuildInfo>(this.OpenGuildInfo));
            EventManager.Add<UILogicEvent.Guild_CloseAllPopUp>(new EventManager.Handler<UILogicEvent.Guild_CloseAllPopUp>(this.OnCloseAllPopUp));

            gameObject.SetActive(true); // NGUI가 컴포넌트가 Awake로 초기화되지 않아 크래시가 발생하므로 강제로 한번 종료했다가 킨다.
            gameObject.SetActive(false);
        }

        //
        // Implements MonoBehaviour

        protected override void Awake()
        {
            base.Awake();

            ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.Guild.GuildInfo.Title");
            uiElements.UILabel_GuildName.text = string.Empty;
            ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel);
            ZENMETORTextUtil.localize(uiElements.UILabel_GuildMember, "UI.Guild.GuildInfo.Member");
            setMemberCount(0, 0);
            uiElements.UILabel_GuildIntroduction.text = string.Empty;
            uiElements.UIScrollView_GuildIntroduction.disableDragIfFits = true;
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Join, "UI.Guild.GuildInfo.Join");
            EventDelegate.Set(uiElements.UIButton_Join.onClick, delegate()
            {
                // The popup closes only when the join callback runs. Join uses processOnFail, so
                // some join errors close it through Guild_CloseAllPopUp instead.
                GuildUILogic.Request_GuildJoin(guild.key, delegate()
                {
                    Close();
                });
            });
            EventDelegate.Set(uiElements.UIButton_Close.onClick, delegate()
            {
                Close();
            });

            // Once this is assigned, every row the scroll view initializes is filled by
            // onInitializeItem.
            uiElements.SBBUIScrollView_Member.onInitializeItem = onInitializeItem;
        }

        //
        // Private Methods

        private void setMemberCount(int current, int max)
        {
            // Produces text such as "7/20" for 7 members out of a 20-member cap.
            uiElements.UILabel_GuildMemberCount.text = string.Format("{0}/{1}", current, max);
        }

        private void open(DC_GUILD guild, List<DC_GUILD_MEMBER> guildMemberList)
        {
            Show();

            this.guild = guild;
            this.guildMemberList = guildMemberList;

            // The guild passed by the event is shown as given, with no server request.
            uiElements.UILabel_GuildName.text = guild.name;
            ZENMETORTextUtil.localize(uiElements.UILabel_GuildLevel, "Glossary.Common.Level", guild.level);
            int memberCount = 0;
            if (guildMemberList != null)
            {
                // 아이콘을 어떤 방식으로 정렬할지 몰라 서버에서 주는 그대로 사용하기로 했는데 다른 길드에서는 이런 식으로 한다고 하여 해봤다.
                memberCount = guildMemberList.Count;
                // List.Sort works in place, so the list object carried by the event is reordered
                // too. Members sort by ascending guild member level, and equal levels sort by user
                // name. For example, level 1 "Bo" comes before level 1 "Cy", and both come before
                // any level 2 member.
                guildMemberList.Sort(delegate(DC_GUILD_MEMBER x, DC_GUILD_MEMBER y)
                {
                    int cmp = x.level.CompareTo(y.level);
                    if (cmp != 0)
                    {
                        return cmp;
                    }

                    return FriendGlobals.getUserName(x.auid).CompareTo(FriendGlobals.getUserName(y.auid));
                });
            }
            // A null member list shows 0 members against the cap for the guild's level.
            int maxMemberCount = GuildGlobals.getGuildMaxMemberCount(guild.level);
            // The data count is set after sorting, so rows index into the final order.
            uiElements.SBBUIScrollView_Member.SetDataCount(memberCount);
            setMemberCount(memberCount, maxMemberCount);
            uiElements.UILabel_GuildIntroduction.text = guild.introduce;
            uiElements.UIScrollView_GuildIntroduction.ResetPosition();

            // Join stays disabled while this guild's key is in the account's own join request
            // list.
            uiElements.UIButton_Join.isEnabled = !DataManager.Instance.guild.existsInJoinReqList(guild.key);
        }

        private void onInitializeItem(GameObject go, int index)
        {
            // An index of -1 gives the row a null member, which clears it.
            go.GetComponent<PopUpGuildInfoMemberListItem>().SetData((index != -1) ? this.guildMemberList[index] : null);
        }

        //
        // Event Listeners

        private void OpenGuildInfo(UILogicEvent.Guild_OpenGuildInfo e)
        {
            open(e.guild, e.guildMemberList);
        }

        private void OnCloseAllPopUp(UILogicEvent.Guild_CloseAllPopUp e)
        {
            Close();
        }
    }
}
