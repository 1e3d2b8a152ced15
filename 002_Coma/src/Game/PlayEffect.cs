/*
 * Effect that ends itself after a fixed lifetime, checked on every Update tick of the play state.
 */
using UnityEngine;

namespace Coma.Game
{
    public class PlayEffect : Effect
    {
        // MEMBER VARIABLES &__________________________________________________________________________________________

        public float lifeTime;

        // EVENT HANDLERS &_______________________________________________________________________________________________

        protected override void UpdatePlayState(FsmStatus status)
        {
            base.UpdatePlayState(status);

            switch (status.condition)
            {
                case FsmCondition.Update:
                    {
                        // Compared with the play state's elapsed time, so a lifeTime of 0 shuts
                        // the effect down on the first Update tick.
                        if (status.elapsed >= lifeTime)
                        {
                            Shutdown();
                        }

                        break;
                    }
            }
        }
    }
}
