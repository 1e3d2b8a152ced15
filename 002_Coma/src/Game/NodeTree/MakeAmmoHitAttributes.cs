/*
 * Builds the hit settings for an ammo order from four inputs: whether only the target is hit,
 * whether each actor is hit once, the rehit interval and the maximum hit count. One AmmoOrder.Hit
 * is created in Awake and refreshed on every Execute, so all consumers share that instance.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Ammo")]
    public class MakeAmmoHitAttributes : Decorator<AmmoOrder.Hit>
    {
        [ValueInput(typeof(IValue<bool>))]
        public NodeInputBool targetOnly;
        [ValueInput(typeof(IValue<bool>))]
        public NodeInputBool onceOnly;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber rehitInterval;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber maxCount;

        void Awake()
        {
            RegisterNodeInput(targetOnly);
            RegisterNodeInput(onceOnly);
            RegisterNodeInput(rehitInterval);
            RegisterNodeInput(maxCount);
            m_value = new AmmoOrder.Hit();
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value.targetOnly = targetOnly.value;
            m_value.onceOnly = onceOnly.value;
            m_value.rehitInterval = rehitInterval.value;
            // maxCount arrives as a Number and is cast to int for the Hit field.
            m_value.maxCount = (int)maxCount.value;
            return true;
        }
    }
}
