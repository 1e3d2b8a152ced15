/*
 * Fires when an ActorSkillActivated event's index matches the chosen button type, and exposes the
 * activating actor as sender; there is no hitable check.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;

    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorSkillTrigger : Trigger, IValue, IDummy
    {
        public Controller.Button.Type type;

        [ValueOutput(typeof(IValue<Actor>))]
        public Actor sender;

        private void Awake()
        {
        }

        public override void OnReady()
        {
            EventManager.Add<ActorSkillActivated>(this.OnActorSkillActivated);
        }

        private void OnActorSkillActivated(ActorSkillActivated data)
        {
            Execute();

            // The index is zero-based against the enum's integer value, so a type whose value is 1
            // matches index 0.
            if (data.index == (int)type - 1)
            {
                sender = (Actor)data.sender;
                OnHitted();
            }
        }
    }
}
