/*
 * Action node that stuns every Character target with one set of stun values built from the time
 * and effect inputs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class StunActors : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber time;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString effect;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(time);
			RegisterNodeInput(effect);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			Number duration = time.value;
			string effectName = effect.value;
			AmmoOrder.Reaction.Stun.Values stun = new AmmoOrder.Reaction.Stun.Values();
			stun.time = duration;
			// The rate is fixed at 1 for every stun this node applies.
			stun.rate = 1f;
			stun.effect = effectName;

			for (int i = 0; i < actors.Count; i++)
			{
				Character character = actors[i] as Character;

				if (character != null)
					character.DoStun(ref stun);
			}

			return true;
		}
	}
}
