/*
 * A popup that spends the account-wide ccup amount on one master, either toward its next star
 * grade or toward transcendence levels. Show stores the master and its data row, then updateScreen
 * picks a view mode from the star grade and the transcendence settings, and every later step reads
 * that mode: the title, the allowed count, the use button and the piece bar. useCount and maxCount
 * are shared state. updatePossibleCount sets both, the plus and minus hold coroutines move
 * useCount within 0..maxCount, and OnButtonClick sends useCount. Three subscribed events rerun
 * updateScreen so the popup follows changes made elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CommonDataClass;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Coma.Utility;

namespace Coma
{
    namespace OutGame
    {
        public class PopupCommonParts : PopupBase
        {
            [Serializable]
            public struct UIElements
            {
                public UILabel label_title;                         // 타이틀 레이블(승급, 초월).

                public UILabel label_transcendence_level;           // 초월 레벨.

                /// <summary>
                /// Seconds a held plus or minus button waits after its first step before it starts
                /// repeating.
                /// </summary>
                public float buttonDelay;                           // 마스터 피스 버튼 대기 시간.

                /// <summary>
                /// Seconds between repeated steps while the button stays held.
                /// </summary>
                public float buttonInterval;                        // 마스터 피스 버튼 반복 간격.

                [Tooltip("초월 레벨업 연출 : 루트")]
                public Transform transcendence_level_up_effect_root; // 초월 레벨업 연출 : 루트.

                [Tooltip("초월 레벨업 연출 : 레벨 텍스트")]
                public UILabel transcendence_level_up_effect_text_level; // 초월 레벨업 연출 : 레벨 텍스트.

                /// <summary>
                /// Seconds the level-up effect stays visible before hideTranscendenceLevelUpEffect
                /// is invoked.
                /// </summary>
                [Tooltip("초월 레벨업 연출 : 표시 시간")]
                public float transcendence_level_up_effect_time;    // 초월 레벨업 연출 : 표시 시간.
            }

            public UIElements uiElements;                           // UI 요소 구조체.

            DC_CHAR masterInfo = null;                              // 마스터 정보.

            Coma.Data.Master master = null;                         // 마스터 데이터.
            
            /// <summary>
            /// Handle of the running hold coroutine, or null when nothing is held, so
            /// OnButtonReleased knows what to stop.
            /// </summary>
            Coroutine buttonPressed = null;                         // 버튼 누름 코루틴.

            /// <summary>
            /// The amount the use button would send. modifyUseCount keeps it within 0..maxCount.
            /// </summary>
            int useCount = 0;                                       // 사용 개수.

            /// <summary>
            /// Upper bound set by updatePossibleCount: the smallest of the amount still needed, the
            /// daily allowance left and the owned ccup.
            /// </summary>
            int maxCount = 0;                                       // 최대 개수.

            /// <summary>
            /// Set by updateDailyLimit. While true, the use button stays disabled.
            /// </summary>
            bool exceedDailyLimit = false;                          // 일일 제한 초과 여부.

            // 뷰 모드.
            enum ViewMode
            {
                None,
                /// <summary>
                /// Star grade below 5, so a grade-up is still possible.
                /// </summary>
                MasterGrade,
                /// <summary>
                /// Grade 5 with transcendence switched off: nothing left to spend on.
                /// </summary>
                MasterGradeMax,
                TranscendenceGrade,
                TranscendenceGradeMax,
            }

            /// <summary>
            /// Recomputed by updateViewMode on every updateScreen. It stays None until the first
            /// Show.
            /// </summary>
            ViewMode viewMode = ViewMode.None;                      // 뷰 모드.

            protected override void Awake()
            {
                base.Awake();

                // Besides hiding the effect, this also sets isPossibleToClose to true, so the
                // popup starts out closable.
                hideTranscendenceLevelUpEffect();

                // 초월정보가 변경되었을 때
                EventManager.Add<UILogicEvent.MasterInfo_TranscendenceChanged>(OnTranscendenceChanged);
                // 포로스터 정보가 변경됨
                EventManager.Add<Event.RefreshMasterList>(OnRefreshMasterList);
                // 팝업이 닫혔을 때
                EventManager.Add<Event.ModalPopUpClosed>(OnModalPopUpClosed);
            }

            /// <summary>
            /// A null master is ignored and the popup is not shown. masterInfo and master must be
            /// set before updateScreen, which reads both.
            /// </summary>
            public void Show(DC_CHAR ownedMaster, PopupBase.Callback callback = null)
            {
                if (ownedMaster == null)
                {
                    return;
                }

                masterInfo = ownedMaster;
                // Data row looked up by sid. updateMasterInfo takes the icon and the name from it.
                master = Coma.Data.Master.Get(masterInfo.sid);
                
                base.Show(callback);
                
                updateScreen();
            }

            private void updateScreen()
            {
                // The view mode must be set first, because each later step switches on it.
                updateViewMode();
                updateByViewMode();
                updateCommonPartsInfo();
                updateMasterInfo();
            }

            void updateViewMode()
            {
                // Transcendence only comes into play at star grade 5, the highest grade the grade
                // loops below count to.
                if (masterInfo.star_grade == 5)
                {
                    if(MasterSetting.allowTranscendence()) // 초월 관련 기능 켜짐.
                    {
                        // The max-level check reads the transcendence state held by
                        // uiLogicManager, not masterInfo.tc_lv.
                        if (Data.DataManager.Instance.uiLogicManager.masterInfo.transcendence.isMaxLevel())
                        {
                            viewMode = ViewMode.TranscendenceGradeMax;
                        }
                        else
                        {
                            viewMode = ViewMode.TranscendenceGrade;
                        }
                    }
                    else // 초월 관련 기능 꺼짐.
                    {
                        viewMode = ViewMode.MasterGradeMax;
                    }
                }
                else
                {
                    viewMode = ViewMode.MasterGrade;
                }
            }

            private void updateByViewMode()
            {
                // None matches no case, so the title and the level label keep their current state.
                switch (viewMode)
                {
                    case ViewMode.MasterGrade:
                    case ViewMode.MasterGradeMax:
                        Coma.Utility.ZENMETORTextUtil.localize(uiElements.label_title, "UI.MasterInfo.Popup.MasterGradeUp.Title");
                        setTranscendenceUIVisible(false);
                        break;

                    case ViewMode.TranscendenceGrade:
                    case ViewMode.TranscendenceGradeMax:
                        Coma.Utility.ZENMETORTextUtil.localize(uiElements.label_title, "UI.MasterInfo.Transcendence.LevelPopUp.Title");
                        setTranscendenceUIVisible(true);
                        break;
                }
            }

            void setTranscendenceUIVisible(bool visible)
            {
                if(visible)
                {
                    uiElements.label_transcendence_level.gameObject.SetActive(true);
                }
                else
                {
                    uiElements.label_transcendence_level.gameObject.SetActive(false);
                }
            }

            private void updateCommonPartsInfo()
            {
                updateDailyLimit();
                updatePossibleCount();
                updateCommonParts();
                updateByUseCount();
            }

            void updateDailyLimit()
            {
                // ccul is compared against the daily limit as the amount already counted toward
                // today.
                int currentCount = Data.DataManager.Instance.accountInfo.ccul;
                int limitCount = MasterSetting.getCommonPartsDailyLimit();

                // For example, 30 counted against a limit of 30 gives true.
                exceedDailyLimit = currentCount >= limitCount;

                // The label is looked up by path. If it is missing, exceedDailyLimit is still set,
                // only the text is skipped.
                UILabel label = Coma.Utility.SBBUIUtil.getUIElement<UILabel>(this.transform, "Window/Info/Description");
                if (label != null)
                {
                    // Shows what is left of the limit and the limit itself. For example, 20 of 50
                    // used shows 30 and 50.
                    Coma.Utility.ZENMETORTextUtil.localize(label, "UI.MasterInfo.Popup.CommonParts.TodayCount", Coma.Utility.ZENMETORTextUtil.currencyFormat(limitCount - currentCount), Coma.Utility.ZENMETORTextUtil.currencyFormat(limitCount));
                    if (exceedDailyLimit)
                    {
                        label.color = Color.red;
                    }
                    else
                    {
                        label.color = Color.white;
                    }
                }
            }

            /// <summary>
            /// Works out maxCount and the starting useCount. In both max modes the totals stay 0,
            /// which gives maxCount 0.
            /// </summary>
            void updatePossibleCount()
            {
                int currentCount = Data.DataManager.Instance.accountInfo.ccul;
                int limitCount = MasterSetting.getCommonPartsDailyLimit();

                // The total is what is needed to reach the end. The slider value is what is needed
                // for the next single step.
                int totalPossibleCount = 0;
                int sliderPossibleCount = 0;

                switch (viewMode)
                {
                    case ViewMode.MasterGrade: // 마스터 승급 가능.
                    { 
                        // 현재 계급부터 최고 승급 가능한 계급까지 필요한 피스의 합을 구하기.
                        for (int i = masterInfo.star_grade + 1; i <= 5; ++i)
                        {
                            // For example, at grade 3 this adds the needExp of grades 4 and 5.
                            totalPossibleCount += Data.GradeExp.Get(i).needExp;
                        }

                        // 현재 계급 다음 단계에 필요한 피스.
                        if (masterInfo.star_grade + 1 <= 5)
                        {
                            // The guard keeps Get from being asked for grade 6.
                            sliderPossibleCount = Data.GradeExp.Get(masterInfo.star_grade + 1).needExp;
                        }
                    } break;

                    case ViewMode.TranscendenceGrade: // 초월 레벨업 가능.
                    {
                        // 계산에 사용할 수 있는 데이터.
                        int currentLevel = masterInfo.tc_lv;                                    // 초월 현재 레벨.
                        // Maximum transcendence level, read from the global values.
                        int maxLevel = Coma.Utility.SBBUIUtil.getGlobalValue<int>(GlobalValueType.TRANSCEND_MAX_LEVEL);    // 초월 최대 레벨.
                        // Number of pieces one transcendence level costs.
                        int needPieceCount = Coma.Utility.SBBUIUtil.getGlobalValue<int>(GlobalValueType.TRANSCEND_COMMON_CHAR_PARTS_USE);  // 초월 1레벨업에 필요한 피스 개수.

                        // 현재 레벨부터 마스터 마지막 레벨까지 샀을 때 필요한 피스의 합을 구하기.
                        for (int i = currentLevel; i < maxLevel; ++i)
                        {
                            // For example, at level 2 of max 5 with 10 per level, the total
                            // becomes 30.
                            totalPossibleCount += needPieceCount;
                        }

                        // 다음 레벨업에 필요한 피스를 구하기.
                        if (currentLevel + 1 <= maxLevel)
                        {
                            sliderPossibleCount = needPieceCount;
                        }
                    } break;
                }

                // Master pieces already owned count against the need, so common parts only fill
                // the gap.
                DC_CHAR_PARTS parts = Data.DataManager.Instance.FindMasterParts(masterInfo.sid);

                if(parts != null && parts.amount > 0)
                {
                    totalPossibleCount -= parts.amount;
                    sliderPossibleCount -= parts.amount;
                }

                // Owned pieces can exceed the need, so both values are floored at 0.
                totalPossibleCount = Mathf.Max(totalPossibleCount, 0);
                sliderPossibleCount = Mathf.Max(sliderPossibleCount, 0);

                // For example, a need of 30, a limit of 50 with 45 used and 100 owned gives
                // min(30, 5, 100) = 5. If used exceeds the limit, the result is negative and the
                // button stays off.
                maxCount = Mathf.Min(totalPossibleCount, limitCount - currentCount, Data.DataManager.Instance.accountInfo.ccup);
                // The start is just enough for the next step. For example, a need of 10 with 4
                // owned gives 6, capped by maxCount.
                useCount = Mathf.Min(sliderPossibleCount, maxCount);
            }
            
            void updateCommonParts()
            {
                // Shows the owned ccup amount.
                transform.SetChildLabelText("Window/Info/Owned", Coma.Utility.ZENMETORTextUtil.currencyFormat(Data.DataManager.Instance.accountInfo.ccup));
            }

            void updateByUseCount()
            {
                // Refreshes the count label, then the use button.
                transform.SetChildLabelText("Window/Info/CommonParts", Coma.Utility.ZENMETORTextUtil.currencyFormat(useCount));

                // 사용할 마스터 피스가 없거나 최대치까지 사용했으면 사용 버튼 비활성화.
                bool enabled = false;

                // Only the two non-max modes can enable the button.
                switch (viewMode)
                {
                    case ViewMode.MasterGrade:              // 마스터 승급 : 승급 가능.
                    case ViewMode.TranscendenceGrade:       // 초월 레벨업 : 레벨업 가능.
                        // The button also needs room in today's limit and a positive amount.
                        if(!exceedDailyLimit && useCount > 0)
                        {
                            enabled = true;
                        }
                        break;
                }
                
                transform.SetChildButtonEnabled("Window/Info/UseButton", enabled);
            }

            void updateMasterInfo()
            {
                // 초월 레벨.
                Coma.Utility.ZENMETORTextUtil.setTranscendenceLevel(uiElements.label_transcendence_level, masterInfo.tc_lv);

                // 마스터 아이콘.
                transform.SetChildSpriteName("Window/Portrait/Texture", Path.GetFileName(master.icon));

                // 마스터 등급 표시.
                transform.FindComponent<GradeStars>("Window/Portrait/GradeStars").Value = masterInfo.star_grade;

                // 마스터 이름
                Coma.Utility.ZENMETORTextUtil.localize(transform, "Window/Info/Name", master.name);

                // 마스터 피스 표시.

                UILabel parts_label = transform.FindComponent<UILabel>("Window/Info/Parts/Masterpiece/Label");
                // This bar shows owned pieces against what the next step needs.
                UISlider parts_slider = transform.FindComponent<UISlider>("Window/Info/Parts");
                // 보유한 마스터 피스 개수.
                DC_CHAR_PARTS parts = Data.DataManager.Instance.FindMasterParts(masterInfo.sid);
                switch (viewMode)
                {
                    case ViewMode.MasterGrade: // 마스터 승급 : 승급 가능.
                        {
                            // 보유한 마스터 피스 개수.
                            int currentPieceCount = (parts != null) ? parts.amount : 0;

                            // 현재 계급 다음 단계에 필요한 마스터 피스 개수.
                            int needPieceCount = Data.GradeExp.Get(masterInfo.star_grade + 1).needExp;

                            Coma.Utility.ZENMETORTextUtil.setText(parts_label, string.Format("{0} / {1}",
                                                                    Coma.Utility.ZENMETORTextUtil.currencyFormat(currentPieceCount),
                                                                    Coma.Utility.ZENMETORTextUtil.currencyFormat(needPieceCount)));
                            
                            // For example, 4 owned of 10 needed gives 0.4.
                            parts_slider.value = (float)currentPieceCount / (float)needPieceCount;
                        } break;

                    case ViewMode.TranscendenceGrade: // 초월 : 승급 가능.
                        {
                            // Each transcendence level needs the same fixed count, so the bar
                            // compares against one level's cost.
                            int perTranscendencePieceCount = Coma.Utility.SBBUIUtil.getGlobalValue<int>(GlobalValueType.TRANSCEND_COMMON_CHAR_PARTS_USE);
                            int currentPieceCount = (parts != null) ? parts.amount : 0;
                            int needPieceCount = perTranscendencePieceCount;

                            Coma.Utility.ZENMETORTextUtil.setText(parts_label, string.Format("{0} / {1}",
                                                                    Coma.Utility.ZENMETORTextUtil.currencyFormat(currentPieceCount),
                                                                    Coma.Utility.ZENMETORTextUtil.currencyFormat(needPieceCount)));
                            parts_slider.value = (float)currentPieceCount / (float)needPieceCount;
                        } break;

                    case ViewMode.MasterGradeMax:       // 마스터 승급 : 최대 승급.
                    case ViewMode.TranscendenceGradeMax:// 초월 : 최대 승급.
                        Coma.Utility.ZENMETORTextUtil.localize(parts_label, "UI.Common.Max");                        
                        // Max modes show a full bar and the Max text instead of counts.
                        parts_slider.value = 1;
                        break;
                }
            }

            /// <summary>
            /// Clamps the result. For example, useCount 5, maxCount 8 and +10 gives 8, while -10
            /// gives 0. The label and button are then refreshed.
            /// </summary>
            void modifyUseCount(int value)
            {
                useCount = Mathf.Max(0, Mathf.Min(useCount + value, maxCount));
                updateByUseCount();
            }

            /// <summary>
            /// Runs on Awake and, by Invoke, after the level-up effect time. It restores closing,
            /// which the effect disables.
            /// </summary>
            void hideTranscendenceLevelUpEffect()
            {
                uiElements.transcendence_level_up_effect_root.gameObject.SetActive(false);

                isPossibleToClose = true;
            }

            /* 유니티 연결 */

            public void OnButtonClick()                             // 버튼 누름
            {
                // With nothing to spend, no request is made.
                if (useCount <= 0)
                {
                    return;
                }

                switch (viewMode)
                {
                    case ViewMode.MasterGrade:                      // 마스터 승급 : 승급 가능.
                    {
                        // Sends the master's sid and useCount. This method does not refresh the
                        // screen itself.
                        Network.NetworkManager.Instance.Request(Network.CMMCMsgType.UpgradeCharacter, null, null, masterInfo.sid, useCount);
                    } break;

                    case ViewMode.TranscendenceGrade:               // 초월 : 레벨업 가능.
                    {
                        // The callback plays the level-up effect. isPossibleToClose stays false
                        // until hideTranscendenceLevelUpEffect runs.
                        Data.DataManager.Instance.uiLogicManager.masterInfo.transcendence.levelUp(useCount, () =>
                                                                                                            {
                                                                                                                // 초월 레벨업 연출.
                                                                                                                isPossibleToClose = false;

                                                                                                                uiElements.transcendence_level_up_effect_root.gameObject.SetActive(true);
                                                                                                                // Shows whatever tc_lv masterInfo holds at the
                                                                                                                // moment the callback runs.
                                                                                                                Coma.Utility.ZENMETORTextUtil.setTranscendenceLevel(uiElements.transcendence_level_up_effect_text_level, masterInfo.tc_lv);
                                                                                                                uiElements.transcendence_level_up_effect_root.ReplayTweeners();

                                                                                                                // Invoke looks the method up by its string name, so
                                                                                                                // renaming hideTranscendenceLevelUpEffect would stop
                                                                                                                // the effect from being hidden.
                                                                                                                Invoke("hideTranscendenceLevelUpEffect", uiElements.transcendence_level_up_effect_time);
                                                                                                            });
                    } break;
                }
            }

            public void OnPlusPressed()                             // 덧셈 버튼 누름.
            {
                // Stops any running hold first, so only one coroutine changes useCount at a time.
                OnButtonReleased();

                buttonPressed = StartCoroutine(ButtonCoroutine(1));
            }

            public void OnMinusPressed()                            // 뺄셈 버튼 누름.
            {
                OnButtonReleased();

                buttonPressed = StartCoroutine(ButtonCoroutine(-1));
            }

            /// <summary>
            /// Also called by both press handlers before they start a new coroutine.
            /// </summary>
            public void OnButtonReleased()                          // 버튼 누름 그만함.
            {
                if (buttonPressed != null)
                {
                    StopCoroutine(buttonPressed);
                }
                buttonPressed = null;
            }

            /// <summary>
            /// Applies one step at once, waits buttonDelay, then repeats every buttonInterval until
            /// stopped. No maximum is set: modifyUseCount clamps each step.
            /// </summary>
            IEnumerator ButtonCoroutine(int value)
            {
                modifyUseCount(value);

                yield return new WaitForSeconds(uiElements.buttonDelay);

                int count = 1;

                while (true)
                {
                    count++;

                    // From the 11th step on, the step size grows by count/10 truncated. For
                    // example, value 1 becomes 2 at count 11, 3 at count 12, 10 at count 19 and 12
                    // at count 20.
                    if (count > 10)
                    {
                        if (value > 0)
                        {
                            value += (int)(count * 0.1f);
                        }
                        else
                        {
                            value -= (int)(count * 0.1f);
                        }
                    }

                    modifyUseCount(value);

                    yield return new WaitForSeconds(uiElements.buttonInterval);
                }
            }

            /* 이벤트 핸들러 */

            private void OnTranscendenceChanged(UILogicEvent.MasterInfo_TranscendenceChanged e)
            {
                updateScreen();
            }

            private void OnRefreshMasterList(Event.RefreshMasterList data)
            {
                updateScreen();
            }

            private void OnModalPopUpClosed(Event.ModalPopUpClosed e)
            {
                // Only refreshes while the popup is active, since other popups closing also send
                // this event.
                if (gameObject.activeInHierarchy)
                {
                    updateScreen();
                }
            }
        }
    }
}
