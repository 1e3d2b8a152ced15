/*
 * Action node that sends a SetTutorialStep event with the tutorial step chosen in its field.
 */
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Tutorial")]
	public class SetTutorialStep : Action
	{
		public Data.TutorialStep step;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new OutGame.Event.SetTutorialStep(step));
			return true;
		}
	}
}
