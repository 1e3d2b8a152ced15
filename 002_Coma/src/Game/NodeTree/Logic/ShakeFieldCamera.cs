/*
 * Action node that sends a ShakeFieldCamera event with the id read from its string input; the
 * local id shadows the field.
 */
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Field")]
	public class ShakeFieldCamera : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString id;

		private void Awake()
		{
			RegisterNodeInput(id);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string id = this.id.value;
			EventManager.Send(new Game.Event.ShakeFieldCamera(id));
			return true;
		}
	}
}
