/*
 * Watches hit and heal events and calls OnHitted when a filtered target's life ratio reaches the
 * configured threshold. RateUnder is checked only in the hit handler and RateOver only in the heal
 * handler, so damage never fires a RateOver node and healing never fires a RateUnder one. Both
 * handlers share one shape: skip while hitable is false, call Execute, filter, then compare.
 */
namespace Coma.Game.NodeTree.Logic
{
    using System;
    using Coma.Game.Event;

    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorHealthTrigger : Trigger, IValue, IDummy
    {
        public enum Condition
        {
            RateUnder,
            RateOver
        }

        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput targets;

        /// <summary>
        /// Decides which handler can fire; in the other handler the switch falls to default and
        /// does nothing.
        /// </summary>
        public Condition condition;
        /// <summary>
        /// Threshold compared against the life ratio with inclusive bounds: with value 0.3, a ratio
        /// of exactly 0.3 fires under either condition.
        /// </summary>
        public float value;

        private void Awake()
        {
            this.RegisterNodeInput(targets);
        }

        public override void OnReady()
        {
            EventManager.Add<ActorHitted>(this.OnActorHitted);
            EventManager.Add<ActorHeal>(this.OnActorHeal);
        }

        private void OnActorHitted(ActorHitted data)
        {
            if (hitable is false)
            {
                return;
            }

            // The as cast yields null for non-Character targets; they still reach Execute but are
            // then skipped.
            var targetCharacter = data.target.instance as Character;

            Execute();

            var targets = this.targets.ToValues<Actor>();
            if (targetCharacter != null && (targets.Count == 0 || targets.Contains(targetCharacter)))
            {
                var rate = targetCharacter.life.DivideBy(targetCharacter.abilities.body.health);
                switch (this.condition)
                {
                    case Condition.RateUnder:
                        if (rate <= this.value)
                        {
                            OnHitted();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnActorHeal(ActorHeal data)
        {
            if (hitable is false)
            {
                return;
            }

            var targetCharacter = data.target.instance as Character;

            Execute();

            var targets = this.targets.ToValues<Actor>();
            if (targetCharacter != null && (targets.Count == 0 || targets.Contains(targetCharacter)))
            {
                var rate = targetCharacter.life.DivideBy(targetCharacter.abilities.body.health);
                switch (this.condition)
                {
                    case Condition.RateOver:
                        if (rate >= this.value)
                        {
                            OnHitted();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
