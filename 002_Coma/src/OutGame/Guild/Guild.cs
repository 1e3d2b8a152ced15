/*
 * Drives the guild scene, which shows tabs that depend on whether the player is in a guild. Awake
 * registers five tabs, each pairing a button with a content object, and subscribes to guild data
 * and store events. Start draws the first state and then asks for fresh account guild info; each
 * later Guild_UpdateDataGuild event rechecks which tabs are allowed and moves the selection when
 * the current tab no longer fits. Only the selected tab's content is active. The guild store popup
 * is created on first request and reused afterwards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Coma.Utility;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.UI.Component;
using Coma.UI;

namespace Coma.OutGame.Guild
{
	public class Guild : OutGameScene {
		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		
		[Serializable]
		public struct UIElements {
			[Tooltip("탭 버튼 그룹 : 길드 없음")]
			public GameObject TabButtonGroup_GuildNo;
			[Tooltip("탭 버튼 그룹 : 길드 있음")]
			public GameObject TabButtonGroup_GuildYes;
			[Tooltip("탭 버튼 : 검색")]
			public UIButton TabButton_Search;
			[Tooltip("컨텐츠 : 검색")]
			public GameObject GameObject_Search;
			[Tooltip("탭 버튼 : 길드 생성")]
			public UIButton TabButton_Create;
			[Tooltip("컨텐츠 : 길드 생성")]
			public GameObject GameObject_Create;
			[Tooltip("탭 버튼 : 길드")]
			public UIButton TabButton_Guild;
			[Tooltip("컨텐츠 : 길드")]
			public GameObject GameObject_Guild;
			[Tooltip("탭 버튼 : 길드 활동")]
			public UIButton TabButton_Log;
			[Tooltip("컨텐츠 : 길드 활동")]
			public GameObject GameObject_Log;
			[Tooltip("탭 버튼 : 길드 관리")]
			public UIButton TabButton_Config;
			[Tooltip("컨텐츠 : 길드 관리")]
			public GameObject GameObject_Config;

			[Tooltip("상점 팝업 프리팹")]
			public GameObject storePopupPrefab;
		}

		#region TabType, TabData
		/// <summary>
		/// Links a tab type to its button and content so updateByTabType can walk them all in one
		/// loop.
		/// </summary>
		private struct TabData {
			public UIButton tabButton;
			public TabType tabType;
			public GameObject content;
		}

		private enum TabType {
			Search,
			Create,
			Guild,
			Log,
			Config,
		}
		#endregion

		/// <summary>
		/// Search is the starting tab; updateByGuildState moves it to Guild when the player already
		/// has a guild.
		/// </summary>
		private TabType selectedTabType = TabType.Search;
		private List<TabData> tabDataList;
		
		private StorePopup storePopup;
		#region unity lifecycle
		protected override void Awake() {
			base.Awake();

			tabDataList = new List<TabData>();
			
			configTab( TabType.Search, uiElements.TabButton_Search, uiElements.GameObject_Search, "UI.Guild.TabType.Search");
			configTab( TabType.Create, uiElements.TabButton_Create, uiElements.GameObject_Create, "UI.Guild.TabType.Create");
			configTab( TabType.Guild, uiElements.TabButton_Guild, uiElements.GameObject_Guild, "UI.Guild.TabType.Guild");
			configTab( TabType.Log, uiElements.TabButton_Log, uiElements.GameObject_Log, "UI.Guild.TabType.Log");
			configTab( TabType.Config, uiElements.TabButton_Config, uiElements.GameObject_Config, "UI.Guild.TabType.Config");

			EventManager.Add<Guild_UpdateDataGuild>(OnUpdateDataGuild);
			EventManager.Add<Guild_OpenGuildStore>(OnOpenGuildStore);
		}

		protected override void Start() {
			base.Start();
			
			// The scene is registered with "Lobby" as the scene it belongs to before any tab state
			// is drawn.
			EventManager.Send(new Event.SetCurrentScene(this, "Lobby", null));

			// updateByGuildState calls selectTab only when the selection is invalid, so
			// updateByTabType is called next to show the content in the case where the default
			// Search tab stays selected.
			updateByGuildState();
			updateByTabType();
			
			// The answer arrives later; the Guild_UpdateDataGuild event then reruns
			// updateByGuildState.
			GuildUILogic.Request_AccountGuildInfo(); // 길드 정보 갱신
		}
		#endregion

		/// <summary>
		/// 탭 설정
		/// </summary>
		private void configTab( TabType tabType, UIButton tabButton, GameObject content, string tabText) {
			// All three fields are set before the struct is added, which the compiler requires of
			// an unassigned local struct.
			TabData tabData;
			tabData.tabButton = tabButton;
			tabData.tabType = tabType;
			tabData.content = content;
			tabDataList.Add( tabData);

			tabButton.localizeButton(tabText);
			// The lambda captures this call's tabType parameter, so each button selects its own
			// tab.
			EventDelegate.Set( tabButton.onClick, () => {
				selectTab(tabType);
			});
		}
		/// <summary>
		/// 탭 선택
		/// </summary>
		private void selectTab(TabType tabType) {
			// Clicking the tab that is already selected does nothing, so the display is not
			// refreshed.
			if (tabType == selectedTabType) {
				return;
			}

			selectedTabType = tabType;
			updateByTabType();
		}

		/// <summary>
		/// 선택된 탭타입 갱신
		/// </summary>
		private void updateByTabType() {
			
			// 선택된 버튼 백그라운드와 컨텐츠 켜기
			foreach( var tabData in tabDataList) {
				if (tabData.tabType == selectedTabType) {
					// Only the selected toggle is set on; the other tabs have just their content
					// hidden here.
					tabData.tabButton.GetComponent<UIToggle>().value = true;
					tabData.content.SetActive(true);
				} else {
					tabData.content.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 길드 상태에 따른 UI 변경
		/// </summary>
		private void updateByGuildState() {
			bool hasGuild = DataManager.Instance.guild.hasGuild();
			bool allowToGuildConfig = DataManager.Instance.guild.allowToGuildConfig();
			// The config tab button is shown only to members the guild data allows to manage the
			// guild, independent of which button group is visible.
			uiElements.TabButton_Config.gameObject.SetActive(allowToGuildConfig);

			if (hasGuild) {
				uiElements.TabButtonGroup_GuildNo.SetActive(false);
				uiElements.TabButtonGroup_GuildYes.SetActive(true);

				// When the player has just joined a guild while on Search or Create, the selection
				// moves to the Guild tab.
				if (!isValidSelectedTabType()) {
					selectTab(TabType.Guild);	
				}
			} else {
				uiElements.TabButtonGroup_GuildNo.SetActive(true);
				uiElements.TabButtonGroup_GuildYes.SetActive(false);

				// When the player has left a guild while on Guild, Log or Config, the selection
				// falls back to Search.
				if (!isValidSelectedTabType()) {
					selectTab(TabType.Search);	
				}
			}
		}

		/// <summary>
		/// 현재 설정된 탭타입이 길드 상태에 유효한지
		/// </summary>
		/// <returns></returns>
		private bool isValidSelectedTabType() {
			bool hasGuild = DataManager.Instance.guild.hasGuild();
			bool allowToGuildConfig = DataManager.Instance.guild.allowToGuildConfig();
			
			// Guild and Log need a guild; Config also needs management rights; Search and Create
			// are valid only without a guild. Any other value falls through to false.
			switch (selectedTabType) {
				case TabType.Guild:
				case TabType.Log: return hasGuild;
				case TabType.Config: return hasGuild && allowToGuildConfig;
				case TabType.Search:
				case TabType.Create: return !hasGuild;
			}
			
			return false;
		}
		
		#region event handler
		/// <summary>
		/// 길드 데이터 갱신되면 호출
		/// </summary>
		private void OnUpdateDataGuild(Guild_UpdateDataGuild e) {
			updateByGuildState();
		}

		private void OnOpenGuildStore( Guild_OpenGuildStore e) {
			if (storePopup == null) {
				// The popup is made a child of the current scene object once and kept in
				// storePopup, so later requests reuse the same instance.
				storePopup = NGUITools.AddChild( SceneBase.currentScene.gameObject, uiElements.storePopupPrefab).GetComponent<StorePopup>();
			}

			storePopup.Show(ShopType.Guild);
		}

		#endregion
	}
}
