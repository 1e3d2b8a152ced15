/*
 * Owns one ConditionStatusOrder, created in Awake and exposed as the value. Each execution copies
 * work, bias and the condition type and action into that same object, so holders of the value see
 * the latest settings.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Status")]
	[Serializable()]
	public class MakeConditionStatus : Decorator<StatusOrder>
	{
		public StatusOrder.Work work = StatusOrder.Work.Active;
		public StatusOrder.Bias bias;
		public Character.Conditions.Type type;
		public Character.Conditions.Action action;

		ConditionStatusOrder m_order;

		public MakeConditionStatus() { }

		#region [[ Node ]]

		void Awake()
		{
			m_order = new ConditionStatusOrder();
			m_value = m_order;
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_order.work = work;
			m_order.bias = bias;
			m_order.condition.type = type;
			m_order.condition.action = action;

			return true;
		}
		#endregion
	}
}
