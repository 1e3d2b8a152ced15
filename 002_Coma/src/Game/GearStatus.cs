/*
 * Switches the target's gear parts on or off when the status begins and again when it ends. Each
 * Gear entry in the order names a target and two behaviours, one for begin and one for end. Only
 * targets that are ActorParts are touched, and a behaviour other than On or Off leaves the part as
 * it is. Any gear order with the same base type, work and bias counts as familiar, and
 * IsHigherThan returns false, so a replacing order always takes over.
 */
using UnityEngine;
using System;

using Coma.Data;
using Coma.Game.Event;
using Coma.Game.ActorParts;


namespace Coma.Game
{
    [Serializable]
    public class GearStatus : ActorStatus
    {
        #region Public Property

        public GearStatusOrder order
        {
            get { return (base.order as GearStatusOrder); }
        }

        #endregion

        #region Public Method

        public override bool IsFamiliar(StatusOrder order)
        {
            if (base.IsFamiliar(order) == false) {
                return false;
            }

            GearStatusOrder other = (order as GearStatusOrder);
            if (other == null) {
                return false;
            }

            return true;
        }

        public override bool IsHigherThan(StatusOrder order)
        {
            return false;
        }

        #endregion

        #region Overrided Method

        protected override void OnBegin()
        {
            base.OnBegin();

            GearStatusOrder order = this.order;
            if (order != null && order.gears != null)
            {
                for (int i = 0; i < order.gears.Length; ++i)
                {
                    GearStatusOrder.Gear gear = order.gears[i];
                    // Entries whose target is not an ActorParts are skipped.
                    ActorParts.ActorParts ap = gear.target as ActorParts.ActorParts;
                    if (ap != null)
                    {
                        if (gear.begin == GearStatusOrder.Gear.Behaviour.On) {
                            ap.Activate();
                        }
                        else if (gear.begin == GearStatusOrder.Gear.Behaviour.Off) {
                            ap.Deactivate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses each gear's end behaviour, so an order can turn a part on at begin and off at end.
        /// It can also leave the part as begin set it by giving an end behaviour other than On or
        /// Off.
        /// </summary>
        protected override void OnEnd()
        {
            base.OnEnd();

            GearStatusOrder order = this.order;
            if (order != null && order.gears != null)
            {
                for (int i = 0; i < order.gears.Length; ++i)
                {
                    GearStatusOrder.Gear gear = order.gears[i];
                    ActorParts.ActorParts ap = gear.target as ActorParts.ActorParts;
                    if (ap != null)
                    {
                        if (gear.end == GearStatusOrder.Gear.Behaviour.On) {
                            ap.Activate();
                        }
                        else if (gear.end == GearStatusOrder.Gear.Behaviour.Off) {
                            ap.Deactivate();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
