/*
 * Popup where the player picks one of seven bulk selection options and applies it to the shared
 * sell state with OK. Opening it through Guild_OpenManyItemsSelector clears the previous choice.
 * Each option button records its index and highlights itself, and OK passes that index to
 * selectManyItems only when one has been picked.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using UnityEngine;
using Fighter = global::CommonDataClass.DC_CHAR;

namespace Coma.OutGame.Guild
{
	public class PopUpManyItemsSelector : PopupBase
	{
		#region 고유 클래스, 구조체

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("안내 텍스트")] public UILabel UILabel_Info;
			[Tooltip("선택 버튼들.\n(순서대로)\n1. 모두 선택\n2. 노말\n3. 매직\n4. 레어\n5. 에픽\n6. 유니크\n7. 레전드")] public UIButton[] Array_Buttons;
			[Tooltip("확인 버튼")] public UIButton UIButton_OK;
			[Tooltip("취소 버튼")] public UIButton UIButton_Cancel;
		}
		#endregion

		#region 멤버

		[Tooltip("UI 요소들")]public UIElements uiElements;

		/// <summary>
		/// -1 means no option is chosen, and OnOpenManyItemsSelector restores it on every open.
		/// </summary>
		private int selectedIndex = -1;

		#endregion

		#region 초기화

		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<Guild_OpenManyItemsSelector>(OnOpenManyItemsSelector);
			EventManager.Add<Guild_CloseAllPopUp>(OnCloseAllPopUp);

			//close
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		#endregion

		#region 메소드

		private void selectButton(int index)
		{
			this.selectedIndex = index;
			updateButtonSelection();
		}

		private void updateButtonSelection()
		{
			// Expects Array_Buttons to hold at least seven buttons. Each button's "selection"
			// child is shown only for the chosen index, so -1 hides all of them.
			for (int i = 0; i < 7; ++i)
			{
				uiElements.Array_Buttons[i].transform.SetChildActive("selection", i == selectedIndex);
			}
		}

		#endregion

		#region UI

		protected override void Awake()
		{
			base.Awake();
				
			uiElements.UILabel_Info.localize("UI.Guild.Selectall.Notice");
			string[] messages = new string[]{
				"UI.Guild.Selectall.Selectall",
				"UI.Guild.Selectall.Normal",
				"UI.Guild.Selectall.Magic",
				"UI.Guild.Selectall.Rare",
				"UI.Guild.Selectall.Epic",
				"UI.Guild.Selectall.Unique",
				"UI.Guild.Selectall.Legend"};
			for (int i = 0; i < 7; ++i) {
				uiElements.Array_Buttons[i].localizeButton( messages[i] );
				// Copying i gives each click handler its own index. The for-loop variable is
				// shared by all iterations, so capturing i directly would make every button report
				// 7.
				int index = i;
				EventDelegate.Set (uiElements.Array_Buttons[i].onClick, () => selectButton(index) );
			}
			uiElements.UIButton_OK.localizeButton("UI.Common.Ok");
			// Without a choice, OK just closes. Index 0 is the select-all option and 1 to 6 follow
			// the grade order of messages.
			EventDelegate.Set(uiElements.UIButton_OK.onClick, () => {
				if (selectedIndex != -1)
					DataManager.Instance.guild.guildItemSell.selectManyItems(selectedIndex);
				Close();
			});
			uiElements.UIButton_Cancel.localizeButton("UI.Common.Cancel");
			EventDelegate.Set(uiElements.UIButton_Cancel.onClick, () => Close() );

		}
		#endregion

		#region Event 리스너

		private void OnOpenManyItemsSelector(Guild_OpenManyItemsSelector e)
		{
			selectButton(-1);
			Show();
		}

		private void OnCloseAllPopUp(Guild_CloseAllPopUp e)
		{
			Close ();
		}

		#endregion

		#region IEnumerators
		#endregion
	}

}
