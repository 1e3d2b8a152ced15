/*
 * Runs the gunshot event screen: a six-slot roulette of cash rewards, running totals, the event
 * end date, a countdown with a start button, and a 3D character that fires. Pressing start sets
 * shotPlaying and sends the request. The Event_ResultGunshot reply triggers showResult, which
 * spins the roulette for ten seconds, fires the character and marks the hit slot at five seconds,
 * and calls gunshotEnded at ten. gunshotEnded announces the won cash, clears shotPlaying, restores
 * input and redraws through update. update does nothing while shotPlaying is set, so data
 * refreshes cannot redraw the roulette mid-spin, and a once-a-second timer refreshes the countdown
 * and button while enabled.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.Data.Server;
using Coma.Network;
using Coma.Utility;

namespace Coma.OutGame.Event
{
    public class ContentGunshot : ZENMETORContainerBase
    {
        /// <summary>
        /// Number of roulette slots. Both roulette arrays need at least six entries, and getReward
        /// is read for indexes 0 through 5.
        /// </summary>
        private const int ROULETTE_VALUE_COUNT = 6;

        #region Unity Editor Fields

        // Static labels
        // --------------------------------------------------
        [Tooltip("누적 획득 제목")]
        public UILabel __UI_Label_Accumulation;

        [Tooltip("누적 획득 값")]
        public UILabel __UI_Label_AccumulationValue;

        [Tooltip("이번 사격 비용 제목")]
        public UILabel __UI_Label_CurrentCost;

        [Tooltip("이번 사격 비용 값")]
        public UILabel __UI_Label_CurrentCostValue;

        [Tooltip("최대 획득 가능 제목")]
        public UILabel __UI_Label_MaxReward;

        [Tooltip("최대 획득 가능 값")]
        public UILabel __UI_Label_MaxRewardValue;

        [Tooltip("이벤트 종료일 제목")]
        public UILabel __UI_Label_EndDateOfEvent;

        [Tooltip("이벤트 종료일 값")]
        public UILabel __UI_Label_EndDateOfEventValue;

        [Tooltip("남은 시간 제목")]
        public UILabel __UI_Label_RemainingTime;

        [Tooltip("남은 시간 값")]
        public UILabel __UI_Label_RemainingTimeValue;

        // Roulette elements
        // --------------------------------------------------
        [Tooltip("룰렛 전체")]
        public GameObject __UI_GameObject_Roulette;

        [Tooltip("룰렛 텍스트 (6개)")]
        public UILabel[] __UI_Label_RouletteText;

        [Tooltip("룰렛 총알 구멍 (6개)")]
        public GameObject[] __UI_GameObject_RouletteHole;

        // Miscellaneous input elements
        // --------------------------------------------------
        [Tooltip("시작 버튼")]
        public UIButton __UI_Button_Start;

        [Tooltip("투명 모달")]
        public GameObject __UI_TransparentModal;

        [Tooltip("3D 캐릭터 root")]
        public GameObject spawnNode;     
        
        #endregion Unity Editor Fields

        /// <summary>
        /// Set when a shot is requested and cleared in gunshotEnded; while it is set, update
        /// returns without redrawing.
        /// </summary>
        private bool shotPlaying = false;
        /// <summary>
        /// Character that plays the fire animation. It is created once in Start and hidden or shown
        /// as modal popups open and close.
        /// </summary>
        private LobbyMaster shootter;

        /// <summary>
        /// Write-only switch tied to the transparent modal: input off activates it and input on
        /// deactivates it. showResult and gunshotEnded use it to bracket the roulette animation.
        /// </summary>
        private bool inputEnabled
        {
            set
            {
                __UI_TransparentModal.SetActive(!value);
            }
        }

        private void Start()
        {
            // Localize static texts.
            ZENMETORTextUtil.localize(__UI_Label_Accumulation, "UI.Event.Gunshot.Accumulation");
            ZENMETORTextUtil.localize(__UI_Label_CurrentCost, "UI.Event.Gunshot.CurrentCost");
            ZENMETORTextUtil.localize(__UI_Label_MaxReward, "UI.Event.Gunshot.MaxReward");
            ZENMETORTextUtil.localize(__UI_Label_EndDateOfEvent, "UI.Event.Gunshot.EndDateOfEvent");
            ZENMETORTextUtil.localize(__UI_Label_RemainingTime, "UI.Event.Gunshot.RemainingTime");

            // Register handlers.
            EventDelegate.Add
            (
                __UI_Button_Start.onClick,
                delegate ()
                {
                    // A failing level check stops the shot before any state changes.
                    if (!(DataManager.Instance.checkAccountLevel(EventGlobals.allEventData.gunshotEvent.getEvent().minlevel, true)))
                    {
                        return;
                    }

                    // Set before the request goes out, so an event-list refresh that arrives
                    // before the animation ends leaves the roulette untouched.
                    shotPlaying = true;
                    EventUILogic.RequestEventGunshoot(null);
                }
            );

            // Register event listeners.
            EventManager.Add<Event_EventListChanged>(OnEventListChanged);
            EventManager.Add<Event_ResultGunshot>(OnResultGunshot);
            EventManager.Add<ModalPopUpOpened>(OnModalPopUpOpened);
            EventManager.Add<ModalPopUpClosed>(OnModalPopUpClosed);

            // Ensure input status.
            shotPlaying = false;
            inputEnabled = true;

            // Initialize 3D character if not already.
            if (null == shootter)
            {
                // If the prefab fails to load, shootter stays null and playShotAnimation3D skips
                // the fire trigger.
                GameObject go = ResourceManager.InstantiatePrefab("LobbyMaster/AJ19");
                if (null != go)
                {
                    // Parented under spawnNode with a zeroed local transform, so the character
                    // takes the spawn node's position, rotation and scale.
                    go.transform.parent = spawnNode.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;

                    shootter = go.GetComponent<LobbyMaster>();
                    shootter.SetMaster(1, 8, 0, null);
                }
            }

            // Initial data update.
            update();
        }

        private void OnEnable()
        {
            updateTime();
            // On first activation OnEnable runs before Start, so updateTime can run before update
            // has drawn anything; isValidData covers that case. The repeat ticks every second
            // until OnDisable cancels it.
            InvokeRepeating("updateTime", 1.0f, 1.0f);
        }

        private void OnDisable()
        {
            // Stops the countdown ticks while the screen is hidden; OnEnable restarts them.
            CancelInvoke("updateTime");
        }

        /// <summary>
        /// Owns the start button's enabled state once per second, replacing the disabled state that
        /// reset leaves behind.
        /// </summary>
        private void updateTime()
        {
            if (!isValidData())
            {
                // With no valid event, the countdown shows a dash and the button stays disabled.
                __UI_Label_RemainingTimeValue.text = "-";
                __UI_Button_Start.isEnabled = false;
                return;
            }

            __UI_Label_RemainingTimeValue.text = ZENMETORTextUtil.timeFormat(EventGlobals.allEventData.gunshotEvent.calculateRemainingCooltime());
            __UI_Button_Start.isEnabled = EventGlobals.allEventData.gunshotEvent.canToPlay();
        }

        /// <summary>
        /// Clears the roulette labels, hides every hole and puts placeholders in each value. The
        /// start button text gets zero counts and the button is disabled until updateTime decides.
        /// </summary>
        private void reset()
        {
            for (int i = 0; i < ROULETTE_VALUE_COUNT; ++i)
            {
                __UI_Label_RouletteText[i].text = string.Empty;
                __UI_GameObject_RouletteHole[i].SetActive(false);
            }

            __UI_Label_AccumulationValue.text = "-";
            __UI_Label_CurrentCostValue.text = "-";
            __UI_Label_MaxRewardValue.text = "-";
            ZENMETORTextUtil.setText(__UI_Label_EndDateOfEventValue, "-");
            ZENMETORTextUtil.localizeButton(__UI_Button_Start, "UI.Event.Gunshot.Start", new object[] {0, 0});
            __UI_Label_RemainingTimeValue.text = "-";
            __UI_Button_Start.isEnabled = false;
        }

        private void update()
        {
            // gunshotEnded calls update again once the shot finishes, so refreshes skipped here
            // are not lost.
            if (shotPlaying)
            {
                // Do not update while playing. Update after playing.
                return;
            }

            // Resetting first means an invalid event leaves the screen in its placeholder state.
            reset();
            if (!isValidData())
            {
                return;
            }
            
            // 룰렛의 보상 목록 업데이트
            for (int i = 0; i < ROULETTE_VALUE_COUNT; ++i)
            {
                int value = EventGlobals.allEventData.gunshotEvent.getReward(i);
                __UI_Label_RouletteText[i].text = ZENMETORTextUtil.currencyFormat(value);
                // Each hole is renamed to its slot's reward value, so markToRoulette can find the
                // hit slot by comparing names.
                __UI_GameObject_RouletteHole[i].name = value.ToString();
            }

            __UI_Label_AccumulationValue.text = ZENMETORTextUtil.currencyFormat(EventGlobals.allEventData.gunshotEvent.getTotalPeri());
            __UI_Label_CurrentCostValue.text = ZENMETORTextUtil.currencyFormat(EventGlobals.allEventData.gunshotEvent.getCurrentShotCost());
            // Slot index 5, the last of the six, is shown as the maximum reward.
            __UI_Label_MaxRewardValue.text = ZENMETORTextUtil.currencyFormat(EventGlobals.allEventData.gunshotEvent.getReward(5));

            var configuration = EventGlobals.allEventData.gunshotEvent.getEvent();
            System.DateTime end = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(configuration.endDate);
            ZENMETORTextUtil.setDateTimeFormat(__UI_Label_EndDateOfEventValue, end);
            // The button text takes the remaining play count and the event's todayplay value, e.g.
            // 2 and 3.
            ZENMETORTextUtil.localizeButton(__UI_Button_Start, "UI.Event.Gunshot.Start", new object[] {EventGlobals.allEventData.gunshotEvent.getRemainingPlayCount(), configuration.todayplay});

            // Ending with updateTime makes the countdown and button state match the new data at
            // once, instead of after the next tick.
            updateTime();
        }

        private bool isValidData()
        {
            return EventGlobals.allEventData.gunshotEvent.isValid();
        }

        private void showResult()
        {
            // Input stays off for the whole sequence until gunshotEnded turns it back on.
            inputEnabled = false;

            // Three chained spins on z: 1080 degrees over 0 to 3 s winding up, 4320 degrees at
            // constant speed over 3 to 5 s, then 720 degrees easing out over 5 to 10 s. The total
            // of 6120 degrees is seventeen full turns, so the wheel ends at its starting angle.
            iTween.RotateAdd
            (
                __UI_GameObject_Roulette,
                iTween.Hash
                (
                    "z", -1080.0f,
                    "time", 3.0f,
                    "easetype", iTween.EaseType.easeInBack
                )
            );
            iTween.RotateAdd
            (
                __UI_GameObject_Roulette,
                iTween.Hash
                (
                    "z", -4320.0f,
                    "time", 2.0f,
                    "delay", 3.0f,
                    "easetype", iTween.EaseType.linear
                )
            );
            iTween.RotateAdd
            (
                __UI_GameObject_Roulette,
                iTween.Hash
                (
                    "z", -720.0f,
                    "time", 5.0f,
                    "delay", 5.0f,
                    "easetype", iTween.EaseType.easeOutElastic
                )
            );

            // The fire animation and the hole mark start at five seconds, when the slow-down spin
            // begins. gunshotEnded runs at ten seconds, when the last spin finishes.
            Invoke("playShotAnimation3D", 5.0f);
            Invoke("markToRoulette", 5.0f);
            Invoke("gunshotEnded", 10.0f);
        }

        private void playShotAnimation3D()
        {
            if (null != shootter)
            {
                shootter.animator.SetTrigger("fire");
            }
        }

        private void markToRoulette()
        {
            // The won amount as text, matched against the hole names set in update. For example, a
            // win of 500 shows the hole named "500", and any slots sharing that value show too.
            string hit = EventGlobals.allEventData.gunshotEvent.getMyData().peri.ToString();
            for (int i = 0; i < ROULETTE_VALUE_COUNT; ++i)
            {
                __UI_GameObject_RouletteHole[i].SetActive(__UI_GameObject_RouletteHole[i].name == hit);
            }
        }

        private void gunshotEnded()
        {
            // Opens the cash acquisition display for the amount just won.
            EventManager.Send
            (
                ItemAcquire_Open.createInstanceCash
                (
                    EventGlobals.allEventData.gunshotEvent.getMyData().peri
                ),
                false
            );

            // A 30-degree elastic nudge applied after the spin; it plays while the screen redraws.
            iTween.RotateAdd
            (
                __UI_GameObject_Roulette,
                iTween.Hash
                (
                    "z", 30.0f,
                    "time", 1.5f,
                    "easetype", iTween.EaseType.easeOutElastic
                )
            );

            shotPlaying = false;
            inputEnabled = true;

            // Runs after shotPlaying is cleared, otherwise update would return early. Its reset
            // also hides the hole shown by markToRoulette.
            update();
        }

        #region Event Listeners

        private void OnEventListChanged(Event_EventListChanged e)
        {
            // Ignored by update while a shot is playing; gunshotEnded redraws afterwards.
            update();
        }

        private void OnResultGunshot(Event_ResultGunshot e)
        {
            // The result reply starts the animation; the hit value is read later from the event's
            // own data in markToRoulette and gunshotEnded.
            showResult();
        }

        private void OnModalPopUpOpened(ModalPopUpOpened e)
        {
            // Hides the 3D character while a modal popup is open; OnModalPopUpClosed shows it
            // again.
            shootter.gameObject.SetActive(false);
        }

        private void OnModalPopUpClosed(ModalPopUpClosed e)
        {
            shootter.gameObject.SetActive(true);
        }

        #endregion
    }
}
