/*
 * Owns one TickStatusOrder from Awake, exposed as the value. Each execution writes only work, bias
 * and tick type into it; time, stacks and tick power are left untouched.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Status")]
	[Serializable()]
	public class MakeSimpleTickStatus : Decorator<StatusOrder>
	{
		public StatusOrder.Work work = StatusOrder.Work.Active;
		public StatusOrder.Bias bias;
		public TickStatus.Type type;

		TickStatusOrder m_order;

		public MakeSimpleTickStatus() { }

		#region [[ Node ]]

		void Awake()
		{
			m_order = new TickStatusOrder();
			m_value = m_order;
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_order.work = work;
			m_order.bias = bias;
			m_order.tick.type = type;

			return true;
		}
		#endregion
	}
}
