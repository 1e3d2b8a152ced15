/*
 * Follows the same flow, keyed to ActorFatality events: OnReady subscribes the handler and events
 * are ignored while hitable is false. Execute is called before filtering, and a match copies
 * sender and target into the outputs before OnHitted.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Linq;

    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorFatalityTrigger : Trigger, IValue, IDummy
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput senders;
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput targets;

        [ValueOutput(typeof(IValue<Actor>))]
        public Actor sender;
        [ValueOutput(typeof(IValue<Actor>))]
        public Actor target;

        private void Awake()
        {
            this.RegisterNodeInput(senders);
            this.RegisterNodeInput(targets);
        }

        public override void OnReady()
        {
            EventManager.Add<ActorFatality>(this.OnActorFatality);
        }

        private void OnActorFatality(ActorFatality data)
        {
            if (hitable is false)
            {
                return;
            }

            // The filters are compared against the underlying instances cast to Character, while
            // the outputs below take the event's own sender and target cast to Character.
            var sender = (Character)data.sender.instance;
            var target = (Character)data.target.instance;

            Execute();

            var senders = this.senders.ToValues<Actor>();
            var targets = this.targets.ToValues<Actor>();

            // Each list filters only when it has entries, so with both empty every fatality fires.
            if (senders.Count == 0 || senders.Contains(sender))
            {
                if (targets.Count == 0 || targets.Contains(target))
                {
                    this.sender = (Character)data.sender;
                    this.target = (Character)data.target;
                    OnHitted();
                }
            }
        }
    }
}
