/*
 * Effect that flies back toward the owner of its owner, moving faster on each play tick. It shuts
 * down once it comes within radius of that actor, or when the actor is missing or dies.
 */
using UnityEngine;

namespace Coma.Game
{
    public class ReturnEffect : Effect
    {
        // SUB CLASSES &____________________________________________________________________________________________

        [System.Serializable]
        public class ReturnAttributes
        {
            public float speed;
            public float acceleration = 1.0f;
            public float radius = 0.1f;
            public bool syncDirection;
        }

        // OBJECT VARIABLES &_______________________________________________________________________________________

        public ReturnAttributes returnAttributes;

        // MEMBER VARIABLES &_______________________________________________________________________________________

        private Actor root = null;

        private float speed = 0;

        public ReturnAttributes attributes
        {
            get { return returnAttributes; }
        }

        protected override void Start()
        {
            base.Start();

            // The return target sits two owners up; with no owner it is null, and the first play
            // tick shuts the effect down.
            root = (owner != null) ? owner.owner : null;
        }

        // EVENT HANDLERS &_______________________________________________________________________________________

        protected override void UpdatePlayState(FsmStatus status)
        {
            base.UpdatePlayState(status);

            switch (status.condition)
            {
                case FsmCondition.Update:
                    {
                        if (root == null)
                        {
                            Shutdown(); // 반환되는 주체가 없으면 중단
                        }
                        else
                        {
                            // speed is a per-tick step that grows by acceleration times delta;
                            // with acceleration 1 and delta 0.5, the first step is 0.5 units.
                            speed += attributes.acceleration * status.delta;

                            Vector3 direction = (root.position - position).normalized; // 방향 벡터

                            float distance = (root.position - position).magnitude; // 거리
                            // Capping the step at the remaining distance prevents overshooting: at
                            // distance 0.3 with speed 0.5, the effect moves 0.3.
                            Vector3 magnitude = direction * Mathf.Min(distance, speed); // 좌표 변화량

                            transform.position += magnitude;

                            if (attributes.syncDirection == true) // 회전을 맞춰준다
                            {
                                transform.rotation = Quaternion.FromToRotation(Vector3.forward, direction);
                            }

                            // Checked after the move, so reaching the radius ends the effect in
                            // the same tick.
                            if ((root.position - position).magnitude < attributes.radius)
                            {
                                Shutdown();
                            }
                        }

                        break;
                    }
            }
        }

        protected override void OnActorDead(Event.ActorDead data)
        {
            base.OnActorDead(data);

            // Clearing root makes the next play tick shut the effect down instead of chasing a
            // dead actor.
            if ((Character)data.target == root)
            {
                root = null;
            }
        }
    }
}
