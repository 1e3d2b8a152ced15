/*
 * Moves an actor a set distance along a direction over a set time, with an AnimationCurve shaping
 * the travel, and then removes itself. It follows the same fsm pattern as ActorKnockback: a single
 * Move state is registered in Awake and entered in Start. Each update applies the change in curve
 * value since the previous frame. Leaving the state fires onComplete and destroys the component.
 */
namespace Coma.Game
{
    using UnityEngine;

    /// <summary>
    /// スライド移動
    /// </summary>
    public class ActorSlide : ActorPhysics
    {
        /// <summary>
        /// ステート
        /// </summary>
        protected enum State
        {
            /// <summary>
            /// 移動
            /// </summary>
            Move
        }

        /// <summary>
        /// 曲線
        /// </summary>
        public AnimationCurve curve;

        /// <summary>
        /// 方向
        /// </summary>
        public Vector3 direction;

        /// <summary>
        /// 距離
        /// </summary>
        public float distance;

        /// <summary>
        /// 移動時間
        /// </summary>
        public float time;

        /// <summary>
        /// 起床
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (fsm != null)
            {
                fsm.AddState(State.Move, UpdateMove, FsmFlags.None);
            }
        }

        /// <summary>
        /// スタート
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (fsm != null)
            {
                fsm.SetState(State.Move);
            }
        }

        /// <summary>
        /// 移動更新
        /// </summary>
        /// <param name="status">ステータス</param>
        protected void UpdateMove(FsmStatus status)
        {
            switch (status.condition)
            {
            case FsmCondition.Update:
                // Progress before and after this frame is elapsed over time, clamped to 0..1.
                var previous = Mathf.Clamp((status.elapsed - status.delta) / time, 0f, 1f);
                var current = Mathf.Clamp(status.elapsed / time, 0f, 1f);
                // The curve's value is scaled by distance. For example, with a linear 0-to-1
                // curve, distance 4, time 2, elapsed 1 and delta 0.5, previous is 0.25 and current
                // is 0.5, so this frame moves 1 unit.
                var old = curve.Evaluate(previous) * distance;
                var now = curve.Evaluate(current) * distance;
                // Because only differences are applied, the total travel equals the change in
                // curve value over the run, times distance and the length of direction.
                MoveTo(transform.position + (direction * (now - old)));

                // The state ends once elapsed reaches time and the clamped progress is exactly 1.
                if (fsm != null && current == 1f)
                {
                    fsm.ExitState();
                }
                break;

            case FsmCondition.Leave:
                if (onComplete != null)
                {
                    onComplete.Invoke();
                }
                // Only this component is destroyed; the actor's GameObject remains.
                Destroy(this);
                break;
            }
        }

        /// <summary>
        /// 停止処理
        /// </summary>
        public override void Stop()
        {
            base.Stop();

            if (fsm != null)
            {
                fsm.ExitState();
            }

            // The component is destroyed even when there is no fsm to exit.
            Destroy(this);
        }
    }
}
