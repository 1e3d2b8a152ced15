/*
 * Draws a random Number between min and max on every execution, as a float or an integer depending
 * on type.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Variable")]
	[Serializable()]
	public class MakeRandom : Decorator<Number>
	{
		public enum Type
		{
			Float,
			Integer,
		}

		public Type type;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber min;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber max;

		public MakeRandom() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(min);
			RegisterNodeInput(max);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var umin = min.value;
			var umax = max.value;

			switch (type)
			{
			case Type.Float:
				m_value = UnityEngine.Random.Range(umin.ToFloat(), umax.ToFloat());
				break;

			case Type.Integer:
				// The integer form of Random.Range excludes max, so min 1 and max 4 give 1, 2 or
				// 3. The float form can return max.
				m_value = UnityEngine.Random.Range(umin.ToInt(), umax.ToInt());
				break;
			}

			return true;
		}
		#endregion
	}
}
