/*
 * Fires on ActorGroupDestroy events whose target belongs to the group named by the id input, and
 * copies the group, sender and target to outputs before OnHitted. The group is read from the
 * target's fieldInfo before Execute runs, and the id after it.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;

    [System.Serializable]
    [NodeCategory("Actor")]
    public class ActorGroupDestroyTrigger1 : Trigger, IValue, IDummy
    {
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString id;

        [ValueOutput(typeof(IValue<string>))]
        public string group;
        [ValueOutput(typeof(IValue<Actor>))]
        public Actor sender;
        [ValueOutput(typeof(IValue<Actor>))]
        public Actor target;

        private void Awake()
        {
            RegisterNodeInput(id);
        }

        public override void OnReady()
        {
            EventManager.Add<ActorGroupDestroy>(this.OnActorGroupDestroy);
        }

        private void OnActorGroupDestroy(ActorGroupDestroy data)
        {
            if (hitable is false)
            {
                return;
            }

            var sender = (Character)data.sender.instance;
            var target = (Character)data.target.instance;

            var targetGroup = target.fieldInfo.groupID;

            Execute();

            var group = id.value;

            // A null or empty id matches every group. Otherwise the match is an exact,
            // case-sensitive string comparison, so "A" does not match "a".
            if (string.IsNullOrEmpty(group) || targetGroup.Equals(group))
            {
                this.group = targetGroup;
                this.sender = (Character)data.sender;
                this.target = (Character)data.target;
                OnHitted();
            }
        }
    }
}
