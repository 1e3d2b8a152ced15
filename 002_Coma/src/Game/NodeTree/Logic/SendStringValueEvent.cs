/*
 * Action node that sends a StringValue event with an id and the current values of all its string
 * inputs, in array order.
 */
using Coma.Game.Event;
using System.Linq;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Event")]
	public class SendStringValueEvent : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString id;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString[] values;

		private void Awake()
		{
			RegisterNodeInput(id);
			RegisterNodeInput(values);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string eventID = id.value;
			// ToArray from System.Linq turns the gathered list into the array the event takes.
			string[] eventValues = values.ToValues<string>().ToArray();
			EventManager.Send(new StringValue(eventID, eventValues));
			return true;
		}
	}
}
