/*
 * Serializable attack order whose queues each pair an array of attacks with a rate value.
 */
using System;

namespace Coma.Game
{

    //! The ActorAttackOrder class
    ///
    [Serializable]
    public class ActorAttackOrder : ActorOrder
    {
        [Serializable]
        public struct Queue
        {
            public ActorAttack[] attacks;
            public float rate;
        }

        public ActorAttackOrder.Queue[] queues;
    }
}
