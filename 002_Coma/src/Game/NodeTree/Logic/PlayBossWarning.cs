/*
 * Action node that sends a ShowBossWarning event carrying the current value of the text input, and
 * leaves the display to whatever handles that event.
 */
using Coma.Game.Event;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class PlayBossWarning : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString text;

		private void Awake()
		{
			RegisterNodeInput(text);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new ShowBossWarning(text.value));
			return true;
		}
	}
}
