/*
 * Action node that sends a SetTutorialEnd event each time it runs, carrying no data.
 */
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Tutorial")]
	public class SetTutorialEnd : Action
	{
		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new OutGame.Event.SetTutorialEnd());
			return true;
		}
	}
}
