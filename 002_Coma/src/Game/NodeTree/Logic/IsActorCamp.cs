/*
 * Condition node that is true when the input actor belongs to the camp chosen in the field; a
 * missing actor yields false.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Condition")]
	public class IsActorCamp : Decorator<bool>
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput actor;

		public Actor.Camp camp;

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
				m_value = target.camp == camp;

			return true;
		}
	}
}
