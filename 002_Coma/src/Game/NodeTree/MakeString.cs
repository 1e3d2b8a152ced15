/*
 * Concatenates the word inputs in array order into a new string on every execution. No separator
 * is added, so a and b give ab.
 */
using System;
using System.Text;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Variable")]
	[Serializable()]
	public class MakeString : Decorator<String>
	{
		[ValueInput(typeof(IValue<String>))]
		public NodeInputString[] words;

		public MakeString() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(words);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var builder = new StringBuilder();
			foreach (var w in words)
				builder.Append(w.value);

			m_value = builder.ToString();
			return true;
		}
		#endregion
	}
}
