/*
 * Condition node whose value is true only when both inputs resolve to the same non-null actor.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Condition")]
	public class IsActor : Decorator<bool>
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput value1;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput value2;

		private void Awake()
		{
			RegisterNodeInput(value1);
			RegisterNodeInput(value2);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = false;
			Actor actor1 = value1.ToValue<Actor>();
			Actor actor2 = value2.ToValue<Actor>();

			// A null first actor gives false even when the second is also null, because the
			// comparison runs only here.
			if (actor1 != null)
				m_value = actor1 == actor2;

			return true;
		}
	}
}
