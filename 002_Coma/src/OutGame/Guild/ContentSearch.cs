/*
 * Runs the guild search tab: a scroll list of recommended or searched guilds on top, and the
 * player's own pending join requests with a used/max count below. Awake wires the controls and
 * scroll callbacks, Initialize subscribes to the recommendation event, and Start draws the first
 * screen. Only two things replace guildDataList: the recommendation handler and the search
 * callback. Every change, including any guild data update event, ends in updateScreen, which
 * resizes both lists so their item callbacks redraw each row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Utility;
using Coma.UI.Component;
using CommonDataClass;
using Coma.Data;
using Newtonsoft.Json;
using Coma.OutGame.UILogicEvent;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;

namespace Coma.OutGame.Guild
{
	public class ContentSearch : ZENMETORContainerBase {
		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		
		[Serializable]
		public struct UIElements {
			[Tooltip("텍스트 : 추천 길드")]
			public UILabel UILabel_GuildTitle;
			[Tooltip("갱신 버튼")]
			public UIButton UIButton_Refresh;
			[Tooltip("검색어")]
			public UIInput UIInput_SearchText;
			[Tooltip("검색 버튼")]
			public UIButton UIButton_Search;
			[Tooltip("추천 길드 목록")]
			public SBBUIScrollView SBBUIScrollView_Guild;
			[Tooltip("텍스트 : 가입 요청 현황")]
			public UILabel UILabel_JoinTitle;
			[Tooltip("텍스트 : 가입 요청 개수")]
			public UILabel UILabel_JoinCount;
			[Tooltip("가입 요청 목록")]
			public SBBUIScrollView SBBUIScrollView_Join;
		}

		/// <summary>
		/// Rows for the upper scroll view, read by index in onInitializeItem; it starts empty, so
		/// the first screen shows no guilds.
		/// </summary>
		List<GuildData> guildDataList = new List<GuildData>();
		
		#region unity event
		
		public override void Initialize ( bool isAdditiveUI = false) {
			EventManager.Add<Guild_SetRecommendedGuild>(OnRecommendedGuild);
		}

		private void Awake() {
			uiElements.UILabel_GuildTitle.localize("UI.Guild.Search.RecommendedGuild");
			
			uiElements.UIInput_SearchText.value = string.Empty;
			uiElements.UIInput_SearchText.characterLimit = 20;
			uiElements.UIInput_SearchText.GetComponent<UILabel>().multiLine = false;
			uiElements.UIInput_SearchText.localizeDefaultText( "UI.Guild.Search.Input.DefaultText");
			// The input is rewritten through UnicodeRange.Check on every change, so the value sent
			// by the search button is the checked text.
			EventDelegate.Add( uiElements.UIInput_SearchText.onChange, () => {
				uiElements.UIInput_SearchText.value = UnicodeRange.Check(uiElements.UIInput_SearchText.value);
			});
			
			uiElements.UIButton_Refresh.localizeButton();
			// Refresh only sends the request; the list is refilled when a
			// Guild_SetRecommendedGuild event reaches OnRecommendedGuild.
			EventDelegate.Set( uiElements.UIButton_Refresh.onClick, () => {
				GuildUILogic.Request_GuildRecommend();
			});
			
			uiElements.UIButton_Search.localizeButton("UI.Guild.Search.SearchGuild");
			EventDelegate.Set( uiElements.UIButton_Search.onClick, () => {
				// A search result replaces the whole list with a single guild built from the
				// response.
				GuildUILogic.Request_GuildInfo( uiElements.UIInput_SearchText.value, (result) => {
					guildDataList.Clear();
					guildDataList.Add( new GuildData(result));
					updateScreen();
				});
			});
			
			uiElements.UILabel_JoinTitle.localize("UI.Guild.Search.JoinList");
			
			uiElements.SBBUIScrollView_Guild.onInitializeItem = onInitializeItem;
			uiElements.SBBUIScrollView_Join.onInitializeItem = join_onInitializeItem;
			
			EventManager.Add<Guild_UpdateDataGuild>(OnUpdateDataGuild);
		}

		private void Start() {
			updateScreen();
		}
		#endregion

		private void updateScreen() {
			// Setting the count makes the scroll view call onInitializeItem for its rows, so this
			// must come after guildDataList is changed.
			uiElements.SBBUIScrollView_Guild.SetDataCount( guildDataList.Count);

			int joinCount = DataManager.Instance.guild.myJoinReqList.Count;
			// The maximum is read from the global value table and truncated to int, for example
			// 5.0 becomes 5; with 2 pending requests the label reads "2/5".
			int maxJoinCount = (int)GlobalValueTable.Get(2008).valueNum;
			uiElements.SBBUIScrollView_Join.SetDataCount( joinCount);
			setJoinCount( joinCount, maxJoinCount);
		}

		/// <summary>
		/// SBBUIScrollView의 OnInitializeItem 이벤트에 등록할 메서드
		/// </summary>
		public void onInitializeItem( GameObject go, int index) {
			// Index -1 passes null, which makes the row clear itself through its Reset.
			go.GetComponent<ContentSearchListItem>().SetData( index == -1 ? null : guildDataList[index]);
		}

		/// <summary>
		/// SBBUIScrollView의 OnInitializeItem 이벤트에 등록할 메서드
		/// </summary>
		public void join_onInitializeItem( GameObject go, int index) {
			// The row receives only an index into the player's join request list and reads the
			// request data itself.
			go.GetComponent<ContentSearchJoinListItem>().SetData( index == -1 ? -1 : index);
		}

		private void setJoinCount( int current, int max) {
			uiElements.UILabel_JoinCount.text = string.Format("{0}/{1}", current, max);
		}
		#region event handler
		private void OnUpdateDataGuild(Guild_UpdateDataGuild e) {
			updateScreen();
		}

		private void OnRecommendedGuild(Guild_SetRecommendedGuild e) {
			guildDataList.Clear();
			
			for(int i = 0, cnt = e.guildList.Count; i < cnt; ++i) {
				guildDataList.Add( new GuildData( e.guildList[i]));
			}
			
			updateScreen();
		}
		#endregion
	
	}
}
