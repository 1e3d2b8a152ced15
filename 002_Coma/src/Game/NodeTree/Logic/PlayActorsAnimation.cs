/*
 * Action node that plays one named animation on every actor from the targets input and skips null
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class PlayActorsAnimation : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString sequence;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(sequence);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			// The clip name is read once, so every target gets the same sequence.
			string clip = sequence.value;

			for (int i = 0; i < actors.Count; i++)
			{
				Actor actor = actors[i];

				if (actor != null)
					actor.PlayAnimation(clip, true);
			}

			return true;
		}
	}
}
