/*
 * Tells whether an actor carries a TickStatus component whose order has a tick of the chosen type.
 * Execute stores the answer for the single actor input in m_value. Test applies the same check to
 * each element when the node is used as a filter.
 */
using System;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Filter")]
	[Serializable()]
	public class HasTickStatus : Filter<Actor>
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput actor;

		public TickStatus.Type type;

		public HasTickStatus() { }

		#region [[ Node ]]

		void Awake()
		{

			RegisterNodeInput(actor);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			// Cleared first so that a null actor, or no match, yields false rather than the
			// previous result.
			m_value = false;

			var a = actor.ToValue<Actor>();
			if (a != null)
			{
				var statuses = a.GetComponents<TickStatus>();
				foreach (var s in statuses)
				{
					if (s.order != null &&
						s.order.tick.type == type)
					{
						m_value = true;
						break;
					}
				}
			}

			return true;
		}

		public override bool Test(Actor element)
		{
			if (element == null)
				return false;

			var statuses = element.GetComponents<TickStatus>();
			foreach (var s in statuses)
			{
				if (s.order != null &&
					s.order.tick.type == type)
					return true;
			}

			return false;
		}
		#endregion
	}
}
