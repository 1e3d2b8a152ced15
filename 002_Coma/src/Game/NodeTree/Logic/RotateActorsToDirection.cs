/*
 * Action node that sets the world rotation of every non-null target to a yaw of angle degrees
 * around the vertical axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class RotateActorsToDirection : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber angle;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(angle);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			Number degrees = angle.value;
			// The rotation is absolute and shared: an angle of 90 faces each actor along world +X,
			// whatever its previous facing.
			Quaternion rotation = Quaternion.Euler(0f, degrees, 0f);

			for (int i = 0; i < actors.Count; i++)
			{
				Actor actor = actors[i];

				if (actor != null)
					actor.transform.rotation = rotation;
			}

			return true;
		}
	}
}
