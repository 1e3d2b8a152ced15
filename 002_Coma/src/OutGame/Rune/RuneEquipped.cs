/*
 * Drives the panel of seven equipped-rune slots: five level-gated normal slots, one slot unlocked
 * by purchase and one unlocked by VIP level. Start numbers the slots, wires their clicks, fills
 * them from the account's slot values and subscribes to rune events. A click either selects an
 * equipped rune through RuneGlobals, opens the purchase popup or VIP notice, or sends an equip
 * request; Rune_Add also sends equip requests. The addMode flag marks a rune waiting for a slot to
 * replace; every subscribed event except Rune_Refresh and Rune_Add clears it.
 */
using UnityEngine;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Rune
{
    public class RuneEquipped : ZENMETORContainerBase
    {
        [Tooltip("제목 텍스트")]
        public UILabel __UI_Label_Title;

        [Tooltip("안내 텍스트")]
        public UILabel __UI_Label_Info;
        
        [Tooltip("룬 슬롯 (7개)")]
        public RuneSlotEquipped[] __UI_RuneSlot1_Array;

        [Tooltip("VIP 슬롯 안내")]
        public GameObject __UI_GameObject_VIPInfo;
        
        [Tooltip("장착한 룬 효과 보기 버튼")]
        public UIButton __UI_Button_RuneEffect;

        /// <summary>
        /// True while a rune chosen from the detail list waits for a target slot because no
        /// unlocked slot is empty; the next click on an unlocked slot equips it there.
        /// </summary>
        private bool addMode = false;

        void Start()
        {
            // UI 데이터
            {
                // VIP 슬롯
                initVIPInfo();
            }

            // UI 이벤트
            {
                // 슬롯 버튼 클릭
                for (int i = 0; i < RuneGlobals.RUNE_SLOT_COUNT; ++i)
                {
                    // Indices are assigned once here, because RuneSlotEquipped ignores later
                    // assignments; Slot_onClick relies on them to know which slot was pressed.
                    __UI_RuneSlot1_Array[i].slotIndex = i;
                    EventDelegate.Add(
                        __UI_RuneSlot1_Array[i].GetComponent<UIButton>().onClick,
                        Slot_onClick);
                }
                
                // 장착한 룬 효과 보기 버튼 클릭시
                ZENMETORTextUtil.localizeButton(__UI_Button_RuneEffect, "UI.Rune.Main.ShowRuneEffect");
                EventDelegate.Add(
                    __UI_Button_RuneEffect.onClick,
                    () =>
                    {
                        EventManager.Send(new Rune_EffectOpen(), false);
                    });
            }
            
            UpdateRuneSlotsData();
            
            // event subscription...
            EventManager.Add<Rune_Refresh>(OnRefresh);
            EventManager.Add<Rune_SelectRune>(OnSelectRune);
            EventManager.Add<Rune_Add>(OnAdd);
            EventManager.Add<Rune_EnchantOpen>(OnEnchantOpen);
            EventManager.Add<Rune_DisassembleOpen>(OnDisassembleOpen);
            EventManager.Add<Rune_EffectOpen>(OnEffectOpen);
            EventManager.Add<Rune_DetailClosed>(OnDetailClosed);
        }

        private void UpdateRuneSlotsData()
        {
            for (int index = 0; index < RuneGlobals.RUNE_SLOT_COUNT; ++index)
            {
                var runeSlot = __UI_RuneSlot1_Array[index];
                
                int slotOpenLevel = getRuneSlotOpenLevel(index); 
                {
                    // setLocked runs before SetData, so the lock checks inside the slot see the
                    // current state.
                    bool locked = isLockedSlot(index);
                    runeSlot.setLocked(locked, slotOpenLevel);
                }
                
                {
                    var slotValue = getRuneSlotValue(index);
                    runeSlot.SetData(slotValue);
                }
            }
        }

        /// <summary>
        /// Maps a slot index to its account field: 0–4 are the normal slots, 5 the purchased slot
        /// and 6 the VIP slot, and any other index gives -1. A value of 0 counts as empty in
        /// findEmptySlotIndex.
        /// </summary>
        private int getRuneSlotValue(int index)
        {
            if(index == 0) return DataManager.Instance.accountInfo.rune_slot1;
            if(index == 1) return DataManager.Instance.accountInfo.rune_slot2;
            if(index == 2) return DataManager.Instance.accountInfo.rune_slot3;
            if(index == 3) return DataManager.Instance.accountInfo.rune_slot4;
            if(index == 4) return DataManager.Instance.accountInfo.rune_slot5;
            if(index == 5) return DataManager.Instance.accountInfo.rune_p_slot;
            if(index == 6) return DataManager.Instance.accountInfo.rune_v_slot;
            return -1;
        }
        
        private bool isLockedSlot(int index)
        {
            // A normal slot locks by account level. At level 10 with an open level of 15 it is
            // locked, and a missing RuneSlotTable row gives open level 0, so that slot never
            // locks.
            if (index >= 0 && index <= 4)
            {
                return (DataManager.Instance.accountInfo.lv < getRuneSlotOpenLevel(index));
            }

            if (index == 5)
            {
                return (DataManager.Instance.accountInfo.rune_p_slot == -1);
            }

            if (index == 6)
            {
                // The VIP slot opens only when the account's VIP row has slotUPRune above 0; an
                // unknown VIP level keeps it locked.
                VipTable vipTable = VipTable.Get(DataManager.Instance.accountInfo.vip_lv);
                if (vipTable == null)
                    return true;
                return !(vipTable.slotUPRune > 0);
            }

            return false;
        }
        
        private int getRuneSlotOpenLevel(int index)
        {
            if (index >= 0 && index <= 4)
            {
                // Rows use 1-based slot numbers, so index 2 reads row 3. The purchased and VIP
                // slots, and missing rows, return 0, and for 0 setLocked shows no level text.
                RuneSlotTable runeSlotTable = RuneSlotTable.Get((int) index + 1);
                if (runeSlotTable != null)
                    return runeSlotTable.level;
            }

            return 0;
        }

        // event handler...

        private void OnRefresh(Rune_Refresh e)
        {
            UpdateRuneSlotsData();
        }

        private void Slot_onClick()
        {
            RuneSlotEquipped runeSlot = UIButton.current.GetComponent<RuneSlotEquipped>();

            // A locked normal slot ignores the click. A locked VIP slot shows its notice, and a
            // locked purchased slot ends add mode and opens the purchase popup.
            if (isLockedSlot(runeSlot.slotIndex))
            {
                // VIP 슬롯
                if (runeSlot.slotIndex == RuneGlobals.RUNE_SLOT_INDEX_VIP)
                {
                    showVIPInfo();
                }
                
                // 캐시 슬롯
                if (runeSlot.slotIndex == RuneGlobals.RUNE_SLOT_INDEX_CASH)
                {
                    setAddMode(false);
                    EventManager.Send(new Rune_SlotBuyOpen(), false);
                }
                return;
            }
            
            if (addMode)
            {
                setAddMode(false);
                
                // Picking the slot that already holds the selected rune just ends add mode.
                // Otherwise the request replaces the slot's rune and sends the 1-based slot
                // number, so index 5 is sent as 6.
                if (RuneGlobals.selectedRuneID == runeSlot.runeID)
                {
                    return;
                }

                RuneUILogic.Request_EquipRune(RuneGlobals.selectedRuneID, runeSlot.runeID, runeSlot.slotIndex + 1);
            }
            else
            {
                // Outside add mode, only a slot holding a rune can be selected, and the selection
                // is tagged as coming from this panel.
                if (!runeSlot.runeAdded())
                {
                    return;
                }
                
                RuneGlobals.SelectRune(RuneGlobals.SelectSource.FROM_EQUIPPED, -1, runeSlot.runeID, runeSlot.slotIndex);
            }
        }

        private void initVIPInfo()
        {
            // 슬롯 개방 VIP 레벨을 구한다
            int vipLevel = 1;
            // The notice shows the VIP level of the row found with slotUPRune above 0, or 1 when
            // there is no such row. It stays hidden until a locked VIP slot is tapped.
            VipTable vipTable = VipTable.Find((x) => x.slotUPRune > 0);
            if (vipTable != null)
                vipLevel = vipTable.vipLevel;
            
            ZENMETORTextUtil.localize(__UI_GameObject_VIPInfo.transform, "label", "UI.Common.VIPLevelLimit.Format", vipLevel);
            
            hideVIPInfo();
        }

        private void showVIPInfo()
        {
            const float delay = 3f;
            // Cancelling the pending hide restarts the timer, so repeated taps keep the notice up
            // for 3 seconds after the last tap.
            this.CancelInvoke("hideVIPInfo");
            
            __UI_GameObject_VIPInfo.SetActive(true);
            this.Invoke("hideVIPInfo", delay);
        }
        
        private void hideVIPInfo()
        {
            __UI_GameObject_VIPInfo.SetActive(false);
        }

        private void setAddMode(bool value)
        {
            // An unchanged value returns early. Locked slots never show an arrow, because
            // SetArrowVisible forces it off.
            if (value == this.addMode)
            {
                return;
            }

            this.addMode = value;
            for (int i = 0, end = __UI_RuneSlot1_Array.Length; i < end; ++i)
            {
                __UI_RuneSlot1_Array[i].SetArrowVisible(value);
            }
        }

        private void updateRuneSelection()
        {
            // A slot is highlighted only when the selection came from this panel and its index
            // matches; selections from other lists clear every highlight.
            bool selected = RuneGlobals.selectedRuneID != -1 && RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_EQUIPPED;
            
            for (int i = 0, end = __UI_RuneSlot1_Array.Length; i < end; ++i)
            {
                __UI_RuneSlot1_Array[i].SetSelected(selected && (__UI_RuneSlot1_Array[i].slotIndex == RuneGlobals.selectedSlotIndex));
            }
        }

        private int findEmptySlotIndex()
        {
            // Scans indices 0 to 6 and returns the first unlocked slot whose value is 0, or -1
            // when every unlocked slot holds a rune.
            for (int i = 0; i < RuneGlobals.RUNE_SLOT_COUNT; ++i)
            {
                if (isLockedSlot(i) == false)
                {
                    if (getRuneSlotValue(i) == 0)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private void OnSelectRune(Rune_SelectRune e)
        {
            setAddMode(false);
            updateRuneSelection();
        }

        private void OnAdd(Rune_Add e)
        {
            // Acts only for a rune picked in the detail list that has at least one unequipped
            // copy. With slots 0–2 unlocked and slot 1 empty, index 1 is found and slot number 2
            // is requested, with 0 as the rune to replace. With no empty slot, add mode waits for
            // a click.
            if ((RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_DETAIL) &&
                (RuneGlobals.selectedRuneID != -1) &&
                (DataManager.Instance.getRuneCountWithoutEquipped(RuneGlobals.selectedRuneID) > 0))
            {
                int emptyIndex = findEmptySlotIndex();
                if (emptyIndex == -1)
                {
                    setAddMode(true);
                }
                else
                {
                    RuneUILogic.Request_EquipRune(RuneGlobals.selectedRuneID, 0, emptyIndex + 1);
                }
            }
        }

        private void OnEnchantOpen(Rune_EnchantOpen e)
        {
            setAddMode(false);
        }

        private void OnDisassembleOpen(Rune_DisassembleOpen e)
        {
            setAddMode(false);
        }

        private void OnEffectOpen(Rune_EffectOpen e)
        {
            setAddMode(false);
        }

        private void OnDetailClosed(Rune_DetailClosed e)
        {
            setAddMode(false);
        }
    }
}
