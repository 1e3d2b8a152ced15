/*
 * Fills one tower row of the card list from an OadCardTable entry. It follows the same owned and
 * not-owned handling as the monster rows, using isUsedTower for the in-use check. It also shows a
 * pair of attack type images for each attack type listed for the tower in
 * OADGlobals.towerAttackTypeDictionary. The Info and Select handlers from Start read towerID at
 * click time. Because rows are reused, every SetData first clears the previous tower's attack
 * images.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
	public class CardListItemTower : MonoBehaviour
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

		[System.Serializable]
		public struct AttackData
		{
			[Tooltip("공격 타입")]
			public CommonDataClass.AttackType attackType;

			[Tooltip("이미지 : 공격 타입 넘버")]
			public UITexture image_AttackTypeNumber;

			[Tooltip("이미지 : 공격 타입 타이틀")]
			public UITexture image_AttackTypeTitle;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Each entry links one attack type to its number and title images. SetData shows a pair
		/// only when the tower's attack types include that entry's attackType.
		/// </summary>
		[Tooltip("리소스: 공격 속성 스프라이트 데이터 (6개\n0: 관통, 1: 일반, 2: 정밀, 3: 공성, 4: 성법, 5: 혼돈)")]
		public AttackData[] Array_AttackData;

		/// <summary>
		/// Holds the table ID of the tower shown, or 0 after Reset, which makes both button
		/// handlers do nothing.
		/// </summary>
		private int towerID;

		private void Start()
		{
			ZENMETORTextUtil.localize(uiElements.UILabel_Using, "UI.MasterInfo.Used");
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Info, "Glossary.Info");

			EventDelegate.Set(uiElements.UIButton_Info.onClick, () =>
			{
				if (towerID > 0)
					EventManager.Send(new OAD_OpenInfoUnit(towerID));
			});

			EventDelegate.Set(uiElements.UIButton_Select.onClick, () =>
			{
				if (towerID > 0)
					Singleton<DataManager>.Instance.oad.mapManager.startCardPlacement(CommonDataClass.OadMapObjectType.Tower, towerID);
			});
		}

		private void Reset()
		{
			towerID = 0;

			ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
			ZENMETORTextUtil.localize(uiElements.UILabel_Name, null);
			uiElements.GameObject_Using.SetActive(false);
			uiElements.UIButton_Select.gameObject.SetActive(false);
			uiElements.GameObject_Selection.SetActive(false);
			// Hides every attack type image, so a cleared row shows none from the tower it showed
			// before.
			for (int i = 0, iend = Array_AttackData.Length; i < iend; ++i)
			{
				Array_AttackData[i].image_AttackTypeNumber.gameObject.SetActive(false);
				Array_AttackData[i].image_AttackTypeTitle.gameObject.SetActive(false);
			}
			uiElements.UISprite_Image.spriteName = null;
			setBar(false);
			setGrade(0);
		}

		private void setGrade(int grade)
		{
			uiElements.UISprite_Grade.spriteName = OADGlobals.getItemBackgroundSpriteNameByGrade(grade);
		}

		/// <summary>
		/// Works like the monster row's bar. For example, 2 of 4 fills half the normal bar and
		/// reads "2/4", while 4 of 4 shows the upgrade marker instead.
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

			// Names the Select button after the row index, so index 0 gives
			// "oad_card_list_tower_0".
			uiElements.UIButton_Select.name = string.Format("oad_card_list_tower_{0}", index);

			towerID = oadCardTable.ID;
			bool selection = false;
			if (Singleton<DataManager>.Instance.oad.myInfo.hasCard(towerID))
			{
				CommonDataClass.AccountOadCard accountOadCard = Singleton<DataManager>.Instance.oad.myInfo.getOwnedCard(towerID);
				ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", accountOadCard.level);

				// A positive value is the count needed for the next level. Zero or less shows the
				// Max label instead of the bar.
				int next = Singleton<DataManager>.Instance.oad.myInfo.getNextLevelCardCount(towerID);
				if (next > 0)
					setBar(true, false, accountOadCard.count, next);
				else
					setBar(true, true);

				bool isUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedTower(towerID);
				uiElements.GameObject_Using.SetActive(isUsed);
				// Only an owned tower that is not already in use can be picked for placement.
				uiElements.UIButton_Select.gameObject.SetActive(!isUsed);


				// The highlight needs placement mode, the Tower type and a matching ID, so a
				// monster card with the same ID is never highlighted here.
				if (Singleton<DataManager>.Instance.oad.mapManager.cardPlacementMode &&
					Singleton<DataManager>.Instance.oad.mapManager.selectedCardType == CommonDataClass.OadMapObjectType.Tower &&
					Singleton<DataManager>.Instance.oad.mapManager.selectedCardID == towerID)
				{
					selection = true;
				}

				setAlpha(1f);
			}
			else
			{
				ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
				ZENMETORTextUtil.setText(uiElements.UILabel_Count, null);
				uiElements.GameObject_Using.SetActive(false);
				uiElements.UIButton_Select.gameObject.SetActive(false);
				setBar(false);

				// Dims the whole row for towers that are not owned. The owned branch restores
				// alpha 1, since rows are reused.
				setAlpha(OADGlobals.notOwnCardAlpha);
			}

			ZENMETORTextUtil.localize(uiElements.UILabel_Name, oadCardTable.unitCardName);
			uiElements.UISprite_Image.spriteName = oadCardTable.cardImage;

			uiElements.GameObject_Selection.SetActive(selection);

			setGrade(oadCardTable.starGrade);
			// Clears all attack images first, so towers missing from the dictionary, or an empty
			// dictionary, leave no images from the previous tower.
			resetAttributeImage();

			if (OADGlobals.towerAttackTypeDictionary.Count > 0)
			{
				if (OADGlobals.towerAttackTypeDictionary.ContainsKey(oadCardTable.ID))
				{
					var types = OADGlobals.towerAttackTypeDictionary[oadCardTable.ID];
					// For example, a tower listed with two attack types shows exactly the two
					// matching image pairs and hides the rest.
					for (int i = 0, iend = Array_AttackData.Length; i < iend; ++i)
					{
						if (types.Contains(Array_AttackData[i].attackType))
						{
							Array_AttackData[i].image_AttackTypeNumber.gameObject.SetActive(true);
							Array_AttackData[i].image_AttackTypeTitle.gameObject.SetActive(true);
						}
						else
						{
							Array_AttackData[i].image_AttackTypeNumber.gameObject.SetActive(false);
							Array_AttackData[i].image_AttackTypeTitle.gameObject.SetActive(false);
						}
					}
				}
			}
		}

		private void setAlpha(float value)
		{
			uiElements.UIWidget_TransparentRoot.alpha = value;
		}

		/// <summary>
		/// Hides both images of every Array_AttackData entry.
		/// </summary>
		private void resetAttributeImage()
		{
			for (int i = 0, iend = Array_AttackData.Length; i < iend; ++i)
			{
				Array_AttackData[i].image_AttackTypeNumber.gameObject.SetActive(false);
				Array_AttackData[i].image_AttackTypeTitle.gameObject.SetActive(false);
			}
		}
	}
}
