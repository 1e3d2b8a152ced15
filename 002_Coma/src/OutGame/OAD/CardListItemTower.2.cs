/*
 * Shows one tower card in a card list. SetData fills the row from a card table entry and the
 * player's owned-card data, or clears it through Reset when given index -1 or a null table. Owned
 * cards show their level, a count bar toward the next level-up and a select button, at full
 * opacity; unowned cards hide these and are faded. Start wires the info and select buttons once,
 * and both handlers read cardID at click time, so they act on whatever card SetData last stored.
 */
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// OAD 카드 리스트 아이템
    /// </summary>
    public class CardListItemTower : MonoBehaviour
    {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// [런타임갱신] 이 리소스 항목이 보여지는 카드 ID
        /// </summary>
        private int cardID;

        #region 유니티 콜백 그리고 초기화

        private void Start()
        {
            // The click handlers capture the field rather than a value, so one wiring serves every
            // card this row is later filled with.
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Info, "Glossary.Info");
            EventDelegate.Set(uiElements.UIButton_Info.onClick, () => {
                // A cardID of 0 marks a reset or never-filled row, so clicks on an empty row send
                // nothing.
                if (cardID > 0) {
                    EventManager.Send(new UILogicEvent.OAD_OpenInfoUnit(cardID));
                }
            });

            EventDelegate.Set(uiElements.UIButton_Select.onClick, () => {
                if (cardID > 0) {
                    // Puts the map manager into tower placement with this card; SetData later
                    // compares the same type and ID to decide whether this row shows its selection
                    // marker.
                    DataManager.Instance.oad.mapManager.startCardPlacement(OadMapObjectType.Tower, cardID);
                }
            });
        }

        #endregion

        #region 리소스 항목 Reset 과 Setting

        /// <summary>
        /// Besides being called from SetData, a private method with this name is also invoked by
        /// the Unity editor when the component is reset in the inspector.
        /// </summary>
        private void Reset()
        {
            // Zeroing cardID disables both button handlers until SetData stores a new card.
            cardID = 0;
            ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
            ZENMETORTextUtil.localize(uiElements.UILabel_Name, null);
            uiElements.UIButton_Select.gameObject.SetActive(false);
            uiElements.GameObject_Selection.SetActive(false);

            uiElements.UISprite_Image.spriteName = null;

            // Passing false hides every part of the count display.
            setBar(false);
            setGrade(0);
        }

        private void setGrade(int grade)
        {
            uiElements.UISprite_Grade.spriteName = OADGlobals.getItemBackgroundSpriteNameByGrade(grade);
        }

        /// <summary>
        /// Picks one of three count displays: hidden when not owned, a max label when isMax,
        /// otherwise numbers with either a fill bar or the upgrade marker.
        /// </summary>
        private void setBar(bool own, bool isMax = false, int countCurrent = 0, int countMax = 1)
        {
            if (own)
            {
                uiElements.GameObject_Count.SetActive(true);

                // At max level no bar or upgrade marker is shown, and the label gets localized max
                // text instead of numbers.
                if (isMax)
                {
                    uiElements.GameObject_CountUpgrade.SetActive(false);
                    uiElements.UISprite_CountNormalBar.fillAmount = 0;
                    uiElements.GameObject_CountNormal.SetActive(false);
                    ZENMETORTextUtil.localize(uiElements.UILabel_Count, "UI.Common.Max");
                }
                else
                {
                    // Example: 3 of 10 shows the normal bar at 0.3 fill with "3/10"; 10 or 12 of
                    // 10 hides the bar and shows the upgrade marker with "10/10" or "12/10".
                    if (countCurrent < countMax)
                    {
                        uiElements.GameObject_CountNormal.SetActive(true);
                        // The float cast matters: integer division would give a fill of 0 for
                        // every count below the maximum. SetData only reaches here with a positive
                        // countMax.
                        uiElements.UISprite_CountNormalBar.fillAmount = (float)countCurrent / countMax;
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
                ZENMETORTextUtil.localize(uiElements.UILabel_Count, null);
            }
        }

        /// <summary>
        /// 리소스 항목 설정하기
        /// </summary>
        /// <param name="index"> 인덱스 </param>
        /// <param name="oadCardTable"> 카드 테이블 </param>
        public void SetData(int index, OadCardTable oadCardTable)
        {
            // An index of -1 or a null table clears the row instead of filling it.
            if (index == -1 || oadCardTable == null)
            {
                Reset();
                return;
            }

            // Each row's select button gets a distinct object name, e.g. index 4 gives
            // "oad_card_list_tower_4".
            uiElements.UIButton_Select.name = string.Format("oad_card_list_tower_{0}", index);
            cardID = oadCardTable.ID;

            bool selected = false;
            if (DataManager.Instance.oad.myInfo.hasCard(cardID))
            {
                AccountOadCard ownedCard = DataManager.Instance.oad.myInfo.getOwnedCard(cardID);

                ZENMETORTextUtil.localize(uiElements.UILabel_Level, "Glossary.Common.Level", ownedCard.level);

                // A result of 0 or less is treated as max level and shows the max label instead of
                // a bar.
                int cardCountForNextLevelUp = DataManager.Instance.oad.myInfo.getNextLevelCardCount(cardID);
                if (cardCountForNextLevelUp > 0)
                {
                    setBar(true, false, ownedCard.count, cardCountForNextLevelUp);
                }
                else
                {
                    setBar(true, true);
                }

                uiElements.UIButton_Select.gameObject.SetActive(true);

                // The marker needs all three: placement mode on, tower type chosen, and this exact
                // card ID. Unowned cards never reach this, so they stay unselected.
                if (DataManager.Instance.oad.mapManager.cardPlacementMode
                    && DataManager.Instance.oad.mapManager.selectedCardType == OadMapObjectType.Tower
                    && DataManager.Instance.oad.mapManager.selectedCardID == cardID)
                {
                    selected = true;
                }

                setAlpha(1.0f);
            }
            else
            {
                ZENMETORTextUtil.localize(uiElements.UILabel_Level, null);
                ZENMETORTextUtil.localize(uiElements.UILabel_Count, null);
                uiElements.UIButton_Select.gameObject.SetActive(false);
                setBar(false);
                // Unowned cards keep their name, image and grade, but fade to the alpha set in
                // OADGlobals.
                setAlpha(OADGlobals.notOwnCardAlpha);
            }

            // Name, image, selection marker and grade are set for owned and unowned cards alike.
            ZENMETORTextUtil.localize(uiElements.UILabel_Name, oadCardTable.unitCardName);
            uiElements.UISprite_Image.spriteName = oadCardTable.cardImage;
            uiElements.GameObject_Selection.SetActive(selected);
            setGrade(oadCardTable.starGrade);
        }

        private void setAlpha(float value)
        {
            // The whole row fades through this one root widget rather than through each element.
            uiElements.UIWidget_TransparentRoot.alpha = value;
        }

        #endregion

        /// <summary>
        /// UI 요소들
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("사용불가 상태일때 투명 처리할 항목의 Root")]
            public UIWidget UIWidget_TransparentRoot;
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
    }
}
