/*
 * Action node that moves one condition counter up or down on every Character target; type picks
 * the counter and action picks the direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class SetActorCondition : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		public Character.Conditions.Type type;

		public Character.Conditions.Action action;

		private void Awake()
		{
			RegisterNodeInput(targets);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();

			for (int i = 0; i < actors.Count; i++)
			{
				Character character = actors[i] as Character;

				if (character == null)
					continue;

				// Targets without a counter for this type are skipped, and an action value other
				// than Up or Down leaves the counter unchanged.
				Counter counter = character.conditions.Get(type);

				if (counter == null)
					continue;

				switch (action)
				{
					case Character.Conditions.Action.Up:
						counter.Up();
						break;

					case Character.Conditions.Action.Down:
						counter.Down();
						break;
				}
			}

			return true;
		}
	}
}
