/*
 * Action node that removes each listed status order from every Character among the targets, and
 * names the sender as the source of the removal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Status")]
	public class RemoveStatusFromActors : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput sender;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<StatusOrder>))]
		public NodeInput[] statuses;

		private void Awake()
		{
			RegisterNodeInput(sender);
			RegisterNodeInput(targets);
			RegisterNodeInput(statuses);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			Actor source = sender.ToValue<Actor>();
			List<Actor> actors = targets.ToValues<Actor>();
			// The statuses array is flattened into one list, so every target has every order
			// removed; targets that are not characters are skipped.
			List<StatusOrder> orders = statuses.ToValues<StatusOrder>();

			for (int i = 0; i < actors.Count; i++)
			{
				Character character = actors[i] as Character;

				if (character != null)
				{
					for (int j = 0; j < orders.Count; j++)
					{
						character.RemoveStatus(source, orders[j]);
					}
				}
			}

			return true;
		}
	}
}
