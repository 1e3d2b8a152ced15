/*
 * Action node that sends a SetFocusButton event with the focus type, button name, auto-size flag
 * and the x, y, w and h values set on the node.
 */
using Coma.OutGame.Event;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class SetFocusButton : Action
	{
		public OutGame.Event.SetFocusButton.Type type;
		public string buttonName;
		public bool autoSize;
		public int x;
		public int y;
		public int w;
		public int h;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new OutGame.Event.SetFocusButton(type, buttonName, autoSize, x, y, w, h));
			return true;
		}
	}
}
