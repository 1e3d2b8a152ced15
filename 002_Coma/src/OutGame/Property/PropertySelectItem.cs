namespace Coma.OutGame.Property
{
    using System.IO;

    using Coma.Data;
    using Coma.Utility;

    using UnityEngine;
    /// <summary>
    /// 특성 스킬 리스트 아이템
    /// </summary>
    public class PropertySelectItem : MonoBehaviour
    {
        #region 멤버 변수
        /// <summary>
        /// 텍스처
        /// </summary>
        [Tooltip("텍스처")]
        public UISprite __UI_Texture;

        /// <summary>
        /// 이름
        /// </summary>
        [Tooltip("이름")]
        public UILabel __UI_Label_Name;

        /// <summary>
        /// 내용
        /// </summary>
        [Tooltip("내용")]
        public UILabel __UI_Label_Content;

        /// <summary>
        /// 선택 버튼
        /// </summary>
        [Tooltip("선택 버튼")]
        public UIButton __UI_Button_Select;

        /// <summary>
        /// 인덱스 번호
        /// </summary>
        private int index = -1;
        #endregion

        #region 유니티 콜백
        /// <summary>
        /// Start is called on the frame when a script is enabled just before any of the Update methods are called the first time.
        /// </summary>
        private void Start()
        {
            // 다국어 처리.
            ZENMETORTextUtil.localizeButton(__UI_Button_Select, "UI.Common.Select");

            // Registered once in Start, so each click sends one request.
            EventDelegate.Add(this.__UI_Button_Select.onClick, this.HandleSlotClick);
        }
        #endregion

        #region 메소드
        /// <summary>
        /// 인덱스 번호 저장
        /// </summary>
        /// <param name="index"></param>
        public void setIndex(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// 특성 스킬 ID 저장
        /// </summary>
        /// <param name="skillID"></param>
        public void setData(int skillID)
        {
            ItemSkillTable table = ItemSkillTable.Get(skillID);
            if (table == null)
            {
                // An unknown skill ID clears the icon and both labels, so a reused item keeps no
                // text from an earlier skill.
                __UI_Texture.spriteName = null;
                ZENMETORTextUtil.localize(__UI_Label_Name, null);
                ZENMETORTextUtil.localize(__UI_Label_Content, null);
            }
            else
            {
                // Only the file name of the icon path is used as the sprite name.
                __UI_Texture.spriteName = Path.GetFileName(table.itemSkillIconName);
                ZENMETORTextUtil.localize(__UI_Label_Name, table.itemSkillName);
                ZENMETORTextUtil.localize(__UI_Label_Content, table.itemSkillDescription);
            }
        }

        /// <summary>
        /// 선택 버튼을 활성화/비활성화 시킨다
        /// </summary>
        /// <param name="visible"></param>
        public void setButtonVisible(bool visible)
        {
            this.__UI_Button_Select.gameObject.SetActive(visible);
        }

        /// <summary>
        /// 버튼을 누를수 있게/누를수 없게 만든다.
        /// </summary>
        /// <param name="enabled"></param>
        public void setButtonEnabled(bool enabled)
        {
            this.__UI_Button_Select.isEnabled = enabled;
        }
        #endregion

        #region 유이벤트 핸들러
        private void HandleSlotClick()
        {
            // Until setIndex has been called the item has no choice number, so clicks are ignored.
            if (this.index == -1)
            {
                return;
            }

            // Sends the choice as one-based (index 0 becomes 1), together with the level currently
            // picked in PropertyGlobals.
            PropertyUILogic.Request_SelectProperty(PropertyGlobals.getSelectedGainLevel(), this.index + 1, null);
        }
        #endregion
    }
}
