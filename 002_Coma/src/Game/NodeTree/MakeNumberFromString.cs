/*
 * Converts the string input to a float with ToFloat on every execution and stores it as the Number
 * value.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Variable")]
	[Serializable()]
	public class MakeNumberFromString : Decorator<Number>
	{
		[ValueInput(typeof(IValue<String>))]
		public NodeInputString source;

		public MakeNumberFromString() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(source);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = source.value.ToFloat();
			return true;
		}
		#endregion
	}
}
