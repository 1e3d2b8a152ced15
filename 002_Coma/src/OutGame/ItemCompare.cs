/*--
### ItemCompare

장비 비교 하는 팝업입니다.
---

#### 주요기능

- 추천 장비를 비교합니다.
- 장착 된 장비를 비교합니다.
--*/
using UnityEngine;

using Coma.Data;
using Coma.Utility;

using CommonDataClass;

namespace Coma.OutGame
{
    /// <summary>
    /// Shows a popup of one or two item tooltips that compare an item with what the current master
    /// has equipped or with a recommended item. Initialize records the tooltip positions from the
    /// scene layout and subscribes to Equipment_CompareOpen. Each such event goes through
    /// CompareOpen, which clears both tooltips, picks the items, places them with
    /// setToolTipPosition, sets the tip text and shows the popup. Tooltip actions send
    /// Equipment_ItemEquipOrUnequip, and the sell, enhance and grow buttons send their own events
    /// carrying centerItemID. Each of these actions also closes the popup, which resets the
    /// tooltips.
    /// </summary>
    public class ItemCompare : PopupBase
    {
#pragma warning disable 649
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("배경 버튼")]
            public UIButton Button_BG;

            [Tooltip("장착 장비")]
            public ItemCompareTooltip toolTip1;

            [Tooltip("추천 또는 선택 장비")]
            public ItemCompareTooltip toolTip2;

            [Tooltip("아이템 팁 텍스트")]
            public UILabel itemTipText;

            public UIButton sellButton;
            public UIButton enhanceButton;
            public UIButton growButton;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;
#pragma warning restore 649

        /// <summary>
        /// Left is toolTip2's position with x mirrored and z zeroed. For example, if toolTip2 sits
        /// at (300, 20, 5), left becomes (-300, 20, 0) and right stays (300, 20, 5).
        /// </summary>
        Vector3 toolTipPositionLeft;
        Vector3 toolTipPositionRight;
        Vector3 toolTipPositionCenter;

        /// <summary>
        /// This is the item id passed by the sell, enhance and grow buttons. CompareOpen sets it to
        /// 0 first, then to whichever item ends up in the center tooltip.
        /// </summary>
        long centerItemID;

        public override void Initialize(bool isAdditiveUI = false)
        {
            // Activating and deactivating lets Unity run the object's first activation callbacks
            // once. Close then leaves the popup hidden with its tooltips reset.
            if (isAdditiveUI)
            {
                gameObject.SetActive(true);
                gameObject.SetActive(false);

                Close();
            }

            // These positions must be read here, before any CompareOpen moves the tooltips,
            // because setToolTipPosition relies on the untouched layout values.
            toolTipPositionLeft = uiElements.toolTip2.transform.localPosition;
            toolTipPositionLeft.x = -toolTipPositionLeft.x;
            toolTipPositionLeft.z = 0f;

            toolTipPositionRight = uiElements.toolTip2.transform.localPosition;
            toolTipPositionCenter = uiElements.toolTip1.transform.localPosition;

            EventManager.Add<UILogicEvent.Equipment_CompareOpen>(OnCompareOpen);
        }

        protected override void Start()
        {
            base.Start();

            // Close runs before Send, so the popup is already hidden and reset when listeners
            // react to the event.
            EventDelegate.Set(uiElements.sellButton.onClick, () =>
            {
                Close();
                EventManager.Send<UILogicEvent.ItemCompare_Sell>(new UILogicEvent.ItemCompare_Sell(centerItemID));
            });

            EventDelegate.Set(uiElements.enhanceButton.onClick, () =>
            {
                Close();
                EventManager.Send<UILogicEvent.ItemCompare_Enhance>(new UILogicEvent.ItemCompare_Enhance(centerItemID));
            });

            EventDelegate.Set(uiElements.growButton.onClick, () =>
            {
                Close();
                EventManager.Send<UILogicEvent.ItemCompare_Grow>(new UILogicEvent.ItemCompare_Grow(centerItemID));
            });

            EventDelegate.Add(uiElements.Button_BG.onClick, () => { Close(); });

            // Only the button's visibility changes; its click handler stays wired.
            uiElements.sellButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every close also hides both tooltips through reset.
        /// </summary>
        public override void Close()
        {
            base.Close();

            reset();
        }

        /// <summary>
        /// The tip label is passed to localize without a key here. CompareOpen later fills it from
        /// the master's itemTip when that table entry exists.
        /// </summary>
        void reset()
        {
            uiElements.toolTip1.Hide();
            uiElements.toolTip2.Hide();

            ZENMETORTextUtil.localize(uiElements.itemTipText);
        }

        /// <summary>
        /// Unlike the sell, enhance and grow buttons, the event is sent before the popup closes.
        /// </summary>
        void ItemEquipOrUnequip(long itemUID, bool equip)
        {
            EventManager.Send<UILogicEvent.Equipment_ItemEquipOrUnequip>(new UILogicEvent.Equipment_ItemEquipOrUnequip(itemUID, equip));
            Close();
        }

        void CompareOpen(UILogicEvent.Equipment_CompareOpen.Where where, long itemID, long recommendedItemUID)
        {
            reset();

            centerItemID = 0;

            // This is true only when a master exists for EquipmentGlobals.currentMasterID. It is
            // passed to every tooltip Show call.
            bool isCurrentMaster = (Singleton<DataManager>.Instance.FindMaster(EquipmentGlobals.currentMasterID) != null);

            switch(where)
            {
                case UILogicEvent.Equipment_CompareOpen.Where.Inventory:
                    {
                        var dcItem = Singleton<DataManager>.Instance.FindItem(itemID);
                        // A missing item or missing table returns before Show, leaving
                        // centerItemID at 0 and the popup not shown by this call.
                        if (dcItem == null)
                            return;

                        var table = ItemTable.Get(dcItem.sid);
                        if (table == null)
                            return;

                        centerItemID = itemID;

                        // This looks up the item of the same ItemType already equipped on the
                        // current master, which the selected item is compared against.
                        var equippedItem = EquipmentGlobals.FindEquippedItemAtCurrentMaster((ItemType)table.type);

                        // With nothing equipped in that slot, only the selected item is shown,
                        // centered, offering Equip.
                        if (equippedItem == null)
                        {
                            uiElements.toolTip1.Show(dcItem, "UI.Equipment.Equip", isCurrentMaster, ItemCompareTooltip.TitleType.Selected, () => { ItemEquipOrUnequip(dcItem.uid, true); });

                            setToolTipPosition(uiElements.toolTip1, null);
                        }
                        else if (dcItem.uid == equippedItem.uid)
                        {
                            uiElements.toolTip1.Show(equippedItem, "UI.Equipment.UnEquip", isCurrentMaster, ItemCompareTooltip.TitleType.Equipped, () => { ItemEquipOrUnequip(equippedItem.uid, false); });

                            setToolTipPosition(uiElements.toolTip1, null);
                        }
                        else
                        {
                            uiElements.toolTip1.Show(dcItem, "UI.Equipment.Equip", isCurrentMaster, ItemCompareTooltip.TitleType.Selected, () => { ItemEquipOrUnequip(dcItem.uid, true); });

                            uiElements.toolTip2.Show(equippedItem, "UI.Equipment.UnEquip", isCurrentMaster, ItemCompareTooltip.TitleType.Equipped, () => { ItemEquipOrUnequip(equippedItem.uid, false); });

                            setToolTipPosition(uiElements.toolTip1, uiElements.toolTip2);
                        }
                    }
                    break;

                default:
                    {
                        // In this path itemID is treated as the equipped item and
                        // recommendedItemUID as the candidate. Either lookup may fail, which picks
                        // one of the four branches below.
                        var dcItem = Singleton<DataManager>.Instance.FindItem(itemID);
                        var recommendedItem = Singleton<DataManager>.Instance.FindItem(recommendedItemUID);

                        if(dcItem != null && recommendedItem != null)
                        {
                            centerItemID = itemID;

                            uiElements.toolTip1.Show(dcItem, "UI.Equipment.UnEquip", isCurrentMaster, ItemCompareTooltip.TitleType.Equipped, () => { ItemEquipOrUnequip(dcItem.uid, false); });

                            uiElements.toolTip2.Show(recommendedItem, "UI.Equipment.Equip", isCurrentMaster, ItemCompareTooltip.TitleType.Recommended, () => { ItemEquipOrUnequip(recommendedItem.uid, true); });

                            setToolTipPosition(uiElements.toolTip1, uiElements.toolTip2);
                        } else if(dcItem != null)
                        {
                            centerItemID = itemID;

                            uiElements.toolTip1.Show(dcItem, "UI.Equipment.UnEquip", isCurrentMaster, ItemCompareTooltip.TitleType.Equipped, () => { ItemEquipOrUnequip(dcItem.uid, false); });

                            setToolTipPosition(uiElements.toolTip1, null);
                        } else if(recommendedItem != null)
                        {
                            // With only the recommended item found, it takes the center, and the
                            // sell, enhance and grow events carry its UID.
                            centerItemID = recommendedItemUID;

                            uiElements.toolTip1.Show(recommendedItem, "UI.Equipment.Equip", isCurrentMaster, ItemCompareTooltip.TitleType.Recommended, () => { ItemEquipOrUnequip(recommendedItem.uid, true); });

                            setToolTipPosition(uiElements.toolTip1, null);
                        }
                        else
                        {
                            // Neither item exists, so the method returns before the tip text and
                            // Show. Both tooltips stay hidden from the earlier reset.
                            return;
                        }
                    }
                    break;
            }

            {
                // The tip text comes from the current master's table row. If there is none, the
                // label keeps the text that reset gave it.
                var table = Master.Get(EquipmentGlobals.currentMasterID);
                if (table != null)
                    ZENMETORTextUtil.localize(uiElements.itemTipText, table.itemTip);
            }

            Show();
        }

        /// <summary>
        /// The center tooltip always takes toolTip1's original position. The side tooltip goes left
        /// when it shows an equipped item, otherwise right. A null side tooltip is skipped.
        /// </summary>
        void setToolTipPosition(ItemCompareTooltip centerTip, ItemCompareTooltip sideTip)
        {
            // 전부 보이는건 항상 centerTip 이 가운데
            if(centerTip != null)
            {
                centerTip.transform.localPosition = toolTipPositionCenter;

                // The item is looked up by the tooltip's own uid, so this works for whichever item
                // Show placed in the center.
                var dcItem = Singleton<DataManager>.Instance.FindItem(centerTip.uid);

                if(dcItem != null)
                {
                    // The enhance button is enabled unless u_lv is exactly 5. If the item isn't
                    // found, the button keeps its state from the previous open.
                    uiElements.enhanceButton.isEnabled = (dcItem.u_lv != 5);
                }
            }
            if(sideTip != null)
            {
                switch (sideTip.type)
                {
                    case ItemCompareTooltip.TitleType.Recommended:
                        sideTip.transform.localPosition = toolTipPositionRight;
                        break;

                    case ItemCompareTooltip.TitleType.Equipped:
                        sideTip.transform.localPosition = toolTipPositionLeft;
                        break;

                    default:
                        sideTip.transform.localPosition = toolTipPositionRight;
                        break;
                }
            }
        }

        /// <summary>
        /// This handler only unpacks the event fields; all the logic lives in CompareOpen.
        /// </summary>
        void OnCompareOpen(UILogicEvent.Equipment_CompareOpen e) { CompareOpen(e.where, e.itemID, e.recommendedItemUID); }

    } // end class
} // end namespace
