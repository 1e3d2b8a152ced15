/*
 * Shows one skill in the ordering panel, with its icon, lock marker, star grade and selection and
 * target highlights, and passes clicks back through the callback given to init. A controller fills
 * the slot with setData or clears it with reset, turns highlights on and off with setStatus, and
 * moves it with setPosition, which also sets the index a click reports. clickHandler starts null,
 * so init has to run before the button can be pressed. setPosition skips a move to the same point,
 * and otherwise either tweens with iTween or snaps there.
 */
using System;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

using Action = System.Action;

namespace Coma.OutGame.ArenaRank {
    public class SkillSlot : ZENMETORContainerBase  {
        [Serializable] public struct UIElements {
            [Tooltip("이미지")] public UITexture UITexture_Image;
            [Tooltip("잠김 표시")] public GameObject GameObject_Locked;
            [Tooltip("타겟 표시")] public GameObject GameObject_Target;
            [Tooltip("선택 표시")] public GameObject GameObject_Selection;
            [Tooltip("선택 버튼")] public UIButton UIButton_Select;
            [Tooltip("별 등급 표시. (1개, 2개, 3개 순서)")] public GameObject[] GameObject_Star;
        }

        //
        // Properties. 
        //
        public int skillID { get; private set; }
        /// <summary>
        /// Set from setData's argument and also used to pick the lit star; reset sets it to 0.
        /// </summary>
        public int skillGrade { get; private set; }     // 스킬 등급
        public bool unlocked { get; private set; }       // 스킬 사용 가능 여부
        /// <summary>
        /// Only setPosition writes this, so it holds the last order position given there and is 0
        /// until then.
        /// </summary>
        public int index { get; private set; }          // 이 스킬 슬롯의 인덱스


        //
        // Inspector Variables
        // 
        [Tooltip("UI 요소들")] public UIElements uiElements;


        //
        // Private Variables
        //
        Action<int /*index*/> clickHandler = null;
        /// <summary>
        /// setPosition compares against this to skip repeated moves; it starts as the zero vector.
        /// </summary>
        Vector3 lastPosition;


        //
        // Mono Behavior
        //
        void Awake() {
            EventDelegate.Set(uiElements.UIButton_Select.onClick, delegate() {
                // The index is read when the click happens, so a slot moved by setPosition reports
                // its new index.
                clickHandler(index);
            });
        }


        //
        // Functions
        // 
        public void init(Action<int /*index*/> clickHandler) {
            this.clickHandler = clickHandler;
        }

        public void reset() {
            // Any running tween on this object is stopped, so a cleared slot does not keep moving
            // toward an old target.
            iTween.Stop(gameObject);

            // No star has i + 1 == 0, so grade 0 turns every star off.
            setSkillGrade(0);
            _setStatus(false, false);
            skillID = 0;
            skillGrade = 0;
            unlocked = false;
            uiElements.UITexture_Image.mainTexture = null;
            uiElements.GameObject_Locked.SetActive(true);
            uiElements.UIButton_Select.gameObject.SetActive(false);
        }

        public void setData(int skillID, bool unlocked, int skillGrade) {
            // 스킬 정보 가져오기
            var result = SkillTable.Get(skillID);
            // An unknown skill ID clears the whole slot and shows no partial data.
            if (result == null) {
                reset();
                return;
            }

            // 정보 설정
            this.skillID = skillID;
            this.skillGrade = skillGrade;
            this.unlocked = unlocked;

            // 스킬 이미지 설정 
            uiElements.UITexture_Image.mainTexture = ResourceManager.LoadPNG(result.skillIconName);
            // Only an unlocked slot shows its select button, so a locked slot cannot be clicked.
            if (unlocked) {
                uiElements.GameObject_Locked.SetActive(false);
                uiElements.UIButton_Select.gameObject.SetActive(true);
            } else {
                uiElements.GameObject_Locked.SetActive(true);
                uiElements.UIButton_Select.gameObject.SetActive(false);
            }

            setSkillGrade(skillGrade);
            _setStatus(false, false);
        }

        // 상태 설정
        public void setStatus(bool showSelection, bool showTarget) {
            // A locked slot never shows a selection or target highlight, whatever the caller
            // passes.
            if (unlocked) {
                _setStatus(showSelection, showTarget);
            } else {
                _setStatus(false, false);
            }
        }

        // 상태 설정
        void _setStatus(bool showSelection, bool showTarget) {
            uiElements.GameObject_Selection.SetActive(showSelection);
            uiElements.GameObject_Target.SetActive(showTarget);

            if (showTarget) {
                // The target marker's tweeners are replayed each time it is shown.
                uiElements.GameObject_Target.transform.ReplayTweeners();
            }
        }

        // 스킬 등급 설정
        void setSkillGrade(int grade) {
            for (int i = 0, icnt = uiElements.GameObject_Star.Length; i < icnt; ++i) {
                // At most one star is active. For grade 2 only element 1 is on, and a grade
                // outside 1 to Length leaves them all off.
                uiElements.GameObject_Star[i].SetActive(i + 1 == grade);
            }
        }

        // 스킬슬롯 인덱스, 위치 설정.
        public void setPosition(int index, Vector3 v3, bool bTween) {
            // The index is stored before the same-position check, so it changes even when the slot
            // does not move.
            this.index = index;

            if (lastPosition.Equals(v3)) {
                return;
            }

            lastPosition = v3;
            iTween.Stop(gameObject);
            // The tween runs in local space with easeOutCubic for chessmanMoveTime seconds, and
            // only when requested and that time is positive. Otherwise the slot jumps there at
            // once.
            if (bTween && FormationChessman.chessmanMoveTime > 0) {
                iTween.MoveTo(gameObject, iTween.Hash(
                    "position", lastPosition,
                    "islocal", true,
                    "time", FormationChessman.chessmanMoveTime,
                    "easetype", iTween.EaseType.easeOutCubic
                ));
            } else {
                transform.localPosition = lastPosition;
            }
        }
    }
}
