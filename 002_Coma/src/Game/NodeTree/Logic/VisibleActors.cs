/*
 * Action node that shows or hides the body object of every Character target, according to the on
 * input.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class VisibleActors : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<bool>))]
		public NodeInputBool on;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(on);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			bool visible = on.value;

			for (int i = 0; i < actors.Count; i++)
			{
				Character character = actors[i] as Character;

				// Targets that are not characters or have no body are skipped; only the body is
				// toggled, so the actor's own object stays active.
				if (character != null && character.body != null)
				{
					if (visible == true)
						character.body.SetActive(true);
					else
						character.body.SetActive(false);
				}
			}

			return true;
		}
	}
}
