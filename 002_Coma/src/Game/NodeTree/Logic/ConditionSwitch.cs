/*
 * A selector that reads a boolean input on each execution and routes the tree to yes when it is
 * true, otherwise to no.
 */
using System;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Switch")]
	[Serializable()]
	public class ConditionSwitch : Selector
	{
		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInput condition;

		[NodeConnect(NodeConnectType.Next)]
		public Branch yes;

		[NodeConnect(NodeConnectType.Next)]
		public Branch no;

		public ConditionSwitch() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(condition);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var success = condition.ToValue<Boolean>();

			// Root's Run reads node.next after Execute returns, so this assignment picks the path
			// taken.
			next = success ? yes : no;

			return true;
		}
		#endregion
	}
}
