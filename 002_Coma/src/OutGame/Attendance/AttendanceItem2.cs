/*
 * A variant attendance cell used by the accumulation and continuous views. Its reset clears the
 * reward slot and deactivates the whole GameObject. setData reactivates the cell only when
 * SBBUIUtil.getReward reports that data exists, so a reward that cannot be resolved leaves the
 * cell hidden.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame.Attendance
{
    /// <summary>
    /// 출석부 항목 (2)
    /// </summary>
    public class AttendanceItem2 : MonoBehaviour
    {
        /// <summary>
        /// 보상 받기가 완료되었을 때 표시할 객체
        /// </summary>
        [SerializeField, Tooltip("보상 받기가 완료되었을 때 표시할 객체")]
        public GameObject __UI_Completed;

        /// <summary>
        /// 날짜 텍스트
        /// </summary>
        [SerializeField, Tooltip("날짜 텍스트")]
        public UILabel __UI_Label_Day;

        /// <summary>
        /// 날짜 전체
        /// </summary>
        [SerializeField, Tooltip("날짜 전체")]
        public GameObject __UI_GameObject_Day;

        /// <summary>
        /// 보상 슬롯
        /// </summary>
        [SerializeField, Tooltip("보상 슬롯")]
        public RewardSlot __UI_RewardSlot;

        /// <summary>
        /// Shows or hides the completed marker when one is assigned.
        /// </summary>
        public bool isCompleted
        {
            set
            {
                if (__UI_Completed != null)
                {
                    __UI_Completed.SetActive(value);
                }
            }
        }

        /// <summary>
        /// A positive value shows its number; zero or negative blanks the label.
        /// </summary>
        public int day
        {
            set
            {
                if (__UI_Label_Day != null)
                {
                    if (value > 0)
                    {
                        __UI_Label_Day.text = value.ToString();
                    }
                    else
                    {
                        __UI_Label_Day.text = string.Empty;
                    }
                }
            }
        }

        public bool dayVisible
        {
            set
            {
                if (__UI_GameObject_Day != null)
                {
                    __UI_GameObject_Day.SetActive(value);
                }
            }
        }

        /// <summary>
        /// The day label and its visibility are left as they were, so numbers assigned by a caller
        /// survive repeated resets.
        /// </summary>
        public void reset()
        {
            isCompleted = false;
            __UI_RewardSlot.Reset();
            this.gameObject.SetActive(false);
        }

        public void setData(GameResourceType type, int value, bool isCompleted)
        {
            reset();
            // The slot, the completed state and activation are set only after the data check
            // passes; `this.` is needed because the parameter shares the property's name.
            if (SBBUIUtil.getReward(type, value).dataExist)
            {
                __UI_RewardSlot.SetReward(type, value);
                this.isCompleted = isCompleted;
                this.gameObject.SetActive(true);
            }
        }
    }
}
