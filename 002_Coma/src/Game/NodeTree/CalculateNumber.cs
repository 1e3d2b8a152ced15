/*
 * Reads both numeric inputs on each run and stores the result of Ability.Operate as the node's
 * value for later nodes.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
	[System.Serializable]
	[NodeCategory("Variable")]
	public class CalculateNumber : Decorator<Number>
	{
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber value1;

		public AbilityOperator operation;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber value2;

		private void Awake()
		{
			RegisterNodeInput(value1);
			RegisterNodeInput(value2);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			Number left = value1.value;
			Number right = value2.value;
			// value1 is the left operand, so swapping the inputs changes the result of
			// non-commutative operators.
			m_value = Ability.Operate(left, operation, right);
			return true;
		}
	}
}
