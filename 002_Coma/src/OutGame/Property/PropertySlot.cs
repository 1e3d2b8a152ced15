/*
 * Shows one of seven property skill slots. setIndex picks the slot and sets its level label from
 * PropertyTable, then UpdateScreen reads that slot's state digit from the account's property
 * string and toggles the locked, empty and alarm markers and the skill icon. The slot is not drawn
 * until setIndex has run, and UpdateScreen can be called again after the account data changes.
 * Clicks pass the slot index on to PropertyGlobals.selectSlot.
 */
namespace Coma.OutGame.Property
{
    using System;
    using System.IO;

    using Coma.Data;
    using Coma.Utility;

    using UnityEngine;

    /// <summary>
    /// 특성 스킬 슬롯
    /// </summary>
    public class PropertySlot : MonoBehaviour
    {
        #region 멤버 변수
        /// <summary>
        /// 선택 표시
        /// </summary>
        [Tooltip("선택 표시")]
        public GameObject __UI_GameObject_Selection;

        /// <summary>
        /// 잠김 표시
        /// </summary>
        [Tooltip("잠김 표시")]
        public GameObject __UI_GameObject_Locked;

        /// <summary>
        /// 빈 슬롯 표시
        /// </summary>
        [Tooltip("빈 슬롯 표시")]
        public GameObject __UI_GameObject_Empty;

        /// <summary>
        /// Alarm marker, shown only when the slot's state digit is 4. UpdateScreen hides it first
        /// on every refresh.
        /// </summary>
        public GameObject __UI_GameObject_Alarm;

        /// <summary>
        /// 레벨
        /// </summary>
        [Tooltip("레벨")]
        public UILabel __UI_Label_Level;

        /// <summary>
        /// 텍스처
        /// </summary>
        [Tooltip("텍스처")]
        public UISprite __UI_Texture;

        /// <summary>
        /// 인덱스
        /// </summary>
        private int index = -1;
        #endregion

        #region 메소드
        /// <summary>
        /// 인덱스 설정 및 슬롯 정보 설정
        /// </summary>
        /// <param name="index"></param>
        public void setIndex(int index)
        {
            // Only indexes 0 to 6 are kept; any other value is stored as -1.
            if (0 > index || 7 <= index)
            {
                index = -1;
            }

            this.index = index;

            // 레벨 설정
            PropertyTable table = PropertyTable.Get(this.index + 1);
            // If no table row is found, the level label is cleared instead of showing a level.
            if (table == null)
            {
                ZENMETORTextUtil.localize(this.__UI_Label_Level, null);
            }
            else
            {
                ZENMETORTextUtil.localize(this.__UI_Label_Level, "Glossary.Common.Level", table.gainLevel);
            }

            this.UpdateScreen();
        }

        /// <summary>
        /// 화면 갱신
        /// </summary>
        public void UpdateScreen()
        {
            // 데이터 확인
            PropertyTable SlotData = PropertyTable.Get(this.index + 1);
            // With no table row, every marker and the icon keep their current state.
            if (null == SlotData)
            {
                return;
            }

            int propertyIndex = SlotData.ID - 1;
            // The property string holds one digit per slot, read at the row ID minus one. For
            // example, if property is "0214..." and the row ID is 3, then property[2] is '1', so
            // SlotState is 1. That position must hold a decimal digit, or Convert.ToInt32 throws.
            char cSlotState = Singleton<Coma.Data.DataManager>.Instance.accountInfo.property[propertyIndex];
            int SlotState = System.Convert.ToInt32(cSlotState.ToString());

            int skillID = -1;

            this.__UI_GameObject_Alarm.SetActive(false);

            // 슬롯 확인
            if (4 == SlotState)
            {
                this.SetLocked(false);
                this.SetEmpty(true);

                this.__UI_GameObject_Alarm.SetActive(true);
            }
            else if (1 <= SlotState && 3 >= SlotState)
            {
                this.SetLocked(false);
                this.SetEmpty(false);

                // States 1 to 3 choose among the row's three skill IDs. In the example above,
                // state 1 selects itemSkillID01.
                if (1 == SlotState)
                {
                    skillID = SlotData.itemSkillID01;
                }
                else if (2 == SlotState)
                {
                    skillID = SlotData.itemSkillID02;
                }
                else
                {
                    skillID = SlotData.itemSkillID03;
                }
            }
            else
            {
                // Any state other than 1 to 4, such as 0, is shown as locked.
                this.SetLocked(true);
                this.SetEmpty(false);
            }

            // 텍스처
            ItemSkillTable itemSkillData = ItemSkillTable.Get(skillID);
            if (null == itemSkillData)
            {
                // Locked and empty slots leave skillID at -1. When the lookup finds no row, the
                // icon is cleared.
                this.__UI_Texture.spriteName = string.Empty;
            }
            else
            {
                this.__UI_Texture.spriteName = Path.GetFileName(itemSkillData.itemSkillIconName);
            }
        }

        /// <summary>
        /// 빈 슬롯 설정
        /// </summary>
        /// <param name="alert"></param>
        private void SetEmpty(bool alert)
        {
            this.__UI_GameObject_Empty.SetActive(alert);
        }

        /// <summary>
        /// 잠김 설정
        /// </summary>
        /// <param name="locked"></param>
        private void SetLocked(bool locked)
        {
            this.__UI_GameObject_Locked.SetActive(locked);
        }

        /// <summary>
        /// 선택 표시 설정
        /// </summary>
        /// <param name="value"></param>
        public void SetSelection(bool value)
        {
            this.__UI_GameObject_Selection.SetActive(value);
        }

        private void OnClick()
        {
			// The index sent here may be -1 if setIndex rejected it.
			PropertyGlobals.selectSlot(this.index);
        }
        #endregion
    }
}
