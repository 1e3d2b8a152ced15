/*
 * Fires on ActorHitted events whose sender and target pass the optional actor filters. It exposes
 * both actors, the ammo and the power of the hit as outputs. Events are ignored while hitable is
 * false, and Execute is called before the filters are checked.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Linq;

    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorHittedTrigger : Trigger
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput senders;
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput targets;

        [ValueOutput(typeof(IValue<Actor>))]
        public Actor sender;
        [ValueOutput(typeof(IValue<Actor>))]
        public Actor target;
        [ValueOutput(typeof(IValue<Actor>))]
        public Ammo ammo;
        [ValueOutput(typeof(IValue<Power>))]
        public Power power;

        private void Awake()
        {
            this.RegisterNodeInput(senders);
            this.RegisterNodeInput(targets);
        }

        public override void OnReady()
        {
            EventManager.Add<ActorHitted>(this.OnActorHitted);
        }

        private void OnActorHitted(ActorHitted data)
        {
            if (hitable is false)
            {
                return;
            }

            // Using as rather than a cast means a non-Character sender or target becomes null here
            // instead of throwing; an empty filter list still lets it through.
            var sender = data.sender.instance as Character;
            var target = data.target.instance as Character;

            Execute();

            var senders = this.senders.ToValues<Actor>();
            var targets = this.targets.ToValues<Actor>();

            if (senders.Count == 0 || senders.Contains(sender))
            {
                if (targets.Count == 0 || targets.Contains(target))
                {
                    this.sender = (Actor)data.sender;
                    this.target = (Actor)data.target;
                    // All four outputs are set together just before OnHitted, so downstream nodes
                    // see values from the same hit.
                    this.ammo = (Ammo)data.ammo;
                    this.power = data.power;
                    OnHitted();
                }
            }
        }
    }
}
