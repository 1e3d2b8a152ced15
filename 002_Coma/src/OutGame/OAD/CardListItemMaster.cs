/*
 * Fills one master row of the card list from a DC_CHAR entry and reacts to the row's buttons.
 * SetData either clears the row through Reset or shows level, name, transcendence level, stars,
 * icon, an in-use marker and a selection highlight. It reads the in-use and selection state from
 * the map manager. The Info and Select handlers, set once in Start, read masterID at click time,
 * so they always act on the most recent SetData.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.OAD
{
	public class CardListItemMaster : MonoBehaviour
	{
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 사용중")]
			public UILabel UILabel_Using;

			[Tooltip("사용중 표시")]
			public GameObject GameObject_Using;

			[Tooltip("선택 표시")]
			public GameObject GameObject_Selection;



			[Tooltip("별 표시 (5개)")]
			public UISprite[] Array_Star;

			[Tooltip("텍스트 : 레벨")]
			public UILabel UILabel_Level;

			[Tooltip("텍스트 : 이름")]
			public UILabel UILabel_Name;

			[Tooltip("텍스트 : 초월 레벨")]
			public UILabel UILabel_TranscendenceLevel;

			[Tooltip("버튼 : 카드 선택")]
			public UIButton UIButton_Select;

			[Tooltip("아이콘")]
			public UISprite UITexture_Icon;

			[Tooltip("버튼 : 정보 보기")]
			public UIButton UIButton_Info;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Greater than zero only while the row shows a master. Reset sets it to 0, which makes
		/// both button handlers do nothing.
		/// </summary>
		private int masterID;

		private void Start()
		{
			ZENMETORTextUtil.localize(uiElements.UILabel_Using, "UI.MasterInfo.Used");
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Info, "Glossary.Info");

			EventDelegate.Set(uiElements.UIButton_Info.onClick, () =>
			{
				if (masterID > 0)
					EventManager.Send(new OAD_OpenInfoMaster(masterID));
			});

			EventDelegate.Set(uiElements.UIButton_Select.onClick, () =>
			{
				if (masterID > 0)
					Singleton<DataManager>.Instance.oad.mapManager.startCardPlacement(CommonDataClass.OadMapObjectType.Master, masterID);
			});
		}

		/// <summary>
		/// Restores the empty-row state. Unlike the monster and tower rows, this leaves the Select
		/// button active.
		/// </summary>
		private void Reset()
		{
			masterID = 0;

			ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
			ZENMETORTextUtil.localize(uiElements.UILabel_Name, null);
			ZENMETORTextUtil.setTranscendenceLevel(uiElements.UILabel_TranscendenceLevel, 0);
			uiElements.GameObject_Using.SetActive(false);
			uiElements.UIButton_Select.gameObject.SetActive(true);
			uiElements.GameObject_Selection.SetActive(false);
			uiElements.UITexture_Icon.spriteName = string.Empty;
			showStar(0);
		}

		/// <summary>
		/// Expects at least five entries in Array_Star. For example, a count of 3 lights the first
		/// three stars and turns the last two off. A count of 0 or less turns all five off.
		/// </summary>
		private void showStar(int count)
		{
			for (int i = 0; i < 5; ++i)
				uiElements.Array_Star[i].spriteName = i < count ? "star_on" : "star_off";
		}

		public void SetData(int index, CommonDataClass.DC_CHAR dcChar)
		{
			if (-1 == index || null == dcChar)
			{
				Reset();
				return;
			}

			// A master that cannot be looked up from the sid also clears the row.
			Master master = Master.Get(dcChar.sid);
			if (null == dcChar || null == master)
			{
				Reset();
				return;
			}

			// Names the Select button after the row index, so index 4 gives
			// "oad_card_list_master_4".
			uiElements.UIButton_Select.name = string.Format("oad_card_list_master_{0}", index);

			masterID = dcChar.sid;

			ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", dcChar.lv);
			ZENMETORTextUtil.localize(uiElements.UILabel_Name, master.name);
			ZENMETORTextUtil.setTranscendenceLevel(uiElements.UILabel_TranscendenceLevel, dcChar.tc_lv);
			bool isUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMaster(masterID);
			uiElements.GameObject_Using.SetActive(isUsed);
			// A master already in use shows the in-use marker instead of the Select button, so it
			// cannot be placed twice.
			uiElements.UIButton_Select.gameObject.SetActive(!isUsed);

			bool selection = false;
			// The row is highlighted only while card placement is active and the selected card is
			// this exact master.
			if (Singleton<DataManager>.Instance.oad.mapManager.cardPlacementMode &&
				Singleton<DataManager>.Instance.oad.mapManager.selectedCardType == CommonDataClass.OadMapObjectType.Master &&
				Singleton<DataManager>.Instance.oad.mapManager.selectedCardID == masterID)
			{
				selection = true;
			}
			uiElements.GameObject_Selection.SetActive(selection);

			// Keeps only the file name part of the icon path for the sprite name, so "a/b/icon01"
			// becomes "icon01".
			uiElements.UITexture_Icon.spriteName = Path.GetFileName(master.icon);
			showStar(dcChar.star_grade);
		}
	}
}
