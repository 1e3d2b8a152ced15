/*
 * Draws one guild row in the search list: name, level, master name, a free-join marker, and Info
 * and Join buttons. SetData stores the GuildData that both button handlers later read, and a null
 * argument resets the row to a blank, non-joinable state.
 */
using Coma.Utility;
using UnityEngine;
using System;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using CommonDataClass;

namespace Coma.OutGame.Guild
{
	public class ContentSearchListItem : MonoBehaviour {
		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		GuildData guildData;
		
		[Serializable]
		public struct UIElements {
			[Tooltip("길드 이름")]
			public UILabel UILabel_GuildName;
			[Tooltip("길드 레벨")]
			public UILabel UILabel_GuildLevel;
			[Tooltip("길드장 이름")]
			public UILabel UILabel_GuildMasterName;
			[Tooltip("자유 가입")]
			public GameObject GameObject_FreeJoin;
			[Tooltip("자유 가입 텍스트")]
			public UILabel UILabel_FreeJoin;
			[Tooltip("정보 버튼")]
			public UIButton UIButton_Info;
			[Tooltip("가입 버튼")]
			public UIButton UIButton_Join;
		}

		private void Awake() {
			uiElements.UILabel_FreeJoin.localize("UI.Guild.Search.OpenGuild");
			
			uiElements.UIButton_Info.localizeButton("UI.Guild.Search.Info");
			EventDelegate.Set( uiElements.UIButton_Info.onClick, () => {
				// A GuildData built from a DC_GUILD alone has no member list, so the full guild is
				// fetched by name before the info panel opens; rows that already hold members open
				// straight away.
				if (guildData.memberlist == null || guildData.memberlist.Count == 0) {
					GuildUILogic.Request_GuildInfo( guildData.guildinfo.name, jo => {
						openGuildInfo( new GuildData(jo));
					});
				} else {
					openGuildInfo( guildData);
				}
			});
			
			uiElements.UIButton_Join.localizeButton("UI.Guild.Search.Join");
			EventDelegate.Set( uiElements.UIButton_Join.onClick, () => {
				// The request is keyed by the guild key, not its name.
				GuildUILogic.Request_GuildJoin( guildData.guildinfo.key);
			});
		}

		private void openGuildInfo( GuildData guildData) {
			// The info panel is opened through an event rather than directly, carrying the guild
			// info and its member list.
			EventManager.Send<Guild_OpenGuildInfo>(new Guild_OpenGuildInfo( guildData.guildinfo, guildData.memberlist));
		}
		
		private void Reset() {
			guildData = null;
			
			uiElements.UILabel_GuildName.text = string.Empty;
			uiElements.UILabel_GuildLevel.localize();
			uiElements.UILabel_GuildMasterName.text = string.Empty;
			
			uiElements.GameObject_FreeJoin.SetActive( false);
			// A cleared row cannot send a join request.
			uiElements.UIButton_Join.isEnabled = false;
		}

		/// <summary>
		/// 데이터 설정
		/// </summary>
		public void SetData(GuildData guildData) {
			if (guildData == null) {
				Reset();
				return;
			}
			
			this.guildData = guildData;
			
			uiElements.UILabel_GuildName.text = guildData.guildinfo.name;
			uiElements.UILabel_GuildLevel.localize( "Glossary.Common.Level", guildData.guildinfo.level);
			uiElements.UILabel_GuildMasterName.text = UIURLLabel.MakeVisitAccountText(guildData.guildinfo.masternickname);
			
			// A joinpermit value of 0 marks the guild as open to free joining.
			uiElements.GameObject_FreeJoin.SetActive( guildData.guildinfo.joinpermit == 0);
			
			// The button is disabled when this guild's key is already in the player's join request
			// list, so the same guild cannot be requested twice from here.
			uiElements.UIButton_Join.isEnabled = !DataManager.Instance.guild.existsInJoinReqList( guildData.guildinfo.key);
		}
		
	}
}
