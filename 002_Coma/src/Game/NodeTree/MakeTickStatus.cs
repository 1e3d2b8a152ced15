/*
 * Owns one TickStatusOrder, created in Awake and exposed as the value. Each execution fills in all
 * of it: work, bias, attach and end come from serialized settings, and time, stacks, tick interval
 * and tick power value come from the number inputs. The same order object is overwritten on every
 * run rather than replaced.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Status")]
	[Serializable()]
	public class MakeTickStatus : Decorator<StatusOrder>
	{
		public StatusOrder.Work work = StatusOrder.Work.Active;
		public StatusOrder.Bias bias;
		public StatusOrder.Attach attach;
		public AbilityValueApply apply = AbilityValueApply.ValueDirect;
		public ActorStatus.EndFlag end;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber time;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber stacks;

		public TickStatus.Type type;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber interval;

		public Power.Attribute attribute;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber value;

		TickStatusOrder m_order;

		public MakeTickStatus() { }

		#region [[ Node ]]

		void Awake()
		{
			m_order = new TickStatusOrder();
			m_value = m_order;

			RegisterNodeInput(stacks);
			RegisterNodeInput(time);
			RegisterNodeInput(interval);
			RegisterNodeInput(value);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var s = stacks.value;
			var t = time.value;
            var i = interval.value;
            var v = value.value;

			m_order.work = work;
			m_order.bias = bias;
			m_order.attach = attach;
			m_order.end = end;

			m_order.time = t;
			m_order.stacks = s;

			m_order.tick.type = type;
			m_order.tick.interval = i;
			m_order.tick.power.attribute = attribute;
			// apply defaults to ValueDirect; together with attribute and value, it sets how each
			// tick's power is applied.
			m_order.tick.power.apply = apply;
			m_order.tick.power.value = v;

			return true;
		}
		#endregion
	}
}
