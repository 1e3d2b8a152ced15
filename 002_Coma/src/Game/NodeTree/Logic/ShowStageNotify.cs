/*
 * Action node that shows a stage message by sending a ShowText event with the text, a display time
 * and three colors.
 */
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Game")]
	public class ShowStageNotify : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString text;

		/// <summary>
		/// The time defaults to 2 unless the graph overrides it; color1 and color2 default to white
		/// and border defaults to black.
		/// </summary>
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber time = new NodeInputNumber(2f);

		public Color color1 = Color.white;
		public Color color2 = Color.white;
		public Color border = Color.black;

		private void Awake()
		{
			RegisterNodeInput(text);
			RegisterNodeInput(time);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string message = text.value;
			Number duration = time.value;
			EventManager.Send(new Event.ShowText(message, duration, color1, color2, border));
			return true;
		}
	}
}
