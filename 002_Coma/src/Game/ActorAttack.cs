using System;
using UnityEngine;

namespace Coma.Game
{

    //! The ActorAttack class
    ///
    [Serializable]
    public abstract class ActorAttack : CharacterAction
    {
        [Serializable]
        protected struct TimeSchedule
        {
            /// <summary>
            /// Reserve window: zero disables it; n allows queuing the next attack from n seconds of
            /// play time onward.
            /// </summary>
            [Caption("공격 예약 허용시간", 
                "설정된 시간이 지나서부터 플레이어의 입력이 들어오면 다음 공격이 예약된다.\n\n" + 
                "0: 예약 불가.\n" +
                "n: n초부터 예약 가능.")]
            public float reservableTime;

            /// <summary>
            /// Cancel window: zero disables it; n allows cancelling the current attack from n
            /// seconds of play time onward.
            /// </summary>
            [Caption("공격 취소 허용시간", 
                "설정된 시간이 지나서부터 플레이어의 입력이 들어오면 현재 공격이 취소된다.\n\n" +
                "0: 취소 불가.\n" +
                "n: n초부터 취소 가능.")]
            public float cancellableTime;
        }

        [SerializeField]
        protected ActorAttack.TimeSchedule timeSchedule;

        public override CharacterAction.Type type { get { return Type.Attack; } }

        //The action can reserve it(next action when this action complete)
        public override bool reservable { get { return this.playing && this.timeSchedule.reservableTime > 0f && this.playTime >= this.timeSchedule.reservableTime; } }

        //This action was in the play(this coroutine is running) && after allow time
        public override bool cancellable { get { return this.playing && this.timeSchedule.cancellableTime > 0f && this.playTime >= this.timeSchedule.cancellableTime; } }
    }
}
