/*
 * Sends part of incoming damage back to the attacker and scales what the target takes, for as long
 * as the status runs. OnBegin subscribes OnTargetHitted to the target's hit handler and OnEnd
 * unsubscribes it. Reflect statuses are familiar to any reflect order with the same base fields,
 * and IsHigherThan returns false, so a replacing order always takes over.
 */
using UnityEngine;
using System;

using Coma.Game.Event;

namespace Coma.Game
{
    [Serializable]
    public class ReflectStatus : ActorStatus
    {
        #region Public Property
        public ReflectStatusOrder order {
            get { return (base.order as ReflectStatusOrder); }
        }
        #endregion

        #region Public Method
        public override bool IsFamiliar(StatusOrder order)
        {
            if (base.IsFamiliar(order) == false) {
                return false;
            }

            ReflectStatusOrder other = (order as ReflectStatusOrder);
            if (other == null) {
                return false;
            }

            return true;
        }

        public override bool IsHigherThan(StatusOrder order)
        {
            return false;
        }

        private float Evaluate(ReflectStatusOrder order)
        {
            if (order == null) {
                return 0;
            }
            
            float reflect = 0.0f;

            for (int i = 0; i < order.reflects.Length; ++i) {
                reflect = Mathf.Max(reflect, order.reflects[i].reflect);
            }
            
            return reflect;
        }
        #endregion

        #region Overrided Method
        protected override void OnBegin()
        {
            base.OnBegin();

            if (target != null) {
                target.hitHandler += OnTargetHitted;
            }
        }

        public bool OnTargetHitted(Character sender, ref Power power, ref AmmoOrder.Reaction reaction)
        {
            // Hits already flagged as Reflect or Tick pass through untouched, so tick damage is
            // not reflected and a reflected hit is not reflected back.
            if (power.flags.Has(Power.Flags.Reflect) == false && power.flags.Has(Power.Flags.Tick) == false)
            {
                ReflectStatusOrder order = this.order;
                if (order != null && order.reflects != null)
                {
                    // Every entry whose type equals the hit's attribute applies. With a power of
                    // 100, reflect 0.3 and take 0.5, the sender gets a 30-point reflected hit and
                    // 50 is left for the target.
                    for (int i = 0; i < order.reflects.Length; ++i)
                    {
                        ReflectStatusOrder.Reflect reflect = order.reflects[i];
                        if (reflect.type == power.attribute)
                        {
                            if (sender != null) {
                                Power reverse = power;
                                reverse.value *= reflect.reflect;
                                // The Reflect flag keeps another reflect status from bouncing this
                                // hit back, and a result of zero or less sends nothing.
                                reverse.flags |= Power.Flags.Reflect;
                                if (reverse.value > 0) {
                                    EventManager.Send<ActorHit>(new ActorHit(target, null, sender, reverse, reaction));
                                }
                            }

                            power.value *= reflect.take;
                        }
                    }
                }
            }

            // Always returns true.
            return true;
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            if (target != null) {
                target.hitHandler -= OnTargetHitted;
            }
        }
        #endregion
    }
}
