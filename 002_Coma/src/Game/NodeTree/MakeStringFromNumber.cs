/*
 * Converts the number input to a float and then to text with float.ToString on every execution, so
 * the result follows the current culture.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Variable")]
	[Serializable()]
	public class MakeStringFromNumber : Decorator<String>
	{
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber source;

		public MakeStringFromNumber() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(source);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = source.value.ToFloat().ToString();
			return true;
		}
		#endregion
	}
}
