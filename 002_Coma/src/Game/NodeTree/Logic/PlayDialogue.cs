/*
 * Action node that sends a Dialog event naming a dialogue file and a sequence, both fixed in the
 * node's fields.
 */
using Coma.Game.Event;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class PlayDialogue : Action
	{
		public string fileName;
		public string sequence;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new Event.Dialog(fileName, sequence));
			return true;
		}
	}
}
