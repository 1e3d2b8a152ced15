/*
 * Action node that sends a ShowTutorialGuide event carrying the prefab string set on the node.
 */
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Tutorial")]
	public class PlayTutorialGuide : Action
	{
		public string prefab;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			EventManager.Send(new ShowTutorialGuide(prefab));
			return true;
		}
	}
}
