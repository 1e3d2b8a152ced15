/*
 * Assembles an AmmoOrder from a prefab carrying an Ammo component, an actor range, power settings,
 * optional hit settings and status orders. The order is created once in Awake and each Execute
 * writes into it, so m_value keeps the same reference across runs. All inputs are resolved before
 * the prefab check, and a missing prefab fails the node without changing the order.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Ammo")]
    public class MakeAmmoOrder : Decorator<AmmoOrder>
    {
        [ValueInput(typeof(IValue<GameObject>))]
        public NodeInput prefab;
        [ValueInput(typeof(IValue<ActorRange>))]
        public NodeInput range;
        public Power.Type powerType;
        public Power.Attribute powerAttribute;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber powerScale = new NodeInputNumber(1f);
        [ValueInput(typeof(IValue<AmmoOrder.Hit>))]
        public NodeInput hit;
        [ValueInput(typeof(IDummy))]
        public NodeInput[] reactions;
        [ValueInput(typeof(IValue<StatusOrder>))]
        public NodeInput[] statuses;

        void Awake()
        {
            m_value = new AmmoOrder();
            RegisterNodeInput(prefab);
            RegisterNodeInput(range);
            RegisterNodeInput(powerScale);
            RegisterNodeInput(hit);
            RegisterNodeInput(reactions);
            RegisterNodeInput(statuses);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var prefab = this.prefab.ToValue<GameObject>();
            var range = this.range.ToValue<ActorRange>();
            var powerScale = this.powerScale.value;
            var hit = this.hit.ToValue<AmmoOrder.Hit>();
            var statuses = this.statuses.ToValues<StatusOrder>().ToArray();

            if (prefab == null) return false;

            // ammo prefab
            m_value.prefab.source = prefab.GetComponent<Ammo>();
            m_value.range = range;
            // base power
            m_value.power.type = powerType;
            m_value.power.attribute = powerAttribute;
            m_value.power.scale = powerScale;
            // follow-up orders
            if (hit != null) m_value.hit = hit;
            // ToArray makes a fresh array on each run, so the order holds the statuses resolved at
            // this Execute.
            m_value.statuses1 = statuses;

            return true;
        }
    }
}
