/*
 * Condition node that scans the actor's TickStatus components and becomes true as soon as one of
 * their orders holds a tick of the selected type.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Condition")]
	public class IsActorHasTickStatus : Decorator<bool>
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput actor;
		public TickStatus.Type type;

		private void Awake()
		{
			RegisterNodeInput(actor);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = false;
			Actor target = actor.ToValue<Actor>();

			if (target != null)
			{
				TickStatus[] tks = target.GetComponents<TickStatus>();

				for (int i = 0; i < tks.Length; i++)
				{
					TickStatus tick = tks[i];

					// Components without an order are skipped, so they never match any type.
					if (tick.order != null)
					{
						if (tick.order.tick.type == type)
						{
							m_value = true;
							break;
						}
					}
				}
			}

			return true;
		}
	}
}
