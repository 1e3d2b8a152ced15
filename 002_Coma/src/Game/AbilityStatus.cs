/*
 * Applies a status order's ability modifier to the target character while the status runs. On
 * begin it adds a value, scaled by stacks, into the target's matching Ability under this status as
 * key. On end, DoEnd or destroy it removes that entry, and each change is followed by
 * target.OnAbilitiesChanged. IsFamiliar narrows the base match to orders for the same ability
 * type. IsHigherThan lets the factory keep this status only when it evaluates strictly above an
 * incoming order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Coma.Game
{
    [Serializable]
    public class AbilityStatus : ActorStatus
    {
        #region Public Property
        public AbilityStatusOrder order {
            get { return (base.order as AbilityStatusOrder); }
        }
        #endregion

        #region Public Method

        public override bool IsFamiliar(StatusOrder order)
        {
            if (base.IsFamiliar(order) == false) {
                return false;
            }

            AbilityStatusOrder other = (order as AbilityStatusOrder);
            if (other == null || this.order.ability.type != other.ability.type) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used by the replace path, where a non-ability order never displaces this status. Both
        /// orders are evaluated against the same current Ability of the target, so they are
        /// compared on one basis. A tie returns false and lets the new order replace this one.
        /// </summary>
        public override bool IsHigherThan(StatusOrder order)
        {
            AbilityStatusOrder other = (order as AbilityStatusOrder);
            if (other == null) {
                return true;
            }

            Ability current = FindAbility(this.order.ability.type);
            if (current == null) {
                return false;
            }

            if (Evaluate(current, this.order) <= Evaluate(current, other)) {
                return false;
            }

            return true;
        }

        private Ability FindAbility(Character.Abilities.Type type)
        {
            return (target != null) ? target.abilities.Get(type) : null;
        }

        /// <summary>
        /// A ValueDirect order ignores the ability's current basis and operates on 0, while other
        /// apply modes start from ability.Basis(). A null order scores 0.
        /// </summary>
        private float Evaluate(Ability ability, AbilityStatusOrder order)
        {
            if (order == null) {
                return 0;
            }

            float basis = ((order.ability.apply == AbilityValueApply.ValueDirect) ? 0 : ability.Basis());

            return Ability.Operate(basis, order.ability.operating, order.ability.value);
        }

        private void Attach()
        {
            AbilityStatusOrder order = this.order;
            if (order == null || target == null) {
                return;
            }

            Ability ability = FindAbility(order.ability.type);
            if (ability == null) {
                return;
            }

            // Stacks of 0 or less count as one, so a value of 5 adds 15 with 3 stacks and adds 5
            // with 0 stacks.
            float value = order.ability.value * ((stacks > 0) ? stacks : 1.0f);
            ability.Add(this, order.ability.operating, order.ability.apply, value);

            target.OnAbilitiesChanged();
        }

        private void Detach()
        {
            AbilityStatusOrder order = this.order;
            if (order == null || target == null) {
                return;
            }

            Ability ability = FindAbility(order.ability.type);
            if (ability == null) {
                return;
            }

            // The entry is looked up by this status, the same key Attach passed to Add.
            ability.Remove(this);

            target.OnAbilitiesChanged();
        }
        #endregion

        #region Overrided Method
        public override void DoEnd()
        {
            Detach();

            base.DoEnd();
        }

        protected override void OnBegin()
        {
            base.OnBegin();

            Attach();
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            Detach();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Detach();
        }
        #endregion
    }
}
