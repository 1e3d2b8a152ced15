/*
 * Fills one monster row of the card list from an OadCardTable entry. Owned cards show their level,
 * progress toward the next level, an in-use marker, a Select button and a selection highlight.
 * Cards that are not owned are dimmed to OADGlobals.notOwnCardAlpha and cannot be selected.
 * Ownership and counts come from the account info, and in-use and selection state from the map
 * manager. The Start handlers read cardID at click time, so a reused row always acts on its
 * current card.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
	public class CardListItemMonster : MonoBehaviour
	{
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("사용불가 상태일때 투명 처리할 항목의 Root")]
			public UIWidget UIWidget_TransparentRoot;

			[Tooltip("텍스트 : 사용중")]
			public UILabel UILabel_Using;

			[Tooltip("사용중 표시")]
			public GameObject GameObject_Using;

			[Tooltip("등급 표시")]
			public UISprite UISprite_Grade;

			[Tooltip("선택 표시")]
			public GameObject GameObject_Selection;



			[Tooltip("텍스트 : 레벨")]
			public UILabel UILabel_Level;

			[Tooltip("텍스트 : 이름")]
			public UILabel UILabel_Name;

			[Tooltip("수량 표시 : 전체")]
			public GameObject GameObject_Count;

			[Tooltip("수량 표시 : 업그레이드 가능")]
			public GameObject GameObject_CountUpgrade;

			[Tooltip("수량 표시 : 일반")]
			public GameObject GameObject_CountNormal;

			[Tooltip("수량 표시 : 일반 막대 바")]
			public UISprite UISprite_CountNormalBar;

			[Tooltip("텍스트 : 수량")]
			public UILabel UILabel_Count;

			[Tooltip("버튼 : 카드 선택")]
			public UIButton UIButton_Select;

			[Tooltip("이미지")]
			public UISprite UISprite_Image;

			[Tooltip("버튼 : 정보 보기")]
			public UIButton UIButton_Info;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Holds the table ID of the card shown, or 0 after Reset, which makes both button handlers
		/// do nothing.
		/// </summary>
		private int cardID;

		private void Start()
		{
			ZENMETORTextUtil.localize(uiElements.UILabel_Using, "UI.MasterInfo.Used");
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Info, "Glossary.Info");

			EventDelegate.Set(uiElements.UIButton_Info.onClick, () =>
			{
				if (cardID > 0)
					EventManager.Send(new OAD_OpenInfoUnit(cardID));
			});

			EventDelegate.Set(uiElements.UIButton_Select.onClick, () =>
			{
				if (cardID > 0)
					Singleton<DataManager>.Instance.oad.mapManager.startCardPlacement(CommonDataClass.OadMapObjectType.Monster, cardID);
			});
		}

		/// <summary>
		/// Clears every element a previous card may have set. This matters because the scroll view
		/// reuses row objects.
		/// </summary>
		private void Reset()
		{
			cardID = 0;

			ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
			ZENMETORTextUtil.localize(uiElements.UILabel_Name, null);
			uiElements.GameObject_Using.SetActive(false);
			uiElements.UIButton_Select.gameObject.SetActive(false);
			uiElements.GameObject_Selection.SetActive(false);
			uiElements.UISprite_Image.spriteName = null;
			setBar(false);
			setGrade(0);
		}

		private void setGrade(int grade)
		{
			uiElements.UISprite_Grade.spriteName = OADGlobals.getItemBackgroundSpriteNameByGrade(grade);
		}

		/// <summary>
		/// With own false, every count element is hidden and the label cleared. With isMax true,
		/// the label reads the localized Max text and no bar is shown. Otherwise a count below
		/// countMax fills the normal bar, so 3 of 5 gives fill 0.6 and "3/5". A count at or above
		/// countMax, such as "5/5" or "7/5", shows the upgrade marker instead.
		/// </summary>
		private void setBar(bool own, bool isMax = false, int countCurrent = 0, int countMax = 1)
		{
			if (own)
			{
				uiElements.GameObject_Count.SetActive(true);
				if (isMax)
				{
					uiElements.GameObject_CountUpgrade.SetActive(false);

					uiElements.UISprite_CountNormalBar.fillAmount = 0;
					uiElements.GameObject_CountNormal.SetActive(false);

					ZENMETORTextUtil.localize(uiElements.UILabel_Count, "UI.Common.Max");
				}
				else
				{
					if (countCurrent < countMax)
					{
						uiElements.GameObject_CountNormal.SetActive(true);
						uiElements.UISprite_CountNormalBar.fillAmount = countCurrent / (float)countMax;
						uiElements.GameObject_CountUpgrade.SetActive(false);
					}
					else
					{
						uiElements.GameObject_CountNormal.SetActive(false);
						uiElements.UISprite_CountNormalBar.fillAmount = 0;
						uiElements.GameObject_CountUpgrade.SetActive(true);
					}

					ZENMETORTextUtil.setText(uiElements.UILabel_Count, string.Format("{0}/{1}", countCurrent, countMax));
				}
			}
			else
			{
				uiElements.GameObject_Count.SetActive(false);
				uiElements.GameObject_CountUpgrade.SetActive(false);

				uiElements.GameObject_CountNormal.SetActive(false);
				uiElements.UISprite_CountNormalBar.fillAmount = 0;

				ZENMETORTextUtil.setText(uiElements.UILabel_Count, null);
			}
		}

		public void SetData(int index, OadCardTable oadCardTable)
		{
			if (-1 == index || null == oadCardTable)
			{
				Reset();
				return;
			}

			// Names the Select button after the row index, so index 2 gives
			// "oad_card_list_monster_2".
			uiElements.UIButton_Select.name = string.Format("oad_card_list_monster_{0}", index);

			cardID = oadCardTable.ID;
			bool selection = false;
			if (Singleton<DataManager>.Instance.oad.myInfo.hasCard(cardID))
			{
				CommonDataClass.AccountOadCard accountOadCard = Singleton<DataManager>.Instance.oad.myInfo.getOwnedCard(cardID);
				ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", accountOadCard.level);

				// A positive value is the count needed for the next level and drives the bar. Zero
				// or less is treated as max level.
				int next = Singleton<DataManager>.Instance.oad.myInfo.getNextLevelCardCount(cardID);
				if (next > 0)
					setBar(true, false, accountOadCard.count, next);
				else
					setBar(true, true);

				bool isUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMonster(cardID);
				uiElements.GameObject_Using.SetActive(isUsed);
				// Only owned cards that are not in use get an active Select button.
				uiElements.UIButton_Select.gameObject.SetActive(!isUsed);


				// The highlight is decided only for owned cards, so a card that is not owned is
				// never shown as selected.
				if (Singleton<DataManager>.Instance.oad.mapManager.cardPlacementMode &&
					Singleton<DataManager>.Instance.oad.mapManager.selectedCardType == CommonDataClass.OadMapObjectType.Monster &&
					Singleton<DataManager>.Instance.oad.mapManager.selectedCardID == cardID)
				{
					selection = true;
				}

				// Full alpha is restored explicitly, because a reused row may have been dimmed by
				// a card that was not owned.
				setAlpha(1f);
			}
			else
			{
				ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
				ZENMETORTextUtil.setText(uiElements.UILabel_Count, null);
				uiElements.GameObject_Using.SetActive(false);
				uiElements.UIButton_Select.gameObject.SetActive(false);
				setBar(false);

				setAlpha(OADGlobals.notOwnCardAlpha);
			}

			// Name, image and grade background are set for owned and unowned cards alike.
			ZENMETORTextUtil.localize(uiElements.UILabel_Name, oadCardTable.unitCardName);
			uiElements.UISprite_Image.spriteName = oadCardTable.cardImage;

			uiElements.GameObject_Selection.SetActive(selection);

			setGrade(oadCardTable.starGrade);
		}

		private void setAlpha(float value)
		{
			uiElements.UIWidget_TransparentRoot.alpha = value;
		}
	}
}
