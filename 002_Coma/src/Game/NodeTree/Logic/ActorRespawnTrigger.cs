/*
 * Fires on every ActorSpawn event whose actor is in the targets filter, or on any spawn when the
 * filter is empty, and exposes that actor as target. Unlike the hit and death triggers, it has no
 * hitable check.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Linq;
    
    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorRespawnTrigger : Trigger, IValue, IDummy
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput targets;

        [ValueOutput(typeof(IValue<Actor>))]
        public Actor target;

        private void Awake()
        {
            this.RegisterNodeInput(targets);
        }

        public override void OnReady()
        {
            EventManager.Add<ActorSpawn>(this.OnActorRespawn);
        }

        private void OnActorRespawn(ActorSpawn data)
        {
            var target = data.actor.instance;

            Execute();

            var targets = this.targets.ToValues<Actor>();
            if(targets.Count == 0 || targets.Contains(target))
            {
                // The spawned instance is stored cast to Character.
                this.target = (Character)target;
                OnHitted();
            }
        }
    }
}
