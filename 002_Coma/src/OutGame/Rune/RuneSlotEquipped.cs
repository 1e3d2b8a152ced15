/*
 * One equipped-rune slot: its icon, lock overlay, open-level label, selection frame and the arrow
 * shown while a slot is being chosen. The panel sets slotIndex once, then calls setLocked and
 * SetData on each refresh. While the slot is locked, runeAdded returns false and the arrow and
 * selection are forced off.
 */
using UnityEngine;
using System;
using Coma.Data;
using System.IO;
using Coma.Utility;
using Random = UnityEngine.Random;

namespace Coma.OutGame.Rune
{
    public class RuneSlotEquipped : MonoBehaviour
    {
        [Tooltip("화살표 (룬 장착할 때 표시됨)")] 
        public GameObject __UI_GameObject_Arrow;
        
        [Tooltip("선택 표시")] 
        public GameObject __UI_GameObject_Selection;
        
        [Tooltip("잠김 표시")] 
        public GameObject __UI_GameObject_Locked;

        [Tooltip("VIP 표시")] 
        public GameObject __UI_GameObject_VIP;
        
        [Tooltip("캐시 표시")] 
        public GameObject __UI_GameObject_Cash;

        [Tooltip("레벨")] 
        public UILabel __UI_Label_Level;
        
        [Tooltip("아이템 이미지")]
        public UISprite __UI_Texture;

        private int _runeID = 0;
        private int _slotIndex = -1;
        /// <summary>
        /// Starts locked, so arrows, selection and runeAdded stay off until setLocked runs.
        /// </summary>
        private bool _locked = true;

        public int slotIndex
        {
            get => _slotIndex;

            set
            {
                // Only the first assignment takes effect, and it turns on the purchase marker for
                // index 5 or the VIP marker for index 6.
                if (_slotIndex == -1)
                {
                    _slotIndex = value;
                    __UI_GameObject_Cash.SetActive(_slotIndex == RuneGlobals.RUNE_SLOT_INDEX_CASH);
                    __UI_GameObject_VIP.SetActive(_slotIndex == RuneGlobals.RUNE_SLOT_INDEX_VIP);
                }
            }
        }

        public int runeID => _runeID;

        public void Reset()
        {
            _runeID = 0;

            SetSelected(false);
            SetArrowVisible(false);
            SetSprite(string.Empty);
        }

        public void SetData(int runeID)
        {
            // Reset clears the previous icon, selection and arrow first. An ID with no item row is
            // still stored but shows no icon.
            Reset();
            
            _runeID = runeID;

            ItemTable table = ItemTable.Get(runeID);
            if(table == null)
            {
                return;
            }
            
            SetSprite(table.itemIcon);
        }

        public bool runeAdded()
        {
            // Empty slots (0) and the locked purchased slot (-1) both return false.
            if (_runeID <= 0 || _locked)
            {
                return false;
            }

            return true;
        }

        public void SetArrowVisible(bool arrow)
        {
            if (_locked)
            {
                arrow = false;
            }

            __UI_GameObject_Arrow.SetActive(arrow);
        }

        public void SetSelected(bool selected)
        {
            if (_locked)
            {
                selected = false;
            }

            __UI_GameObject_Selection.SetActive(selected);
        }

        public void setLocked(bool locked, int openLevel)
        {
            _locked = locked;
            
            // label
            if (openLevel > 0)
            {
                ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", openLevel);
            }
            else
            {
                ZENMETORTextUtil.localize(__UI_Label_Level);
            }
            
            // gameObject
            __UI_GameObject_Locked.SetActive(_locked);
        }

        private void SetSprite(string spriteName)
        {
            __UI_Texture.spriteName = Path.GetFileName(spriteName);
        }
    }
}
