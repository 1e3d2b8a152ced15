/*
 * Popup that shows the result of an item growth or enchant: the item slot, its name and, for
 * growth, its level and up to five ability values. Both Show methods activate the popup and replay
 * its tweeners. A click while the tweeners are still running finishes them at once. The next
 * click, or any click after OnFinished, hides the popup and sends ModalPopUpClosed.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Utility;

namespace Coma.OutGame
{
    public class ItemResult : PopupBase
    {
        /// <summary>
        /// A level row plus five title/value pairs; the pair at index i shows ability i+1 of the
        /// item.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            public UILabel label_titleLevel;
            public UILabel label_title1;
            public UILabel label_title2;
            public UILabel label_title3;
            public UILabel label_title4;
            public UILabel label_title5;
            public UILabel label_valueLevel;
            public UILabel label_value1;
            public UILabel label_value2;
            public UILabel label_value3;
            public UILabel label_value4;
            public UILabel label_value5;
        }

        [Tooltip("성장하기 관련 UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// False from each Show until OnFinished or the first click; it decides whether a click
        /// skips the animation or closes the popup.
        /// </summary>
        bool finished;

        /// <summary>
        /// A null item only activates the popup and leaves the earlier contents and tweeners as
        /// they were.
        /// </summary>
        public void Show(DC_ITEM itemInfo)
        {
            finished = false;

            gameObject.SetActive(true);

            if (itemInfo != null)
            {
                var equipItem = this.FindComponent<ItemButton>("EquipItem", true);
                if (equipItem != null)
                    equipItem.SetItem(true, false, itemInfo);

                transform.localize("Label", itemInfo.GetItem().itemName);

                transform.ReplayTweeners();
            }
        }

        public void ShowGrowth(DC_ITEM itemInfo)
        {
            finished = false;

            gameObject.SetActive(true);

            if (itemInfo != null)
            {
                // 아이템 기본 정보를 표시.
                var equipItem = this.FindComponent<ItemButton>("EquipItem", true);
                if (equipItem != null)
                    equipItem.SetItem(true, false, itemInfo);

                // 아이템 이름을 표시.
                transform.localize("Label", itemInfo.GetItem().itemName);

                // 아이템의 능력치들을 표시.
                setItemAbility(itemInfo);

                transform.ReplayTweeners();
            }
        }

        /// <summary>
        /// For each of the five ability slots, shows the name and the value from the base value
        /// times the level coefficient times the upgrade coefficient, or hides the pair.
        /// </summary>
        void setItemAbility(DC_ITEM dcItem)
        {
            uiElements.label_titleLevel.localize("Glossary.Common.Lv");

            uiElements.label_valueLevel.text = dcItem.lv.ToString();

            var item = ItemTable.Get(dcItem.sid);
            var itemAbility = ItemAbility.Get(item.abilityID);
            string ability = null;
            float abilityValue = 0f;
            int numType = 1;
            UILabel label_title = null;
            UILabel label_value = null;

            // The i branches copy ability i+1's name, value, number type and labels into shared
            // locals so one body handles all five.
            for (int i = 0; i < 5; i++)
            {
                if (i == 0)
                {
                    ability = itemAbility.ability1;
                    abilityValue = itemAbility.ability1Value;
                    numType = itemAbility.ability1NumType;
                    label_title = uiElements.label_title1;
                    label_value = uiElements.label_value1;
                }
                else if (i == 1)
                {
                    ability = itemAbility.ability2;
                    abilityValue = itemAbility.ability2Value;
                    numType = itemAbility.ability2NumType;
                    label_title = uiElements.label_title2;
                    label_value = uiElements.label_value2;
                }
                else if (i == 2)
                {
                    ability = itemAbility.ability3;
                    abilityValue = itemAbility.ability3Value;
                    numType = itemAbility.ability3NumType;
                    label_title = uiElements.label_title3;
                    label_value = uiElements.label_value3;
                }
                else if (i == 3)
                {
                    ability = itemAbility.ability4;
                    abilityValue = itemAbility.ability4Value;
                    numType = itemAbility.ability4NumType;
                    label_title = uiElements.label_title4;
                    label_value = uiElements.label_value4;
                }
                else if (i == 4)
                {
                    ability = itemAbility.ability5;
                    abilityValue = itemAbility.ability5Value;
                    numType = itemAbility.ability5NumType;
                    label_title = uiElements.label_title5;
                    label_value = uiElements.label_value5;
                }

                // A name of at most one character counts as no ability, and that row is hidden.
                if (ability.Length > 1)
                {
                    float coefficient = 1f;

                    // Lowercases the first letter to get the ItemLevel column name, for example
                    // "Attack" becomes "attack".
                    var colName = string.Format("{0}{1}", char.ToLower(ability[0]), ability.Substring(1));
                    // Either coefficient stays out of the product when its row is missing; for
                    // example, base 10 × level 1.5 × upgrade 1.2 gives 18.
                    ItemLevel itemLevel = ItemLevel.Find(e => (e.grade == item.grade && e.itemLevel == dcItem.lv));
                    if (itemLevel != null)
                        coefficient = Convert.ToSingle(itemLevel[colName]);

                    ItemUpgrade itemUpgrade = ItemUpgrade.Find(e => (e.grade == item.grade && e.upgradeLevel == dcItem.u_lv));
                    if (itemUpgrade != null)
                        coefficient *= itemUpgrade.coefficient;

                    label_title.gameObject.SetActive(true);
                    label_title.localize(string.Format("Ability.{0}", ability));

                    var abilityValueTo = abilityValue * coefficient;

                    label_value.gameObject.SetActive(true);
                    // numType picks how AbilityGrid formats the number.
                    label_value.text = AbilityGrid.GetItemAbilityString(abilityValueTo, numType);
                }
                else
                {
                    label_title.gameObject.SetActive(false);
                    label_value.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Marks the animation done, so the next click closes the popup instead of skipping.
        /// </summary>
        public void OnFinished()
        {
            finished = true;
        }

        /// <summary>
        /// Two steps: the first click jumps the tweeners to their end, and the next one closes.
        /// </summary>
        void OnClick()
        {
            if (!finished)
            {
                transform.FinishTweeners();
                finished = true;
            }
            else
            {
                // The tweeners are replayed, the popup is deactivated, and only then is the close
                // event sent.
                transform.ReplayTweeners();
                gameObject.SetActive(false);

                EventManager.Send(new Event.ModalPopUpClosed(Event.ModalPopUpType.ItemGrowthOrEnchant));
            }
        }
    }
}
