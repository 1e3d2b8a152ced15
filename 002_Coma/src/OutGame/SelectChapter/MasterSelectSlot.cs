/*
 * One master slot button that shows a master image and reports its slot index when clicked. The
 * owner calls initialize once to bind the click, then calls setData whenever the assigned master
 * changes.
 */
using CommonDataClass;
using Coma.Data;
using Coma.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame.SelectChapter
{
    /// <summary>
    /// 마스터 선택 슬롯
    /// </summary>
    public class MasterSelectSlot : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("마스터 이미지")]
            public UISprite UISprite_Image;
            [Tooltip("선택 버튼")]
            public UIButton UIButton_select;
        }

        public void initialize(int index, System.Action<int> callback)
        {
            // EventDelegate.Set replaces any delegates already on the button, so calling
            // initialize again rebinds instead of stacking handlers.
            EventDelegate.Set(uiElements.UIButton_select.onClick, () =>
            {
                callback(index);
            });
        }

        public void setData(int masterID)
        {
            // SBBUIUtil.getMasterImage turns the master ID into a sprite name.
            uiElements.UISprite_Image.spriteName = SBBUIUtil.getMasterImage(masterID);
        }
    }
}
