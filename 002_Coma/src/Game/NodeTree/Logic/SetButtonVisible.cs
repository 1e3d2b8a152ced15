/*
 * Action node that sends an event to show or hide the named button, with both values fixed in the
 * node's fields.
 */
using Coma.OutGame.Event;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class SetButtonVisible : Action
	{
		public bool visible;
		public string buttonName;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new OutGame.Event.SetButtonVisible(buttonName, visible));
			return true;
		}
	}
}
