/*
 * Reads one ability of a Core actor and outputs its current value, its basis, or the ratio between
 * them. m_value is reset to zero first, so a missing core or ability leaves zero along with a
 * failed result.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Ability")]
    public class GetCoreAbility : Decorator<Number>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput actor;
        public Core.Abilities.Type ability;
        public Type type;

        public enum Type
        {
            Current,
            Basis,
            Rate,
        }

        void Awake()
        {
            RegisterNodeInput(actor);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_value = 0;

            // The as cast means any actor that is not a Core also fails the node.
            var core = this.actor.ToValue<Actor>() as Core;
            if (core == null) return false;
            var ability = core.GetAbility(this.ability);
            if (ability == null) return false;
            switch (type)
            {
                case Type.Current: m_value = ability.Get(); break;
                case Type.Basis: m_value = ability.Basis(); break;
                // Rate divides current by basis; for example, 30 current over 120 basis gives
                // 0.25.
                case Type.Rate: m_value = ability.Get().DivideBy(ability.Basis()); break;
            }
            return true;
        }
    }
}
