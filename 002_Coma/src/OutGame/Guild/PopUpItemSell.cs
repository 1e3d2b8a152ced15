/*
 * Runs the guild contribution popup, where the player moves owned items into a sell list and sees
 * the guild coin and contribution the sale would give. A Guild_OpenItemSell event resets the
 * shared state in DataManager.Instance.guild.guildItemSell and shows the popup. Each later
 * Guild_ItemSellDataChanged event redraws the counts, both scroll lists, the totals and the
 * contribution bar from that same state. The list rows and the bulk selector popup change that
 * state directly, so this class mostly reads it; only the clear-all and contribute buttons act on
 * it from here. Initialize has to run before any of these events arrive, because it is what
 * registers the listeners.
 */
using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using UnityEngine;
using Fighter = global::CommonDataClass.DC_CHAR;

namespace Coma.OutGame.Guild
{
	using Action = System.Action;
	public class PopUpItemSell : PopupBase
	{
		#region 고유 클래스, 구조체

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 제목")] public UILabel UILabel_Title;
			[Tooltip("텍스트 : 안내")] public UILabel UILabel_Info;
			[Tooltip("아이템을 추가해 주세요")] public GameObject GameObject_PleaseItemAdd;
			[Tooltip("텍스트 : 아이템을 추가해 주세요")] public UILabel UILabel_PleaseItemAdd;
			[Tooltip("보유 아이템 목록")] public SBBUIScrollView SBBUIScrollView_ItemsMine;
			[Tooltip("판매할 아이템 목록")] public SBBUIScrollView SBBUIScrollView_ItemsToSell;
			[Tooltip("텍스트 : 선택 아이템 제목")] public UILabel UILabel_TitleItemToSell;
			[Tooltip("텍스트 : 보유 아이템 제목")] public UILabel UILabel_TitleOwnedItem;
			[Tooltip("텍스트 : 판매할 아이템 개수")] public UILabel UILabel_ItemCountToSell;
			[Tooltip("텍스트 : 길드 코인 획득량 제목")] public UILabel UILabel_GuildCoinTitle;
			[Tooltip("텍스트 : 길드 코인 획득량 값")] public UILabel UILabel_GuildCoin;
			[Tooltip("텍스트 : 길드 누적 기여도 : 현재/최대 값")] public UILabel UILabel_GuildAccumulatedContributiveness;
			[Tooltip("길드 누적 기여도 막대 : 현재량")] public UISprite UISprite_GuildAccumulatedContributivenessOld;
			[Tooltip("길드 누적 기여도 막대 : 획득량")] public UISprite UISprite_GuildAccumulatedContributivenessNew;
			[Tooltip("텍스트 : 길드 누적 기여도 : 획득량 제목")] public UILabel UILabel_GuildAccumulatedContributivenessNewTitle;
			[Tooltip("텍스트 : 길드 누적 기여도 : 획득량 값")] public UILabel UILabel_GuildAccumulatedContributivenessNew;
			[Tooltip("텍스트 : 길드 레벨")] public UILabel UILabel_GuildLevelOld;
			[Tooltip("길드 레벨이 상승할 때 표시할 영역")] public GameObject GameObject_GuildLevelNew;
			[Tooltip("텍스트 : 상승될 길드 레벨")] public UILabel UILabel_GuildLevelNew;
			[Tooltip("전체 삭제 버튼")] public UIButton UIButton_RemoveAllItems;
			[Tooltip("일괄 선택 버튼")] public UIButton UIButton_AddManyItems;
			[Tooltip("확인 버튼")] public UIButton UIButton_OK;
			[Tooltip("취소 버튼")] public UIButton UIButton_Cancel;
			[Tooltip("닫기 버튼")] public UIButton UIButton_Close;
		}

		#endregion

		#region 멤버

		[Tooltip("UI 요소들")]public UIElements uiElements;

		private DC_GUILD guild;
		private List<DC_GUILD_MEMBER> guildMemberList;


		#endregion

		#region 초기화

		/// <summary>
		/// Registers the three listeners, then activates and deactivates the object once. Unity
		/// runs Awake the first time an object becomes active, so this wires the labels and buttons
		/// while leaving the popup hidden until an open event arrives.
		/// </summary>
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<Guild_OpenItemSell>(OnOpenItemSell);
			EventManager.Add<Guild_ItemSellDataChanged>(OnItemSellDataChanged);
			EventManager.Add<Guild_CloseAllPopUp>(OnCloseAllPopUp);

			//close
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Awake()
		{
			base.Awake();

			uiElements.UILabel_Title.localize("UI.Guild.Guild.Button.Contribute");
			uiElements.UILabel_Info.localize("UI.Guild.Contribute.Notice");
			EventDelegate.Set(uiElements.UIButton_Close.onClick, () => Close());
			uiElements.UILabel_PleaseItemAdd.localize("UI.Guild.Contribution.PleaseItemAdd");
			uiElements.UILabel_TitleItemToSell.localize("UI.Guild.Contribution.SelectedItems");
			uiElements.UILabel_TitleOwnedItem.localize("UI.Guild.Contribution.OwnedItems");
			uiElements.UILabel_GuildCoinTitle.localize("UI.Guild.Contribution.AcquireGuildCoin");
			uiElements.UILabel_GuildAccumulatedContributivenessNewTitle.localize("UI.Guild.Contribution.AcquireContributiveness");

			// As rows come into view, each scroll view hands the row object and a data index to
			// these callbacks, which fill the row from the sell state.
			uiElements.SBBUIScrollView_ItemsMine.onInitializeItem = this.ItemsMine_onInitializeItem;
			uiElements.SBBUIScrollView_ItemsToSell.onInitializeItem = this.ItemsToSell_onInitializeItem;

			uiElements.UIButton_OK.localizeButton("UI.Guild.Contribute");
			EventDelegate.Set(uiElements.UIButton_OK.onClick, () =>
			{
				// With an empty sell list the OK button does nothing and no confirmation appears.
				if (DataManager.Instance.guild.guildItemSell.countItemsToSell == 0)
					return;

				// Asks for confirmation and shows the contribution and coin totals as currency.
				// The contribution starts only if the player answers yes.
				SceneBase.ShowMessage(Localization.Format("UI.Guild.Contribute.Confirm", ZENMETORTextUtil.currencyFormat(DataManager.Instance.guild.guildItemSell.getTotalGuildContributiveness()), ZENMETORTextUtil.currencyFormat(DataManager.Instance.guild.guildItemSell.getTotalGuildCoin())),
					MessageBox.Type.YESNO,
					result =>
					{
						if (result)
						{
							// startContribute gets an empty completion callback, so nothing in
							// this popup reacts directly when the contribution finishes.
							DataManager.Instance.guild.guildItemSell.startContribute(() =>
							{
							});
						}
					});
			});

			uiElements.UIButton_AddManyItems.localizeButton("UI.Guild.Selectall");
			EventDelegate.Set(uiElements.UIButton_AddManyItems.onClick, () => {
				// Bulk selection is handed to PopUpManyItemsSelector through an event rather than
				// a direct reference.
				EventManager.Send<Guild_OpenManyItemsSelector>();
			});
			uiElements.UIButton_RemoveAllItems.localizeButton("UI.Guild.Contribution.ClearAllAddedItems");
			EventDelegate.Set(uiElements.UIButton_RemoveAllItems.onClick, () => {
				DataManager.Instance.guild.guildItemSell.removeAllItems();
			});
		}

		#endregion

		#region 메소드

		/// <summary>
		/// Resets the sell state before showing the popup. open does not call updateScreen itself,
		/// so the labels and lists reflect the state only once a Guild_ItemSellDataChanged event
		/// arrives.
		/// </summary>
		private void open()
		{
			DataManager.Instance.guild.guildItemSell.init();

			Show();
		}

		#endregion

		#region UI

		/// <summary>
		/// Rebuilds the whole view from guildItemSell on every call; the type argument only decides
		/// how the two lists scroll afterwards.
		/// </summary>
		private void updateScreen(Guild_ItemSellDataChanged.Type type)
		{
			// Shows the selection as selected/limit; for example, 3 items against a limit of 20
			// prints "3/20".
			uiElements.UILabel_ItemCountToSell.text = string.Format("{0}/{1}", DataManager.Instance.guild.guildItemSell.countItemsToSell, DataManager.Instance.guild.guildItemSell.itemSellMaxCount);

			uiElements.SBBUIScrollView_ItemsMine.SetDataCount(DataManager.Instance.guild.guildItemSell.countItemsMine);
			uiElements.SBBUIScrollView_ItemsToSell.SetDataCount(DataManager.Instance.guild.guildItemSell.countItemsToSell);

			// The "please add items" hint is visible exactly when the sell list is empty.
			uiElements.GameObject_PleaseItemAdd.SetActive(DataManager.Instance.guild.guildItemSell.countItemsToSell == 0);

			//길드코인
			uiElements.UILabel_GuildCoin.text = ZENMETORTextUtil.currencyFormat(DataManager.Instance.guild.guildItemSell.getTotalGuildCoin());

			//누적 기여도
			int newContributiveness = DataManager.Instance.guild.guildItemSell.getTotalGuildContributiveness();
			uiElements.UILabel_GuildAccumulatedContributivenessNew.text = ZENMETORTextUtil.currencyFormat(newContributiveness);

			//기여도 바
			int guildLevel = DataManager.Instance.guild.guild.level;
			// Looks up the table row for the current guild level. When there is none, the bar, the
			// counter and both level labels are blanked, and the scroll adjustments further down
			// are skipped.
			GuildTable table = GuildTable.Get(guildLevel);
			if (table == null)
			{
				uiElements.UILabel_GuildAccumulatedContributiveness.text = string.Empty;
				uiElements.UISprite_GuildAccumulatedContributivenessOld.fillAmount = 0.0f;
				uiElements.UISprite_GuildAccumulatedContributivenessNew.fillAmount = 0.0f;

				uiElements.GameObject_GuildLevelNew.SetActive(false);

				uiElements.UILabel_GuildLevelOld.localize(null);
				uiElements.UILabel_GuildLevelNew.text = string.Empty;
			}
			else
			{
				// The guild counts as maxed when its level equals the ID of the last table row. In
				// that case the bar is drawn full and no level-up preview is shown.
				if (guildLevel == GuildTable.table[GuildTable.table.Count - 1].ID)
				{
					//최대
					uiElements.UILabel_GuildAccumulatedContributiveness.localize("UI.Common.Max");

					uiElements.UISprite_GuildAccumulatedContributivenessOld.fillAmount = 1.0f;
					uiElements.UISprite_GuildAccumulatedContributivenessNew.fillAmount = 0.0f;

					uiElements.UILabel_GuildLevelOld.localize("Glossary.Common.Level", guildLevel);

					uiElements.GameObject_GuildLevelNew.SetActive(false);
					uiElements.UILabel_GuildLevelNew.text = string.Empty;
				}
				else
				{
					//최대가 아니다
					int oldContributiveness = DataManager.Instance.guild.guild.exp;
					int oldCurrent, oldNext, oldGuildLevel;
					// Each call splits a total contribution into a level and the progress within
					// that level (current out of next). The first call uses the guild's stored
					// exp; the second adds the pending contribution from the sell list.
					GuildGlobals.calculateGuildContributivenessValues(oldContributiveness, out oldGuildLevel, out oldCurrent, out oldNext);

					int newCurrent, newNext, newGuildLevel;
					GuildGlobals.calculateGuildContributivenessValues(oldContributiveness + newContributiveness, out newGuildLevel, out newCurrent, out newNext);

					// The counter shows progress after the pending contribution is applied, not
					// before it.
					uiElements.UILabel_GuildAccumulatedContributiveness.text = string.Format("{0}/{1}", ZENMETORTextUtil.currencyFormat(newCurrent), ZENMETORTextUtil.currencyFormat(newNext));
					uiElements.UILabel_GuildLevelOld.localize("Glossary.Common.Level", guildLevel);

					// If the pending contribution crosses a level, the old-progress bar is cleared
					// and the new bar shows only progress inside the new level. For example,
					// newCurrent 300 of newNext 1000 fills 0.3, and the new level number is shown
					// alongside.
					if (newGuildLevel > guildLevel)
					{
						uiElements.UISprite_GuildAccumulatedContributivenessOld.fillAmount = 0.0f;
						uiElements.UISprite_GuildAccumulatedContributivenessNew.fillAmount = (float)newCurrent / (float)newNext;

						uiElements.GameObject_GuildLevelNew.SetActive(true);
						uiElements.UILabel_GuildLevelNew.text = newGuildLevel.ToString();
					}
					else
					{
						// Without a level-up, both fills are measured within the same level, so
						// the new fill exceeds the old one by the pending share. For example, old
						// 200/1000 and new 450/1000 give fills of 0.2 and 0.45.
						uiElements.UISprite_GuildAccumulatedContributivenessOld.fillAmount = (float)oldCurrent / (float)oldNext;
						uiElements.UISprite_GuildAccumulatedContributivenessNew.fillAmount = (float)newCurrent / (float)newNext;

						uiElements.GameObject_GuildLevelNew.SetActive(false);
						uiElements.UILabel_GuildLevelNew.text = string.Empty;
					}
				}

				//초기화/전체 삭제시에는 위로 스크롤
				if (type == Guild_ItemSellDataChanged.Type.Reset || type == Guild_ItemSellDataChanged.Type.RemoveAll)
					uiElements.SBBUIScrollView_ItemsToSell.scrollToIndex(0);

				//아이템을 추가한 상황은 밑으로 스크롤
				if (type == Guild_ItemSellDataChanged.Type.Add || type == Guild_ItemSellDataChanged.Type.AddMany)
					uiElements.SBBUIScrollView_ItemsToSell.scrollToIndex(99999);

				//보유 아이템은 초기화일때만 위로 스크롤
				if (type == Guild_ItemSellDataChanged.Type.Reset)
					uiElements.SBBUIScrollView_ItemsMine.scrollToIndex(0);
			}
		}

		/// <summary>
		/// An index of -1 blanks the row instead of reading the list; any other index reads the
		/// owned item at that position.
		/// </summary>
		private void ItemsMine_onInitializeItem(GameObject go, int index)
		{
			if (index == -1) {
				go.GetComponent<PopUpItemSellMyListItem>().SetData(null);
				return;
			}

			go.GetComponent<PopUpItemSellMyListItem>().SetData(DataManager.Instance.guild.guildItemSell.getMyItemAt(index));
		}

		/// <summary>
		/// Same pattern as the owned list: -1 blanks the row, and any other index reads the
		/// sell-list item at that position.
		/// </summary>
		private void ItemsToSell_onInitializeItem(GameObject go, int index)
		{
			if (index == -1) {
				go.GetComponent<PopUpItemSellSellListItem>().SetData(null);
				return;
			}

			go.GetComponent<PopUpItemSellSellListItem>().SetData(DataManager.Instance.guild.guildItemSell.getSellItemAt(index));
		}

		#endregion

		#region Event 리스너

		private void OnOpenItemSell(Guild_OpenItemSell e)
		{
			open();
		}

		private void OnItemSellDataChanged(Guild_ItemSellDataChanged e)
		{
			updateScreen(e.type);
		}

		/// <summary>
		/// PopUpManyItemsSelector also listens for this event, so one send closes both popups.
		/// </summary>
		private void OnCloseAllPopUp(Guild_CloseAllPopUp e)
		{
			Close ();
		}

		#endregion

		#region IEnumerators

		#endregion
	}

}
