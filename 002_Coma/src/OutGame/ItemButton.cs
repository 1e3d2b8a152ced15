/*
 * Shows one item slot: its icon, background, level, grade stars and legend effect, or an empty or
 * locked slot with a tooltip naming the slot type. SetItem caches the item and its uid, clears the
 * visuals, and then either blanks the slot for a lock or calls UpdateItem. UpdateItem reads the
 * item data from ItemTable and ItemUpgrade. A RefreshEquipItem event redraws from the stored uid.
 * A SetFocusButton event records a tutorial button name, and OnItemClick passes that name on after
 * the ItemCompare scene loads. Selecting a slot whose uid is 0 shows the slot tooltip, and
 * deselecting or disabling the slot hides it.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Utility;

namespace Coma.OutGame
{
    public class ItemButton : MonoBehaviour
    {
        /// <summary>
        /// Chooses what OnItemClick does: Equipment opens the ItemCompare scene, and Normal shows
        /// an item tooltip at the button.
        /// </summary>
        public enum ItemButtonType
        {
            Normal,
            Equipment
        }

        /// <summary>
        /// State only affects the arrow, through SetState.
        /// </summary>
        public enum State
        {
            Normal,
            Equip,
            Popup,
        }

        public ItemButtonType itemButtonType;

        /// <summary>
        /// The enum name becomes the localization key of the empty-slot tooltip, and two sub slots
        /// also get a lock message.
        /// </summary>
        public ItemType slotType;

        public GameObject highlight;

        public UISprite icon;

        public UISprite lockIcon;

        public UILabel level;

        public UISprite bg;

        public GradeStars grade;

        public GameObject arrow;

        public Transform slotTooltip;
        public State state;

        public GameObject legendEffect;

        /// <summary>
        /// Set only by SetItem and dropped by UpdateItem when its uid no longer matches.
        /// </summary>
        DC_ITEM _itemInfo;
        public DC_ITEM itemInfo
        {
            // When no item is cached, each read looks the uid up again through DataManager, so the
            // result follows the current data.
            get
            {
                return (_itemInfo == null) ? DataManager.Instance.FindItem(uid) : _itemInfo;
            }
        }

        [Tooltip("추천 아이템 표시")]
        public GameObject __UI_GameObject_RecommendedIcon;

        /// <summary>
        /// Holds "grow", "enhance" or "sell" from the last SetFocusButton event, or an empty
        /// string.
        /// </summary>
        string tutorialItem;

        /// <summary>
        /// 0 marks an empty slot; OnSelect shows the slot tooltip only in that case.
        /// </summary>
        long uid = 0;
        public long UID => uid;

        /// <summary>
        /// Called from OnItemClick with this GameObject's name and false, and only while
        /// synthesisEquipGrade is nonzero.
        /// </summary>
        Action<string, bool> onSelected;

        DC_ITEM _recommendedItem;
        public DC_ITEM recommendedItem
        {
            get => _recommendedItem;

            // The recommended icon is shown exactly when a recommended item is set.
            set
            {
                _recommendedItem = value;

                if (__UI_GameObject_RecommendedIcon != null)
                    __UI_GameObject_RecommendedIcon.SetActive(_recommendedItem != null);
            }
        }

        void Awake()
        {
            if (highlight != null)
                highlight.SetActive(false);

            if (arrow != null)
                arrow.SetActive(false);

            state = State.Normal;

            hideToolTip();

            recommendedItem = null;

            // Both handlers are removed together in OnDestroy through EventManager.Remove(this).
            EventManager.Add<Event.RefreshEquipItem>(OnRefreshEquipItem);
            EventManager.Add<Event.SetFocusButton>(OnSetFocusButton);
        }

        void OnDestroy()
        {
            EventManager.Remove(this);
        }

        /// <summary>
        /// Keeps an open slot tooltip from still showing when the button is enabled again.
        /// </summary>
        void OnDisable()
        {
            hideToolTip();
        }

        #region Private Methods

        void hideToolTip()
        {
            if (slotTooltip != null)
            { 
                slotTooltip.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 아이템 세팅 시, 쓰십시오.
        /// </summary>
        /// <param name="info">아이템이 비어 있으면 null</param>
        public void SetItem(bool showBG, bool isLock, DC_ITEM info, Action<string, bool> onSelected = null)
        {
            _itemInfo = info;
            // A null item gives uid 0, which OnSelect treats as an empty slot.
            uid = (info != null) ? info.uid : 0;

            // Clears the visuals first, so a reused button keeps nothing from its previous item.
            if (icon != null)
                icon.spriteName = null;

            if (level != null)
                level.text = string.Empty;

            if (grade != null)
                grade.gameObject.SetActive(false);

            if (lockIcon != null)
                lockIcon.enabled = false;

            // Replaces any earlier callback; omitting the argument removes it.
            this.onSelected = onSelected;

            if (lockIcon != null)
            {
                lockIcon.enabled = isLock;
            }

            // A locked slot skips UpdateItem, so no item data is shown even if info is given.
            if (isLock)
            {
                if (bg != null)
                    bg.spriteName = null;

                if (legendEffect != null)
                    legendEffect.SetActive(false);
            }
            else
            {
                // _itemInfo already matches uid here, so UpdateItem uses the cached item without a
                // lookup.
                UpdateItem(uid);
            }

            if (slotTooltip)
            {
                // Example with ItemType.Propety_Sub_1: "Propety Sub 1", then lowercased and
                // title-cased to "Propety Sub 1", then the spaces are removed to give
                // "PropetySub1" and the key "Item.Type.PropetySub1".
                var type = slotType.ToString()
                                    .Replace("_", " ");
                // A fixed en-US culture keeps the title casing independent of the device culture.
                TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
                type = myTI.ToTitleCase(type.ToLower());
                type = type.Replace(" ", string.Empty);

                string typeString = $"Item.Type.{type}";

                slotTooltip.localize("name", () => Localization.Format("UI.Common.Item.Slot", Localization.Get(typeString)));
                slotTooltip.localize("description", () => Localization.Format("UI.Common.Item.Slot.Description", Localization.Get(typeString)));
                // Hides the lock line and resets the window to 128 first, so a reused slot that
                // was locked gets the unlocked layout back.
                slotTooltip.SetChildActive("lock", false, true);

                var window = slotTooltip.FindComponent<UISprite>("window", true);
                window.height = 128;

                if (isLock)
                {
                    // The taller window makes room for the lock line; only the two sub slots set
                    // its text, with the argument 4 or 5.
                    slotTooltip.SetChildActive("lock", true, true);
                    window.height = 169;

                    if (slotType == ItemType.Propety_Sub_1)
                        slotTooltip.localize("lock", "UI.Common.Item.Slot.Lock", 4);
                    else if (slotType == ItemType.Propety_Sub_2)
                        slotTooltip.localize("lock", "UI.Common.Item.Slot.Lock", 5);
                }
            }

            // Gives the tooltip the inverse of the button's scale so it keeps its own size; for
            // example, scale 0.8 becomes 1.25, and a zero axis becomes 1 so there is no division
            // by zero.
            if ((transform.localScale != Vector3.one) && (slotTooltip != null))
            {
                var scale = transform.localScale;

                scale.x = (scale.x == 0) ? 1 : 1 / scale.x;
                scale.y = (scale.y == 0) ? 1 : 1 / scale.y;
                scale.z = (scale.z == 0) ? 1 : 1 / scale.z;

                slotTooltip.localScale = scale;
            }
        }

        /// <summary>
        /// Called by SetItem and by the RefreshEquipItem handler; a different uid drops the cache
        /// so the itemInfo getter fetches that item.
        /// </summary>
        public void UpdateItem(long uid)
        {
            this.uid = uid;
            if (_itemInfo != null && _itemInfo.uid != uid)
                _itemInfo = null;

            var info = itemInfo;
            // No item for this uid: clears every visual, as for an empty slot.
            if (info == null)
            {
                if (icon != null)
                    icon.spriteName = null;

                if (level != null)
                    level.text = string.Empty;

                if (grade != null)
                    grade.gameObject.SetActive(false);

                if (bg != null)
                    bg.spriteName = null;

                if (legendEffect != null)
                    legendEffect.SetActive(false);
            }
            else
            {
                var item = ItemTable.Get(info.sid);

                // Path.GetFileName drops the folder part of the table path, because the sprite
                // name is only the file name.
                if (icon != null)
                    icon.spriteName = Path.GetFileName(item.itemIcon);

                if (bg != null)
                    bg.spriteName = Path.GetFileName(UISetting.GetItemBG(item.grade));

                if (level != null)
                    level.text = info.lv.ToString();

                if (grade != null)
                {
                    // Stars appear only when ItemUpgrade has a row for the item's grade, and they
                    // show the upgrade level u_lv.
                    var gradeInfo = ItemUpgrade.Find(e => e.grade == item.grade);
                    if (gradeInfo == null)
                    {
                        grade.gameObject.SetActive(false);
                    }
                    else
                    {
                        grade.gameObject.SetActive(true);
                        grade.Value = itemInfo.u_lv;
                    }
                }

                // The legend effect is on only for table grade 6.
                if (legendEffect != null)
                    legendEffect.SetActive(item.grade == 6);
            }
        }

        /// <summary>
        /// The arrow shows only in Equip while lockIcon is disabled, and SetItem set lockIcon from
        /// isLock.
        /// </summary>
        public void SetState(State state)
        {
            this.state = state;

            if (arrow != null)
            {
                if (this.state == State.Equip && !lockIcon.enabled)
                {
                    arrow.SetActive(true);
                }
                else
                    arrow.SetActive(false);
            }
        }

        /// <summary>
        /// Selection callback: only an empty slot (uid 0) reacts, by showing its tooltip clamped
        /// inside the screen.
        /// </summary>
        void OnSelect(bool selected)
        {
            if (uid == 0)
            {
                if (selected)
                {
                    if (slotTooltip != null)
                    {
                        var widget = slotTooltip.GetComponent<UIWidget>();
                        slotTooltip.gameObject.SetActive(true);
                        slotTooltip.position = SBGUI.ClampInScreen(slotTooltip.gameObject, widget);
                    }
                }
                else
                {
                    hideToolTip();
                }
            }
        }

        // 아이템 버튼 공동.
        public void OnItemClick()
        {
            // The event goes out only after the scene loads, so the compare view gets this uid and
            // the recommended uid (0 when there is none). The tutorial focus is then sent again so
            // the new scene sees it.
            if (itemButtonType == ItemButtonType.Equipment)
            {
                SceneBase.LoadAdditiveScene("ItemCompare", () => {
                    EventManager.Send(new UILogicEvent.Equipment_CompareOpen(UILogicEvent.Equipment_CompareOpen.Where.EquipmentSlot, uid, recommendedItem != null ? recommendedItem.uid : 0));

                    if (!string.IsNullOrEmpty(tutorialItem))
                        EventManager.Send(new Event.SetFocusButton(Event.SetFocusButton.Type.Set, tutorialItem));
                });
            }
            else
            {
				// Normal buttons with no item do nothing here.
				if (itemInfo != null)
					SceneBase.ShowTooltip(transform.position.x, transform.position.y, itemInfo);
            }

            // Runs for both button types, after the branch above.
            if (EquipmentGlobals.synthesisEquipGrade != 0)
                onSelected?.Invoke(name, false);
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Redraws from the stored uid, using the cached item while it still matches.
        /// </summary>
        void OnRefreshEquipItem(Event.RefreshEquipItem data)
        {
            UpdateItem(uid);
        }

        void OnSetFocusButton(Event.SetFocusButton data)
        {
            if (data.type == Event.SetFocusButton.Type.Set)
            {
                // Any other name, or any non-Set event, clears the pending tutorial focus.
                if (data.name.Equals("grow") || data.name.Equals("enhance") || data.name.Equals("sell"))
                    tutorialItem = data.name;
                else
                    tutorialItem = string.Empty;
            }
            else
            {
                tutorialItem = string.Empty;
            }
        }
        #endregion
    }
}
