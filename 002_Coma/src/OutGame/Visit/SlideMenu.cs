using UnityEngine;

namespace Coma.OutGame.Visit
{
    /// <summary>
    /// 슬라이드 메뉴
    /// </summary>
    public class SlideMenu : MonoBehaviour
    {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            /// <summary>
            /// 버튼
            /// </summary>
            [Tooltip("버튼")]
            public UIButton button;

            /// <summary>
            /// 선택 상태
            /// </summary>
            [Tooltip("선택 상태")]
            public GameObject GameObject_select;

            /// <summary>
            /// 비선택 상태
            /// </summary>
            [Tooltip("비선택 상태")]
            public GameObject GameObject_deselect;

            /// <summary>
            /// 표시 상태 x 값
            /// </summary>
            [Tooltip("표시 상태 x 값")]
            public float tweenShowX;

            /// <summary>
            /// 숨김 상태 x 값
            /// </summary>
            [Tooltip("숨김 상태 x 값")]
            public float tweenHideX;

            /// <summary>
            /// Tween 시간 값
            /// </summary>
            [Tooltip("Tween 시간 값")]
            public float tweenTime;

            /// <summary>
            /// Tween 타겟
            /// </summary>
            [Tooltip("Tween 타겟")]
            public GameObject tweenTarget;
        }

        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// 열림 상태 확인
        /// </summary>
        private bool opened = false;

        /// <summary>
        /// 초기화
        /// </summary>
        void Awake()
        {
            EventDelegate.Set(uiElements.button.onClick,
                delegate ()
                { 
                    openOrClose();
                });

            // Runs reset so the menu starts closed and snapped to the hidden x with no animation.
            reset();
        }

        /// <summary>
        /// 열기 or 닫기
        /// </summary>
        private void openOrClose()
        {
            if (opened)
            {
                close();
            }
            else
            {
                open();
            }
        }

        /// <summary>
        /// 메뉴 열기
        /// </summary>
        private void open()
        {
            // Guard keeps repeated open calls from restarting the tween and re-toggling state.
            if (opened)
            {
                return;
            }

            opened = true;

            updateScreen();
            showMenu(true);
        }

        /// <summary>
        /// 메뉴 닫기
        /// </summary>
        private void close()
        {

            if (opened == false)
            {
                return;
            }

            // The flag is changed before updateScreen because updateScreen reads it to pick which
            // indicator is active.
            opened = false;

            updateScreen();
            showMenu(false);
        }

        /// <summary>
        /// 화면 갱신
        /// </summary>
        private void updateScreen()
        {
            if (opened)
            {
                // Exactly one of the select and deselect objects is active at any time.
                uiElements.GameObject_select.SetActive(true);
                uiElements.GameObject_deselect.SetActive(false);
            }
            else
            {
                uiElements.GameObject_select.SetActive(false);
                uiElements.GameObject_deselect.SetActive(true);
            }
        }

        /// <summary>
        /// 메뉴 표시
        /// </summary>
        /// <param name="visible">메뉴 표시 상태</param>
        /// <param name="useTween">tween 사용</param>
        private void showMenu(bool visible, bool useTween = true)
        {
            float x = 0.0f;
            float time = uiElements.tweenTime;
            iTween.EaseType easetype = iTween.EaseType.linear;

            if (visible)
            {
                x = uiElements.tweenShowX;
                easetype = iTween.EaseType.easeOutCubic;
            }
            else
            {
                x = uiElements.tweenHideX;
                easetype = iTween.EaseType.easeOutCubic;
            }

            // tween 즉시 중지
            iTween.Stop(uiElements.tweenTarget);

            if (useTween)
            {
                // Only x moves, in local space; y and z keep their current values.
                iTween.MoveTo(uiElements.tweenTarget, iTween.Hash("x", x, "islocal", true, "time", time, "easetype", easetype));
            }
            else
            {
                // Without a tween the target is snapped to x at once, as reset does at startup.
                var pos = uiElements.tweenTarget.transform.localPosition;
                pos.x = x;
                uiElements.tweenTarget.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void reset()
        {
            opened = false;
            updateScreen();
            showMenu(false, false);
        }
    }
}
