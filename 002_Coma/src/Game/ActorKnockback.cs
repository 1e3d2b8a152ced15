/*
 * Moves an actor along a fixed direction over a set time, with an easing curve shaping the travel,
 * and then removes itself. Awake registers a single Push state on the fsm inherited from
 * ActorPhysics, and Start enters it. Each update moves the actor by the change in eased distance
 * since the previous frame. Leaving the state, either on reaching the end or through Stop, fires
 * onComplete and destroys this component.
 */
namespace Coma.Game
{
    using System;
    using UnityEngine;

    /// <summary>
    /// ノックバック
    /// </summary>
    public class ActorKnockback : ActorPhysics
    {
        /// <summary>
        /// ステート
        /// </summary>
        protected enum State
        {
            /// <summary>
            /// プッシュ
            /// </summary>
            Push
        }

        /// <summary>
        /// 吹き飛びの方向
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
        /// イージング
        /// </summary>
        public Easing.Type easing = Easing.Type.EaseOutExpo;

        /// <summary>
        /// 起床
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (fsm != null)
            {
                // The state is registered in Awake so that it already exists when Start selects
                // it.
                fsm.AddState(State.Push, UpdatePush, FsmFlags.None);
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
                fsm.SetState(State.Push);
            }
        }

        /// <summary>
        /// プッシュ更新
        /// </summary>
        /// <param name="status">ステータス</param>
        protected void UpdatePush(FsmStatus status)
        {
            switch (status.condition)
            {
            case FsmCondition.Update:
                // Progress is the share of time elapsed, clamped to 0..1, taken both before and
                // after this frame. For example, with time 0.5, elapsed 0.3 and delta 0.1,
                // previous is 0.4 and current is 0.6.
                var previous = Mathf.Clamp((status.elapsed - status.delta) / time, 0f, 1f);
                var current = Mathf.Clamp(status.elapsed / time, 0f, 1f);
                var old = Easing.GetValue(easing, 0f, distance, previous);
                var now = Easing.GetValue(easing, 0f, distance, current);
                // Only the difference between the two eased values is applied, so the per-frame
                // steps add up to the eased distance at the final progress. Because direction is
                // not normalized, the actual travel is also scaled by its length.
                MoveTo(transform.position + (direction * (now - old)));

                // Once elapsed reaches time, the clamped progress equals exactly 1 and the state
                // is left.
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
                // Destroy(this) removes only this component, not the actor's GameObject.
                Destroy(this);
                break;
            }
        }

        /// <summary>
        /// 停止処理
        /// </summary>
        public override void Stop()
        {
            // The base stop runs first, then the fsm state is exited, and the component is
            // destroyed even when there is no fsm.
            base.Stop();

            if (fsm != null)
            {
                fsm.ExitState();
            }

            Destroy(this);
        }
    }
}
