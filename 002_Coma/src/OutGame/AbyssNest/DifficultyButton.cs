/*
 * Widget for one difficulty choice. It shows the difficulty label and recommended level, a
 * selection highlight, a level lock, a done overlay and a completed mark. Values are pushed in
 * through init, setData, selected and levelRestriction, and updateScreen redraws the overlays from
 * the stored fields.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame.AbyssNest
{
    public class DifficultyButton : MonoBehaviour
    {
        [Tooltip("난이도 텍스트")]
        public UILabel __UI_Label_Difficulty;
        [Tooltip("추천 레벨 텍스트")]
        public UILabel __UI_Label_RecommendLevel;
        [Tooltip("선택 표시")]
        public GameObject __UI_GameObject_Selection;
        [Tooltip("사용 불가 : 전체")]
        public GameObject __UI_GameObject_Restriction;
        [Tooltip("사용 불가 : 레벨 제한 텍스트")]
        public UILabel __UI_Label_Restriction;
        [Tooltip("완료 표시")]
        public GameObject __UI_GameObject_Completed;
        [Tooltip("사용 불가(완료/실패 등으로)")]
        public GameObject __UI_GameObject_Done;

        /// <summary>
        /// Set by setData. done covers both success and fail, while success drives only the
        /// completed mark.
        /// </summary>
        private bool done = false;
        private bool success = false;
        private int _levelRestriction = 0;

        public bool selected {
            set {
                __UI_GameObject_Selection.SetActive(value);
            }
        }
        
        public int levelRestriction {
            set {
                _levelRestriction = value;
                updateScreen();
            }
        }

        /// <summary>
        /// Starts unselected and drawn with no restriction and not done.
        /// </summary>
        protected void Awake() {
            selected = false;
            
            updateScreen();
        }

        /// <summary>
        /// The difficulty number picks the localization key, so difficulty 2 reads
        /// "UI.AbyssNest.Difficulty.2".
        /// </summary>
        public void init(int difficulty, int recommendedLevel) {
            __UI_Label_Difficulty.localize(string.Format("UI.AbyssNest.Difficulty.{0}", difficulty));
            __UI_Label_RecommendLevel.localize("UI.AbyssNest.RecommendedLevel", recommendedLevel);
        }

        public void setData(bool done, bool success) {
            this.done = done;
            this.success = success;
            updateScreen();
        }

        /// <summary>
        /// A positive level restriction shows the lock with its level and hides the done overlay.
        /// With no restriction, the done overlay follows done. The completed mark follows success
        /// in both cases.
        /// </summary>
        private void updateScreen() {
            bool flag = false;
            
            if(_levelRestriction > 0) {
                __UI_GameObject_Restriction.SetActive(true);
                __UI_Label_Restriction.localize("Glossary.Common.Level", _levelRestriction);
            } else {
                __UI_GameObject_Restriction.SetActive(false);
                __UI_Label_Restriction.localize(null);
                flag = done;
            }

            __UI_GameObject_Done.SetActive(flag);
            __UI_GameObject_Completed.SetActive(success);
        }
    }
}
