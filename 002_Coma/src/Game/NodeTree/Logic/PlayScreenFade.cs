/*
 * Action node that sends a StartScreenFade event with the chosen fade type, the duration input
 * converted to float, and the color field.
 */
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class PlayScreenFade : Action
	{
		public SceneBase.ScreenFadeType type;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber duration;

		public Color color;

		private void Awake()
		{
			RegisterNodeInput(duration);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			float time = duration.value.ToFloat();
			Color fadeColor = color;
			EventManager.Send(new StartScreenFade(type, time, fadeColor));
			return true;
		}
	}
}
