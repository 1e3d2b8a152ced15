/*
 * Action node that sends a ShowTutorialTitle event carrying the fixed text set on the node.
 */
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Tutorial")]
	public class PlayTutorialTitle : Action
	{
		public string text;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new ShowTutorialTitle(text));
			return true;
		}
	}
}
