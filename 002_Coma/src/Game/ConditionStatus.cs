/*
 * Raises or lowers a condition counter on the target for as long as the status lasts. Attach calls
 * Up or Down on the counter for the order's condition type, passing this status, and Detach calls
 * the opposite one so the count returns. Two statuses count as familiar only if their orders name
 * the same condition type. IsHigherThan always returns false, so the factory's replace path always
 * ends this status in favour of the new one.
 */
using UnityEngine;
using System;

namespace Coma.Game
{
    [Serializable]
    public class ConditionStatus : ActorStatus
    {
        #region Public Property

        public ConditionStatusOrder order
        {
            get { return (base.order as ConditionStatusOrder); }
        }

        #endregion

        #region Public Method

        public override bool IsFamiliar(StatusOrder order)
        {
            if (base.IsFamiliar(order) == false) {
                return false;
            }

            ConditionStatusOrder other = (order as ConditionStatusOrder);
            if (other == null || this.order.condition.type != other.condition.type) {
                return false;
            }

            return true;
        }

        public override bool IsHigherThan(StatusOrder order)
        {
            return false;
        }

        private Counter FindCondition(Character.Conditions.Type type)
        {
            // Returns null when there is no target.
            return ((target != null) ? target.conditions.Get(type) : null);
        }

        private void Attach()
        {
            ConditionStatusOrder order = this.order;
            if (order == null || target == null) {
                return;
            }

            Counter counter = FindCondition(order.condition.type);
            if (counter == null) {
                return;
            }

            // Actions other than Up and Down change nothing.
            switch (order.condition.action) {
            case Character.Conditions.Action.Up: counter.Up(this); break;
            case Character.Conditions.Action.Down: counter.Down(this); break;
            }
        }

        private void Detach()
        {
            ConditionStatusOrder order = this.order;
            if (order == null || target == null) {
                return;
            }

            Counter counter = FindCondition(order.condition.type);
            if (counter == null) {
                return;
            }

            // Inverts the action Attach took: an Up order is undone with Down, and a Down order
            // with Up.
            switch (order.condition.action)
            {
            case Character.Conditions.Action.Up: counter.Down(this); break;
            case Character.Conditions.Action.Down: counter.Up(this); break;
            }
        }
        #endregion

        #region Overrided Method

        /// <summary>
        /// Detaches before base.DoEnd marks the status stopped and runs OnEnd.
        /// </summary>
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
