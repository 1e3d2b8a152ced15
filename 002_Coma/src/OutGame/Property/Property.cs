/*
 * Runs the property slot screen. `Start` numbers the slots and choice items and makes the unlock
 * button open the unlock popup. It then draws the screen and subscribes to refresh and selection
 * events. Finally it asks `PropertyGlobals.checkSlotUnlock` to unlock every slot the account level
 * allows, and afterwards selects the last opened slot. The selected slot is shared through
 * `PropertyGlobals.selectedSlotIndex`. Per-slot state comes from `accountInfo.property`, a string
 * with one character per slot: '0' means locked, and a digit N means choice N is taken.
 */
using UnityEngine;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.Utility;
using Coma.OutGame.Event;

namespace Coma.OutGame.Property
{
  using Action = System.Action;
  /// <summary>
  /// 특성
  /// </summary>
	public class Property : OutGameScene
	{
    [Tooltip("제목")]
    public UILabel __UI_Label_Title;

    [Tooltip("안내 문구")]
    public UILabel __UI_Label_Info;

    [Tooltip("특성 슬롯 (7개)")]
    public PropertySlot[] __UI_PropertySlot_Array;

    [Tooltip("선택한 특성 레벨")]
    public UILabel __UI_Label_Level;

    [Tooltip("특성 선택 항목 (3개)")]
    public PropertySelectItem[] __UI_PropertySelectItem_Array;

    [Tooltip("슬롯 잠금 해제 버튼")]
    public UIButton __UI_Button_Unlock;

		protected override void Start()
		{
      base.Start();

      EventManager.Send(new SetCurrentScene(this, "Lobby", null), false);

      // 슬롯 인덱스 설정
      for (int i = 0; i < PropertyGlobals.SLOT_COUNT; ++i)
      {
        // The slot array must hold at least `SLOT_COUNT` entries and the choice array at least
        // `PROPERTY_COUNT_IN_GROUP` entries, or these loops index past the end.
        __UI_PropertySlot_Array[i].setIndex(i);
      }

      // 특성 선택 인덱스 설정
      for (int i = 0; i < PropertyGlobals.PROPERTY_COUNT_IN_GROUP; ++i)
      {
        __UI_PropertySelectItem_Array[i].setIndex(i);
      }

      // 슬롯 잠금 해제 텍스트 설정
      __UI_Button_Unlock.localizeButton("UI.Property.Unlock.Title");

      // 잠금 해제 버튼
      EventDelegate.Add(__UI_Button_Unlock.onClick, () =>
      {
        EventManager.Send(new Property_UnlockOpen(), false);
      });

      UpdateData();
      updateScreenBySelection();

      // Once subscribed, each server success that sends `Property_Refresh` redraws the slots and
      // the choice area.
      EventManager.Add<Property_Refresh>(OnRefresh);
      EventManager.Add<Property_SelectSlot>(OnSelectSlot);

      // The selection only happens after all automatic unlock requests finish. `selectSlot` then
      // raises `Property_SelectSlot`, which `OnSelectSlot` handles to redraw.
      PropertyGlobals.checkSlotUnlock(() =>
      {
        selectLastOpenedSlot();
      });

      // 튜토리얼
      CheckAndStartTutorialFlag(TutorialStep.Tutorial22, null);
		}

    void UpdateData()
    {
      for (int i = 0; i < PropertyGlobals.SLOT_COUNT; ++i)
      {
        __UI_PropertySlot_Array[i].UpdateScreen();
      }
    }

    void updateSelection()
    {
      for (int i = 0; i < PropertyGlobals.SLOT_COUNT; ++i)
      {
        __UI_PropertySlot_Array[i].SetSelection(i == PropertyGlobals.selectedSlotIndex);
      }
    }

    void updatePropertySelect()
    {
      // Property table IDs are one-based, so slot index 0 reads table ID 1.
      var propertyTable = PropertyTable.Get(PropertyGlobals.selectedSlotIndex + 1);

      // Data가 없으면 초기화
      if (propertyTable == null)
      {
        __UI_Label_Level.localize(null);
        __UI_PropertySelectItem_Array[0].setData(-1);
        __UI_PropertySelectItem_Array[1].setData(-1);
        __UI_PropertySelectItem_Array[2].setData(-1);
      }
      else
      {
        // 특성 레벨
        __UI_Label_Level.localize("Glossary.Common.Level", propertyTable.gainLevel);

        // 이름 표시
        __UI_PropertySelectItem_Array[0].setData(propertyTable.itemSkillID01);
        __UI_PropertySelectItem_Array[1].setData(propertyTable.itemSkillID02);
        __UI_PropertySelectItem_Array[2].setData(propertyTable.itemSkillID03);
      }

      // The slot's character is read as a digit; for example '2' becomes 2, meaning the second
      // choice is taken.
      char property = DataManager.Instance.accountInfo.property[PropertyGlobals.selectedSlotIndex];
      int propertyNum = System.Convert.ToInt32(property.ToString());
      bool unlocked = false;

      if (propertyNum >= 1 && propertyNum <= 4)
      {
        unlocked = true;
      }

      for (int i = 0; i < PropertyGlobals.PROPERTY_COUNT_IN_GROUP; ++i)
      {
        __UI_PropertySelectItem_Array[i].setButtonVisible(unlocked);

        // The item matching the current digit is disabled so the choice already taken cannot be
        // picked again; '2' disables index 1.
        if (i + 1 == propertyNum)
        {
          __UI_PropertySelectItem_Array[i].setButtonEnabled(false);
        }
        else
        {
          __UI_PropertySelectItem_Array[i].setButtonEnabled(true);
        }
      }

      // The unlock button is shown only while the slot has no choice in the 1 to 4 range.
      __UI_Button_Unlock.gameObject.SetActive(!unlocked);

      // Unlock
      bool enabled = false;

      // Slots open in order. The unlock button works for slot 0, or when the slot before the
      // selected one is not '0'.
      if (PropertyGlobals.selectedSlotIndex == 0)
      {
        enabled = true;
      }
      else if (DataManager.Instance.accountInfo.property[PropertyGlobals.selectedSlotIndex - 1] != '0')
      {
        enabled = true;
      }

      __UI_Button_Unlock.isEnabled = enabled;
    }

    void updateScreenBySelection()
    {
      updateSelection();
      updatePropertySelect();
    }

    void selectLastOpenedSlot()
    {
      // Scans until the first '0'. For "1200000" the scan stops at index 2, so slot 1 is selected.
      // If slot 0 is itself '0', index 0 is still selected.
      int lastOpenedSlotIndex = 0;

      for (int i = 0; i < PropertyGlobals.SLOT_COUNT; ++i)
      {
        if (DataManager.Instance.accountInfo.property[i] == '0')
        {
          break;
        }

        lastOpenedSlotIndex = i;
      }

      PropertyGlobals.selectSlot(lastOpenedSlotIndex);
    }

    void OnRefresh(Property_Refresh e)
    {
      // A refresh redraws every slot, not just the selection, because an unlock or a choice
      // changes the slots' state.
      UpdateData();
      updateScreenBySelection();
    }

    void OnSelectSlot(Property_SelectSlot e)
    {
      updateScreenBySelection();
    }
	}
}
