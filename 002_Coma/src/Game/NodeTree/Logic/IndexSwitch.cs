/*
 * A selector that routes to the branch at the numeric index input.
 */
using System;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Switch")]
	[Serializable()]
	public class IndexSwitch : Selector
	{
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber index;

		[NodeConnect(NodeConnectType.Next)]
		public Branch[] nexts;

		public IndexSwitch() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(index);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var i = index.value.ToInt();

			// Out-of-range indexes, such as -1, or 3 with three branches, set next to null, which
			// ends Run's walk of the chain.
			next = (i >= 0 && i < nexts.Length) ? nexts[i] : null;

			return true;
		}
		#endregion
	}
}
