/*
 * Action node that sends one camera-target event for each non-null actor. Each event pairs the
 * actor with the priority at the same position and passes the shared reset flag.
 */
using Coma.Game.Event;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Field")]
	public class SetFieldCameraTarget : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput[] targets;

		[ValueInput(typeof(IValue<float>))]
		public NodeInputNumber[] priorities;

		[ValueInput(typeof(IValue<bool>))]
		public NodeInputBool reset;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(priorities);
			RegisterNodeInput(reset);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> targets = this.targets.ToValues<Actor>();
			List<Number> priorities = this.priorities.ToValues<Number>();
			bool reset = this.reset.value;

			for (int i = 0; i < targets.Count; i++)
			{
				Actor target = targets[i];

				if (target != null)
				{
					// Priorities line up by list index, not by non-null target: with three targets
					// and two priorities, the third target gets 1.
					float priority = i < priorities.Count ? priorities[i].ToFloat() : 1f;
					EventManager.Send(new Game.Event.SetFieldCameraTarget(target.gameObject, priority, reset));
				}
			}

			return true;
		}
	}
}
