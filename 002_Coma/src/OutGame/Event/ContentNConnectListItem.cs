/*
 * Draws one day row of the daily-reward list. SetData fills in the day label and the important,
 * claimable and selection marks. A click sends Event_NConnectSelectDay with the stored day, which
 * ContentNConnect handles by selecting that day.
 */
namespace Coma.OutGame.Event
{
    using CommonDataClass;
    using System;
    using UnityEngine;

    public class ContentNConnectListItem : MonoBehaviour
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;
        /// <summary>
        /// Day shown by this row; -1 marks an empty row, whose clicks send nothing.
        /// </summary>
        private int day = -1;

        protected void Awake()
        {
            EventDelegate.Set(base.GetComponent<UIButton>().onClick, delegate {
                // Reset sets the day back to -1, so a cleared row stops sending selections.
                if (this.day != -1)
                {
                    EventManager.Send<Coma.OutGame.UILogicEvent.Event_NConnectSelectDay>(new Coma.OutGame.UILogicEvent.Event_NConnectSelectDay(this.day), false);
                }
            });
        }

        public void reset()
        {
            this.day = -1;
            Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.Label_Day, null, new object[0]);
            this.uiElements.GameObject_Important.SetActive(false);
            this.uiElements.GameObject_Reward.SetActive(false);
            this.uiElements.GameObject_Selection.SetActive(false);
        }

        public void setData(NConnectEventProperty data, bool selected, bool canToReceiveReward)
        {
            // A null entry clears the row in the same way as reset.
            if (data == null)
            {
                this.reset();
            }
            else
            {
                this.day = data.day;
                Coma.Utility.ZENMETORTextUtil.localize(this.uiElements.Label_Day, "UI.Event.NConnect.Day", new object[] { data.day });
                // The important mark is shown only when important equals 1.
                this.uiElements.GameObject_Important.SetActive(data.important == 1);
                this.uiElements.GameObject_Reward.SetActive(canToReceiveReward);
                this.uiElements.GameObject_Selection.SetActive(selected);
            }
        }

        [Serializable]
        public struct UIElements
        {
            [Tooltip("보상 받을 수 있음 알림")]
            public GameObject GameObject_Reward;
            [Tooltip("중요 보상")]
            public GameObject GameObject_Important;
            [Tooltip("선택 표시")]
            public GameObject GameObject_Selection;
            [Tooltip("날짜 텍스트")]
            public UILabel Label_Day;
        }
    }
}
