/*
 * Creates, replaces, stacks and removes status components on an actor from a StatusOrder. Create
 * picks a path by the order's attach mode. Each path looks for an existing live status with a
 * familiar order, decides whether it survives, and ends it with DoEnd if not. It then adds a new
 * component whose concrete class comes from the order's type. The new component gets owner, target
 * and order right after AddComponent, before its Start, which is where it begins playing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Coma.Game
{
    public static class StatusFactory
    {
        public static ActorStatus Create(Actor owner, Actor target, StatusOrder order)
        {
            switch (order.attach)
            {
            case StatusOrder.Attach.New: return Add(owner, target, order);
            case StatusOrder.Attach.Replace: return Replace(owner, target, order);
            case StatusOrder.Attach.Stack: return Stack(owner, target, order);
            // Unknown attach modes create nothing and return null.
            default: return null;
            }
        }

        private static ActorStatus Add(Actor owner, Actor target, StatusOrder order)
        {
            if (target == null || order == null) {
                return null;
            }

            ActorStatus status = CreateStatus(target, order);
            if (status == null) {
                return null;
            }

            // An owner or target that is not a Character becomes null here.
            status.owner = (owner as Character);
            status.target = (target as Character);
            status.order = order;

            return status;
        }

        private static ActorStatus Replace(Actor owner, Actor target, StatusOrder order)
        {
            if (target == null || order == null) {
                return null;
            }

            ActorStatus current = FindFamiliar(target, order);
            if (current == null) {
                return Add(owner, target, order);
            }

            // The existing status is kept and returned when it outranks the new order. Otherwise
            // it is ended first, so only one of the pair stays live.
            if (current.IsHigherThan(order)) {
                return current;
            }

            current.DoEnd();
            return Add(owner, target, order);
        }

        private static ActorStatus Stack(Actor owner, Actor target, StatusOrder order)
        {
            // order.stacks is the stack cap, and a negative cap creates nothing.
            if (target == null || order == null || order.stacks < 0) {
                return null;
            }

            ActorStatus current = FindFamiliar(target, order);
            if (current != null)
            {
                // At or above the cap the current status is returned unchanged. With a cap of 3, a
                // status at 2 stacks is ended and replaced by one at 3, while a status at 3 stays.
                if (current.stacks >= order.stacks) {
                    return current;
                }

                current.DoEnd();
            }

            ActorStatus status = Add(owner, target, order);
            if (status == null) {
                return null;
            }

            // With no familiar status, the new one starts at one stack.
            status.stacks = 1 + ((current != null) ? current.stacks : 0);
            
            return status;
        }

        private static ActorStatus CreateStatus(Actor target, StatusOrder order)
        {
            if (order is AbilityStatusOrder) {
                return target.AddComponent<AbilityStatus>();
            }
            else if (order is ConditionStatusOrder) {
                return target.AddComponent<ConditionStatus>();
            }
            else if (order is ReflectStatusOrder) {
                return target.AddComponent<ReflectStatus>();
            }
            else if (order is GearStatusOrder) {
                return target.AddComponent<GearStatus>();
            }
            else if (order is WeaponStatusOrder) {
                return target.AddComponent<WeaponStatus>();
            }
            else if (order is TickStatusOrder) {
                TickStatusOrder to = (order as TickStatusOrder);
                // Tick orders choose their class by tick type, and an unknown type returns null.
                switch (to.tick.type) {
                case TickStatus.Type.Damage: return target.AddComponent<DamageStatus>();
                case TickStatus.Type.Shock: return target.AddComponent<ShockStatus>();
                case TickStatus.Type.BloodSuck: return target.AddComponent<BloodSuckStatus>();
                case TickStatus.Type.Heal: return target.AddComponent<HealStatus>();
                default: return null;
                }
            }

            return null;
        }

        private static ActorStatus FindFamiliar(Actor target, StatusOrder order)
        {
            if (target == null || order == null) {
                return null;
            }
            
            ActorStatus[] statuses = target.GetComponents<ActorStatus>();
            foreach (ActorStatus s in statuses) {
                // Stopped statuses are ignored, and the first live match in component order wins.
                if (s.state != ActorStatus.State.Stop && s.IsFamiliar(order)) {
                    return s;
                }
            }

            return null;
        }

        /// <summary>
        /// Ends only the first live status whose order is familiar to the given one.
        /// </summary>
        public static void Remove(Actor owner, Actor target, StatusOrder order)
        {
            if (target == null || order == null) {
                return;
            }

            ActorStatus status = FindFamiliar(target, order);
            if (status == null) {
                return;
            }

            status.DoEnd();
        }
    }
}
