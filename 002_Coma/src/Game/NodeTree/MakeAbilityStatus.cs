/*
 * Fills an AbilityStatusOrder describing a status that alters one character ability, using fixed
 * settings plus the time, stacks and value inputs. Awake creates the order once and points m_value
 * at it. Each Execute overwrites its fields in place, so anything holding m_value sees the latest
 * settings. Execute therefore relies on Awake having run first.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Status")]
    public class MakeAbilityStatus : Decorator<StatusOrder>
    {
        public StatusOrder.Work work = StatusOrder.Work.Active;
        public StatusOrder.Bias bias;
        public StatusOrder.Attach attach;
        public ActorStatus.EndFlag end;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber time;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber stacks;

        public Character.Abilities.Type type = Character.Abilities.Type.Health;
        public AbilityOperator operating = AbilityOperator.Add;
        public AbilityValueApply apply = AbilityValueApply.ValueDirect;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber value;

        /// <summary>
        /// This is the same instance m_value refers to; its concrete type gives Execute access to
        /// the ability sub-fields.
        /// </summary>
        private AbilityStatusOrder m_order;

        void Awake()
        {
            m_order = new AbilityStatusOrder();
            m_value = m_order;

            RegisterNodeInput(stacks);
            RegisterNodeInput(time);
            RegisterNodeInput(value);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            Number stacks = this.stacks.value;
            Number time = this.time.value;
            Number value = this.value.value;

            // status
            m_order.work = work;
            m_order.bias = bias;
            m_order.attach = attach;
            m_order.end = end;
            m_order.time = time;
            // Stacks is stored as an int, while time and value stay Numbers.
            m_order.stacks = (int)stacks;
            // ability
            m_order.ability.type = type;
            m_order.ability.operating = operating;
            m_order.ability.apply = apply;
            m_order.ability.value = value;
            return true;
        }
    }
}
