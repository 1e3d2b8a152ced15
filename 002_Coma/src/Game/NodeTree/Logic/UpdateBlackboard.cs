/*
 * Action node that clears and re-runs the blackboard connected to its board input, taken from the
 * input's source rather than its value.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Blackboard")]
	public class UpdateBlackboard : Action
	{
		[ValueInput(typeof(IDummy<Blackboard>))]
		public NodeInput board;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			Blackboard blackboard = board.source as Blackboard;

			if (blackboard != null)
			{
				blackboard.Reset();
				blackboard.Execute();
			}

			return true;
		}
	}
}
