/*
 * Runs a treasure stage where hitting one kind of enemy fills a fever gauge and picking up point
 * items adds to a capped score. After the intro a countdown state runs before Play. During Play a
 * full gauge turns fever mode on and applies the StatusStock abilities to each player, then drains
 * until empty, when those statuses are removed. Every change of points or gauge is sent to the UI
 * as a TreasureHunterUI event. The death of that enemy sends an exit countdown instead of going
 * through the base death handling.
 */
using UnityEngine;
using System;

using Coma.Data;
using Coma.Game.Event;
using Coma.Utility;

namespace Coma.Game
{
    public class TreasureStage : NormalStage
    {
        #region Private Field
        /// <summary>
        /// True from the gauge reaching feverMax until it drains back to 0; hits do not fill the
        /// gauge meanwhile.
        /// </summary>
        private bool isFeverMode;
        /// <summary>
        /// Upper limit for acquiredPoint, read from the global value table in Start.
        /// </summary>
        private int maxPoint;
        #endregion

        #region Public Field
        [Tooltip ("게임 시작 전 대기 초 (준비/시작 표시용)")]
        public int startCount = 4;

        [Tooltip ("피버 수치 최대값")]
        public float feverMax = 30.0f;

        [Tooltip ("피버 수치 증가값 (링카를 한 대 때렸을 때 증가되는 값)")]
        public float feverIncreaseValue = 1.0f;

        [Tooltip ("피버 수치 감소값 (1초당 감소되는 값)")]
        public float feverDecreaseValue = 3.0f;
        #endregion

        #region Public Property
        public override Type type {
            get { return Stage.Type.Treasure; }
        }

        public int acquiredPoint { get; private set; }
        public float fever { get; private set; }
        #endregion

        #region Private Method

        protected override void Awake()
        {
            base.Awake();

            if (fsm != null){
                fsm.AddState(State.StartCount, UpdateStartCount);
            }

            isFeverMode = false;
        }

        protected override void Start()
        {
            base.Start();

            maxPoint = (int) GlobalValueTable.Get(35).valueNum;
        }

        public override void DoFinish(UIStageResult stageResult, params Actor[] views)
        {
            // Finishes without passing on any of the given views.
            base.DoFinish(stageResult, null);
        }

        protected override void UpdateReady(FsmStatus status)
        {
            base.UpdateReady(status);

            switch (status.condition)
            {
            case FsmCondition.Enter:
                // Item and hit handlers are registered on entering Ready, so points and fever
                // count from then on.
                EventManager.Add<ItemTakenEvent>(OnItemTakenEvent2);
                EventManager.Add<ActorHit>(OnActorHit);
                break;
            }
        }

        protected override void UpdateIntro(FsmStatus status)
        {
            switch (status.condition)
            {
            case FsmCondition.Update:
                // With no intro sequence, once introTime has passed the stage moves to the
                // countdown instead of leaving the intro through the base handler.
                if (modeAttributes.intro.sequence == null && status.elapsed > modeAttributes.intro.introTime) {
                    Do(State.StartCount);
                }
                break;

            default:
                base.UpdateIntro(status);
                break;
            }
        }

        protected virtual void UpdateStartCount(FsmStatus status)
        {
            switch(status.condition)
            {
            case FsmCondition.Enter:
                EventManager.Send<ModeStartCount>(new ModeStartCount(startCount));
                break;

            case FsmCondition.Update:
                // Sends the remaining count every frame and moves to Play once elapsed time
                // reaches startCount; with startCount 4 that is after four seconds.
                EventManager.Send<ModeStartCount>(new ModeStartCount(startCount - status.elapsed.ToInt())); // -1
                if (status.elapsed >= startCount) {
                    Do(State.Play);
                }
                break;

            case FsmCondition.Leave:
                EventManager.Send<ModeStartCount>(new ModeStartCount(0)); // Hide
                break;
            }
        }

        protected override void UpdatePlay(FsmStatus status)
        {
            base.UpdatePlay(status);

            switch(status.condition)
            {
            case FsmCondition.Update:
                if (isFeverMode) {
                    // Drains by feverDecreaseValue per second. With the defaults, a full gauge of
                    // 30 drops by 3 a second and lasts about 10 seconds.
                    fever -= feverDecreaseValue * status.delta;
                    if (fever <= 0) {
                        fever = 0;
                        isFeverMode = false;
                        ApplyFeverStatuses(false);
                    }
                    SendEvent();
                }
                break;
            }
        }

        /// <summary>
        /// 피버 게이지 갱신
        /// </summary>
        private void SendEvent()
        {
            // Sends points and the gauge as a fraction of feverMax, so fever 15 of 30 sends 0.5.
            EventManager.Send<TreasureHunterUI>(new TreasureHunterUI(acquiredPoint, fever / feverMax));
        }

        /// <summary>
        /// 링카가 타겟인 액터가 호출하는 이 이벤트에서 전달받은 캐릭터가 링카인 것을 확인
        /// </summary>
        /// <param name="actor"> 타겟이 되는 액터 </param>
        private bool isLinka<T>(ID<T> actor) where T : Actor
        {
            if (actor == null) {
                return false;
            }

            if ((actor.instance as Demon) == null) {
                return false;
            }

            Demon demon = actor.instance as Demon;
            // Only an enemy-camp Demon of Minion grade counts.
            if (demon.grade != Demon.Grade.Minion || demon.camp != Actor.Camp.Enemies) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 피버 모드 상태이상
        /// </summary>
        /// <param name="enable"> 활성 여부 </param>
        private void ApplyFeverStatuses(bool enable)
        {
            // Without a field, its players or a StatusStock on this stage, nothing is applied or
            // removed.
            if (@field == null || @field.players == null) {
                return;
            }

            StatusStock ss = GetComponent<StatusStock>();
            if (ss == null) {
                return;
            }

            if (enable) {
                // 버프
                for (int p = 0; p < @field.players.Count; ++p)
                {
                    Master player = @field.players[p];
                    if (player != null)
                    {
                        for (int a = 0; a < ss.abilities.Length; ++a) {
                            // Each player is both caster and target of every ability order in the
                            // stock.
                            player.ApplyStatus(player, ss.abilities[a]);
                        }
                    }
                }
            }
            else {
                // 해제
                for (int p = 0; p < @field.players.Count; ++p)
                {
                    Master player = @field.players[p];
                    if (player != null)
                    {
                        for (int a = 0; a < ss.abilities.Length; ++a) {
                            // Removal passes the same orders, so it ends the familiar statuses the
                            // enable pass created.
                            player.RemoveStatus(player, ss.abilities[a]);
                        }
                    }
                }
            }
        }
        #endregion

        #region Event Handler

        protected override void OnActorDeadEvent(ActorDead data)
        {
            // Does not call the base handler; only this enemy's death matters here, and it starts
            // the exit countdown.
            if (isLinka(data.target)) {
                EventManager.Send<TreasureHunter_ExitCountdown>(new TreasureHunter_ExitCountdown());
            }
        }

        private void OnActorHit(ActorHit data)
        {
            if (isFeverMode) {
                return;
            }

            if (isLinka(data.target))
            {
                // With the defaults, 30 hits on that enemy fill the gauge and start fever mode.
                fever += feverIncreaseValue;
                if (fever >= feverMax) 
                {
                    fever = feverMax;
                    isFeverMode = true;
                    ApplyFeverStatuses(true);
                }
                SendEvent();
            }
        }

        private void OnItemTakenEvent2(ItemTakenEvent data)
        {
            AcquiredPoint ap = data.item.instance as AcquiredPoint;
            if (ap != null)
            {
                // Points are clamped to maxPoint: 90 held plus a 20-point item with a cap of 100
                // gives 100.
                int totalPoint = Mathf.Min(acquiredPoint + ap.pointAttributes.point, maxPoint);
                acquiredPoint = totalPoint;

                SendEvent(); // 획득 포인트를 UI에 표시
            }
        }
        #endregion
    }
}
