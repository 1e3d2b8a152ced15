/*
 * Fires on a FieldTriggerEvent whose trigger id equals the eventID input. It copies the trigger's
 * first four values and the hit count into outputs before OnHitted. There is no hitable check.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;

    [System.Serializable]
    [NodeCategory("Field")]
    public class FieldTrigger : Trigger
    {
        [ValueInput(typeof(IValue<System.String>))]
        public NodeInputString eventID;

        [ValueOutput(typeof(IValue<System.String>))]
        public string value1;
        [ValueOutput(typeof(IValue<System.String>))]
        public string value2;
        [ValueOutput(typeof(IValue<System.String>))]
        public string value3;
        [ValueOutput(typeof(IValue<System.String>))]
        public string value4;
        [ValueOutput(typeof(IValue<Number>))]
        public Number hitCount;

        public override void OnReady()
        {
            EventManager.Add<FieldTriggerEvent>(this.OnFieldTriggerEvent);
        }

        private void OnFieldTriggerEvent(FieldTriggerEvent data)
        {
            var eventID = this.eventID.value;

            Execute();
            
            // A null trigger id never matches, and neither does a null eventID. The values must
            // hold at least four entries, or the indexing below throws.
            if (data.trigger.id != null && data.trigger.id.Equals(eventID))
            {
                value1 = data.trigger.values[0];
                value2 = data.trigger.values[1];
                value3 = data.trigger.values[2];
                value4 = data.trigger.values[3];
                hitCount = hitted;
                OnHitted();
            }
        }
    }
}
