/*
 * A list row shows one of the player's pending guild join requests, chosen by its position in the
 * guild join request list kept by DataManager. SetData stores that position and shows the guild
 * name, and passing -1 blanks the row. Awake sets up two buttons, Info and Cancel. Info asks for
 * guild info by guild name and sends an event that opens a guild info view from the reply. Cancel
 * asks to cancel the request by guild uid.
 */
namespace Coma.OutGame.Guild {
    using Coma.Data;
    using Coma.OutGame.UILogicEvent;
    using Coma.Utility;
    using CommonDataClass;
    using Newtonsoft.Json.Linq;
    using System;
    using UnityEngine;

    /// <summary>
    /// 길드 가입 대기 목록 UI
    /// </summary>
    public class ContentSearchJoinListItem : MonoBehaviour {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Holds -1 when no request is bound to the row; SetData replaces it and reset restores it.
        /// </summary>
        private int index = -1;

        private void Awake() {
            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Info, "UI.Guild.Search.Info", new object[0]);
            EventDelegate.Set(this.uiElements.UIButton_Info.onClick, delegate {
                // The entry is read again at click time using the stored index, so the click acts
                // on whatever request now sits at that position.
                DC_ACCOUNT_GUILD_JOIN_REQ dc_account_guild_join_req = Singleton<DataManager>.Instance.guild.myJoinReqList[this.index];
                GuildUILogic.Request_GuildInfo(dc_account_guild_join_req.guildname, delegate (JObject jo) {
                    // GuildData is built from the JObject reply, and its guild info and member
                    // list become the event's payload.
                    GuildData data = new GuildData(jo);
                    EventManager.Send<Guild_OpenGuildInfo>(new Guild_OpenGuildInfo(data.guildinfo, data.memberlist), false);
                });
            });
            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Cancel, "UI.Common.Cancel", new object[0]);
            EventDelegate.Set(this.uiElements.UIButton_Cancel.onClick, delegate {
                // No callback is passed, so nothing here runs after the cancel request.
                GuildUILogic.Request_GuildJoinWaitingCancel(Singleton<DataManager>.Instance.guild.myJoinReqList[this.index].guilduid, null);
            });
        }

        private void reset() {
            this.index = -1;
            this.uiElements.UILabel_GuildName.text = string.Empty;
            this.uiElements.UILabel_GuildLevel.text = string.Empty;
        }

        /// <summary>
        /// 데이터 셋팅
        /// </summary>
        public void SetData(int index) {
            // A -1 index clears the row without reading the list.
            if (index == -1) {
                this.reset();
                return;
            }
            this.index = index;
            DC_ACCOUNT_GUILD_JOIN_REQ dc_account_guild_join_req = Singleton<DataManager>.Instance.guild.myJoinReqList[index];
            this.uiElements.UILabel_GuildName.text = dc_account_guild_join_req.guildname;
            // Only the name comes from the request; the level label is left empty.
            this.uiElements.UILabel_GuildLevel.text = string.Empty;
        }

        /// <summary>
        /// UI 요소 구조체
        /// </summary>
        [Serializable]
        public struct UIElements {
            /// <summary>
            /// 길드명
            /// </summary>
            [Tooltip("길드 이름")]
            public UILabel UILabel_GuildName;
            /// <summary>
            /// 길드 레벨
            /// </summary>
            [Tooltip("길드 레벨")]
            public UILabel UILabel_GuildLevel;
            /// <summary>
            /// 정보 버튼
            /// </summary>
            [Tooltip("정보 버튼")]
            public UIButton UIButton_Info;
            /// <summary>
            /// 취소 버튼
            /// </summary>
            [Tooltip("취소 버튼")]
            public UIButton UIButton_Cancel;
        }
    }
}
