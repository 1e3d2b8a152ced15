/*
 * Plays the book result popup in two timed phases. An open event fills in a book-cleared message
 * and a list of newly unlocked books. A coroutine then shows the cleared group for bookClearTime
 * and the unlock group for bookUnlockTime, each only when it has content, and closes the popup
 * afterwards. Time is counted in real time, a click or a back action skips the current phase, and
 * closing sends a closed event.
 */
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Utility;
using System.Text;
using System.Collections.Generic;

namespace Coma.Game.GUI
{
    using UnityEngine;
    using System;
    using System.Collections;
    using Coma.OutGame;

    public class BookClearEffect : OutGame.PopupBase
    {
        #region Tooltips
        /// <summary>
        /// Scene references and phase lengths are set in the inspector. The two times are in
        /// seconds, and a phase is skipped when its content is absent.
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("책 클리어 : 연출 그룹")]
            public Transform    transform_effectGroupBookClear;
            [Tooltip("책 클리어 : 텍스트")]
            public UILabel      label_bookClear;
            [Tooltip("책 클리어 : 연출 시간")]
            public float        bookClearTime;
            [Tooltip("책 잠금 해제 : 연출 그룹")]
            public Transform    transform_effectGroupBookUnlock;
            [Tooltip("책 잠금 해제 : 제목")]
            public UILabel      label_bookUnlockTitle;
            [Tooltip("책 잠금 해제 : 내용")]
            public UILabel      label_bookUnlockContent;
            [Tooltip("책 잠금 해제 : 연출 시간")]
            public float        bookUnlockTime;
            [Tooltip("배경 : 연출 그룹")]
            public Transform    transform_effectGroupBG;
        }
        #endregion

        [Tooltip("UI 요소들")]
		public UIElements uiElements;

        /// <summary>
        /// Seconds left in each phase; 0 means the phase is off or finished. The coroutine counts
        /// them down, and OnClick zeroes them to skip ahead.
        /// </summary>
        private float bookClearWaitTime;
        private float bookUnlockWaitTime;

        /// <summary>
        /// The running showEffect coroutine. reset stops it before a new open starts another one.
        /// </summary>
        private Coroutine routine;

        #region overrides
        public override void Initialize(bool isAdditiveUI = false)
        {
            EventManager.Add<Coma.Game.Event.InGameResult_BookClearEffectOpen>(OnBookClearEffectOpen);

            // Activating and then deactivating runs Unity's Awake for the popup once, while
            // leaving it hidden until Show.
            this.gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            ZENMETORTextUtil.localize(uiElements.label_bookUnlockTitle, "UI.BookClearEffect.BookUnlock");

            EventManager.Add<Coma.OutGame.Event.UIHistoryManagerBeforeGoBack>(OnUIHistoryManagerBeforeGoBack);
        }

        public override void Close()
        {
            base.Close();

            // Listeners hear of the close only after base.Close has run.
            EventManager.Send(new Coma.Game.Event.InGameResult_BookClearEffectClosed());
        }
        #endregion

        
        private void OnClick()
        {
            // A click during the cleared phase ends that phase, and the coroutine moves on to the
            // unlock phase if there is one. A click during the unlock phase ends it, and the
            // coroutine then closes the popup. A click with no phase left closes the popup
            // directly.
            if(bookClearWaitTime > 0f) {
                bookClearWaitTime = 0f;
                return;
            } else if(bookUnlockWaitTime > 0f) {
                bookUnlockWaitTime = 0f;
                return;
            }

            Close();
        }

        #region FUNCTIONS

        private void reset()
        {
            if(routine != null) {
                StopCoroutine(routine);
                routine = null;
            }
            
            this.bookClearWaitTime = 0f;
            this.bookUnlockWaitTime = 0f;

            uiElements.transform_effectGroupBookClear.SetActive(false);
            uiElements.transform_effectGroupBookUnlock.SetActive(false);

            ZENMETORTextUtil.localize(this.uiElements.label_bookClear, null);
            ZENMETORTextUtil.localize(this.uiElements.label_bookUnlockContent, null);
        }

        private void _open(int clearedBookID, List<int> unlockedBookIDList)
        {
            // Clearing first means a second open during playback restarts from a blank state, with
            // no old coroutine or text left over.
            reset();

            // A cleared ID of 0 means there is no cleared-book message and no first phase.
            if (clearedBookID != 0) {
                ZENMETORTextUtil.localizeFunc(this.uiElements.label_bookClear, delegate() {
                    // For example, ID 7 reads the title under Book.BookTitle.7 and formats it into
                    // UI.BookClearEffect.BookClear.
                    var clearedBookName = Localization.Get (string.Format ("Book.BookTitle.{0}", clearedBookID));
                    return Localization.Format("UI.BookClearEffect.BookClear", clearedBookName);
                });
                this.bookClearWaitTime = uiElements.bookClearTime;
            }

            if (unlockedBookIDList != null && unlockedBookIDList.Count > 0) {
                ZENMETORTextUtil.localizeFunc(this.uiElements.label_bookUnlockContent, delegate() {
                    var sb = new StringBuilder();
                    // Titles are joined one per line. IDs 3 and 5 give the title for
                    // Book.BookTitle.3, a newline, then the title for Book.BookTitle.5.
                    unlockedBookIDList.ForEach ((x) => {
                        if(sb.Length > 0) {
                            sb.Append("\n");
                        }
                        sb.Append(Localization.Get (string.Format ("Book.BookTitle.{0}", x)));
                    });
                    return sb.ToString();
                });
                this.bookUnlockWaitTime = uiElements.bookUnlockTime;
            }

            uiElements.transform_effectGroupBG.ReplayTweeners();

            Show();

            // If neither phase has time, showEffect reaches Close without yielding, so the popup
            // opens and closes within this same call.
            this.routine = StartCoroutine(showEffect());
        }

        IEnumerator showEffect()
        {
            if(this.bookClearWaitTime > 0f) {
                uiElements.transform_effectGroupBookClear.SetActive(true);
                uiElements.transform_effectGroupBookClear.ReplayTweeners();

                while(true) {
                    yield return null;

                    // The countdown uses RealTime.deltaTime rather than Time.deltaTime, so it
                    // keeps running when the game's time scale is changed or 0.
                    bookClearWaitTime -= RealTime.deltaTime;
                    if(bookClearWaitTime <= 0f) {
                        break;
                    }
                }
            }

            if(this.bookUnlockWaitTime > 0f) {
                // The cleared group is hidden before the unlock group appears, so only one phase
                // is ever visible.
                uiElements.transform_effectGroupBookClear.SetActive(false);

                uiElements.transform_effectGroupBookUnlock.SetActive(true);
                uiElements.transform_effectGroupBookUnlock.ReplayTweeners();

                while(true) {
                    yield return null;

                    bookUnlockWaitTime -= RealTime.deltaTime;
                    if(bookUnlockWaitTime <= 0f) {
                        break;
                    }
                }
            }

            Close();
        }
        #endregion

        #region EVENT HANDLERS

        private void OnBookClearEffectOpen(Coma.Game.Event.InGameResult_BookClearEffectOpen e)
        {
            _open(e.clearedBookID, e.unlockedBookIDList);
        }

        private void OnUIHistoryManagerBeforeGoBack(Coma.OutGame.Event.UIHistoryManagerBeforeGoBack e)
        {
            // Only while the popup is visible, the history manager's default back step is
            // suppressed and the back action is handled as a click.
            if(this.gameObject.activeInHierarchy) {
                Singleton<DataManager>.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                
                OnClick();
            }
        }

        #endregion
    }
}
