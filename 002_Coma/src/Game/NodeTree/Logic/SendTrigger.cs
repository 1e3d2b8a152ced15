/*
 * Action node that raises a field trigger event with an id and two string values, wrapped in a
 * FieldTriggerEvent for the event manager.
 */
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Trigger")]
	public class SendTrigger : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString id;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString value1;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString value2;

		private void Awake()
		{
			RegisterNodeInput(id);
			RegisterNodeInput(value1);
			RegisterNodeInput(value2);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string triggerID = id.value;
			string first = value1.value;
			string second = value2.value;
			// The trigger event always carries four values; the third and fourth slots are filled
			// with empty strings.
			Coma.Game.FieldTrigger.Event triggerEvent = new Coma.Game.FieldTrigger.Event(triggerID, new string[] { first, second, string.Empty, string.Empty });
			EventManager.Send(new FieldTriggerEvent(triggerEvent));
			return true;
		}
	}
}
