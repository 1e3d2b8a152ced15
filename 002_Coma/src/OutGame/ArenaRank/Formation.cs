/*
 * Runs the arena formation popup, where six chessmen sit on nine slots. The layout is a
 * nine-character string: each character is the ID of the chessman in that slot, and '0' marks an
 * empty slot. Opening the popup reloads the stored string and snaps each chessman to its slot.
 * Clicking a chessman selects it and sets the shared UI setting mode to Formation; the next slot
 * click swaps two characters and animates the moved pieces. The mode-changed event drives
 * updateScreen. OK passes the edited string to Request_UpdateArenaRankFormation, and Cancel only
 * closes.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame.ArenaRank
{
	public class Formation : PopupBase
	{
		#region UI 요소들

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("제목")] public UILabel Label_Title;
			[Tooltip("진형 설정 제목")] public UILabel Label_FormationTitle;
			/// <summary>
			/// Order matters: Awake gives element i the FormationID i+1, and getChessmanByID reads
			/// element id-1, so a digit in the layout string picks its chessman directly.
			/// </summary>
			[Tooltip("체스말 (아래 순서대로 6개)\n1. 로비에 배치한 마스터 왼쪽.\n2. 로비에 배치한 마스터 가운데.\n3. 로비에 배치한 마스터 오른쪽.\n4. 졸병 1.\n5. 졸병 2.\n6. 기사.")] public FormationChessman[] Array_FormationChessman;
			/// <summary>
			/// Element i becomes slot index i, which is also the position of character i in the
			/// layout string.
			/// </summary>
			[Tooltip("슬롯 (9개)")] public FormationSlot[] Array_FormationSlot;
			[Tooltip("확인 버튼")] public UIButton Button_OK;
			[Tooltip("취소 버튼")] public UIButton Button_Cancel;

			[Tooltip("말 이동 시간 (초 단위)")] public float chessmanMoveTime;
		}
		[Tooltip("UI 요소들")] public UIElements uiElements;

		#endregion

		#region const

		const int CHESSMAN_COUNT = 6;
		const int SLOT_COUNT = 9;

		#endregion


		/// <summary>
		/// The chessman waiting for a target slot, or null when nothing is selected.
		/// </summary>
		private FormationChessman selectedChessman;
		/// <summary>
		/// Working layout, changed by swaps. It is kept only if OK is pressed, because initScreen
		/// reloads the stored value on every open.
		/// </summary>
		private string formationValue;
		/// <summary>
		/// Slot of the selected chessman, or -1 with no selection.
		/// </summary>
		private int selectedSlotIndex = -1;


		/// <summary>
		/// Registers the open and mode-change handlers. The open handler rebuilds the screen before
		/// showing it, so each opening starts from the stored layout.
		/// </summary>
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.ArenaRank_FormationOpen>(e =>
			{
				initScreen();
				this.Show();
			});
			EventManager.Add<UILogicEvent.ArenaRank_UISettingModeChanged>(e =>
			{
				updateScreen();
			});

			// Activating once lets Unity run Awake now, which wires the buttons, chessmen and
			// slots before the first open event arrives; the popup is then hidden again.
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Awake()
		{
			base.Awake();

			// The move time is static, so this one inspector value applies to every chessman.
			FormationChessman.chessmanMoveTime = uiElements.chessmanMoveTime;

			ZENMETORTextUtil.localize(uiElements.Label_Title, "UI.ArenaRank.Setting.Title");
			ZENMETORTextUtil.localize(uiElements.Label_FormationTitle, "UI.ArenaRank.Formation.Title");

			EventDelegate.Set(uiElements.Button_OK.onClick, () => { close(true); });
			EventDelegate.Set(uiElements.Button_Cancel.onClick, () => { close(false); });

			for (int i = 0; i < CHESSMAN_COUNT; ++i)
			{
				uiElements.Array_FormationChessman[i].initialize((ArenaRankGlobals.FormationID)(i + 1), chessmanClicked);
			}

			for (int i = 0; i < SLOT_COUNT; ++i)
			{
				uiElements.Array_FormationSlot[i].initialize(i, slotClicked);
			}
		}

		/// <summary>
		/// Resets the mode on every close, whether saved or cancelled, so the shared managers are
		/// not left in Formation mode.
		/// </summary>
		protected override void afterClose()
		{
			setMode(ArenaRankGlobals.UISettingMode.None, ArenaRankGlobals.FormationID.None);
		}

		void close(bool save)
		{
			if (save)
			{
				ArenaRankUILogic.Request_UpdateArenaRankFormation(formationValue);
			}
			this.Close();
		}

		/// <summary>
		/// Clears the old highlight and slot before taking the new one. Passing null just
		/// deselects.
		/// </summary>
		void setSelectedChessman(FormationChessman chessman)
		{
			if (selectedChessman != null)
			{
				selectedChessman.setHighlight(false);
				selectedChessman = null;
				selectedSlotIndex = -1;
			}

			if (chessman != null)
			{
				selectedChessman = chessman;
				selectedChessman.setHighlight(true);
				// The slot is looked up from the current working string, so it stays correct after
				// earlier swaps.
				selectedSlotIndex = getSlotIndexByFormationID(chessman.id);
			}
		}

		/// <summary>
		/// Sends the mode to the UI manager and the chessman ID to the skill sequence manager.
		/// None/None clears both.
		/// </summary>
		void setMode(ArenaRankGlobals.UISettingMode uiSettingMode, ArenaRankGlobals.FormationID formationID)
		{
			ArenaRankGlobals.arenaRankUIManager.setUISettingMode(uiSettingMode);
			ArenaRankGlobals.skillSequenceManager.selectFormationID(formationID);
		}

		void setChessmanEnabled(bool value)
		{
			foreach (var chessman in uiElements.Array_FormationChessman)
			{
				chessman.setEnabled(value);
			}
		}

		FormationChessman getChessmanByID(int id)
		{
			return uiElements.Array_FormationChessman[id - 1];
		}

		Vector3 getSlotPositionByIndex(int index)
		{
			return uiElements.Array_FormationSlot[index].transform.localPosition;
		}

		int getSlotIndexByFormationID(ArenaRankGlobals.FormationID id)
		{
			return ArenaRankGlobals.getSlotIndexByFormationID(formationValue, id);
		}

		/// <summary>
		/// Swaps the two characters, then moves each piece to the other slot's position. For
		/// example, if slot 2 holds '5' and slot 6 holds '0', chessman 5 animates to slot 6 and
		/// nothing moves back.
		/// </summary>
		void swapChessman(int index1, int index2)
		{
			if (index1 == index2)
			{
				return;
			}

			char[] chars = formationValue.ToCharArray();

			char temp = chars[index1];
			char temp2 = chars[index2];

			chars[index1] = temp2;
			chars[index2] = temp;

			formationValue = new string(chars);

			// Update chessman UI.
			int chessmanID1 = temp - '0';
			int chessmanID2 = temp2 - '0';

			// A '0' character is an empty slot, so no chessman is moved.
			if (chessmanID1 != 0)
			{
				FormationChessman chessman = getChessmanByID(chessmanID1);
				chessman.setPosition(getSlotPositionByIndex(index2), true);
			}

			if (chessmanID2 != 0)
			{
				FormationChessman chessman = getChessmanByID(chessmanID2);
				chessman.setPosition(getSlotPositionByIndex(index1), true);
			}
		}

		void initScreen()
		{
			formationValue = Singleton<DataManager>.Instance.rankingWarInfo.formation;

			// Anything but exactly nine characters falls back to the fixed default layout, so
			// every slot index from 0 to 8 can be read.
			if (string.IsNullOrEmpty(formationValue) || formationValue.Length != 9)
			{
				formationValue = "465002130";
			}

			foreach (var chessman in uiElements.Array_FormationChessman)
			{
				chessman.reset();
				int index = getSlotIndexByFormationID(chessman.id);
				// Snaps with no animation, so reopening never shows pieces sliding.
				chessman.setPosition(getSlotPositionByIndex(index), false);
			}

			foreach (var slot in uiElements.Array_FormationSlot)
			{
				slot.reset();
			}
		}

		/// <summary>
		/// In Formation mode the chessmen are locked and the slots become the targets; None and
		/// SkillOrder do the reverse. Any other mode leaves the screen as it is.
		/// </summary>
		void updateScreen()
		{
			if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.None)
			{
				setChessmanEnabled(true);

				// All slot reset.
				foreach (var slot in uiElements.Array_FormationSlot)
				{
					slot.reset();
				}
			}
			else if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.Formation)
			{
				setChessmanEnabled(false);

				foreach (var slot in uiElements.Array_FormationSlot)
				{
					// Every slot is clickable, and all but the selected chessman's own slot are
					// highlighted as targets.
					slot.setState(true, slot.index != selectedSlotIndex);
				}
			}
			else if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.SkillOrder)
			{
				setChessmanEnabled(true);

				foreach (var slot in uiElements.Array_FormationSlot)
				{
					slot.reset();
				}
			}
		}

		/// <summary>
		/// Ignored while a move is already pending, so the first selection stays.
		/// </summary>
		void chessmanClicked(FormationChessman chessman)
		{
			if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.Formation)
			{
				return;
			}

			setSelectedChessman(chessman);
			setMode(ArenaRankGlobals.UISettingMode.Formation, chessman.id);
		}

		void slotClicked(FormationSlot slot)
		{
			if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode != ArenaRankGlobals.UISettingMode.Formation)
			{
				return;
			}

			// Clicking the chessman's own slot swaps a slot with itself, which does nothing; it
			// only ends the selection.
			swapChessman(selectedSlotIndex, slot.index);

			setSelectedChessman(null);
			setMode(ArenaRankGlobals.UISettingMode.None, ArenaRankGlobals.FormationID.None);
		}
	}
}
