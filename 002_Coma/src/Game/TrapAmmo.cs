/*
 * Trap placed on the owner or the target, with the order prefab's transform applied to it, that
 * after beginDelay pulses count times over the order's range, hitting for damage powers and
 * healing otherwise, then waits endDelay and one more frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
    //! The TrapAmmo class
    ///
    public class TrapAmmo : Ammo
    {
        [Serializable]
        public class TrapAttributes
        {
            public enum Reference
            {
                Owner,
                Target
            }
            public TrapAmmo.TrapAttributes.Reference reference;
            public float beginDelay;
            public float endDelay;
            public float interval = 0.5f;
            public int count = 4;
        }

        public TrapAmmo.TrapAttributes trapAttributes;

        public TrapAmmo.TrapAttributes attributes { get { return this.trapAttributes; } }

        protected override IEnumerator Execute()
        {
            Actor destination = this.attributes.reference == TrapAttributes.Reference.Owner ? owner : target;
            // Without a destination the trap stays where it was spawned.
            if (destination != null)
            {
                base.transform.position = destination.position;
                base.transform.rotation = destination.rotation;
                this.order.prefab.transform.Transform(this);
            }
            if (this.attributes.beginDelay > 0f)
                yield return new WaitForSeconds(this.attributes.beginDelay);
            if (this.order != null && this.order.range != null)
            {
                // At least one pulse runs; count 4 with interval 0.5 gives pulses 0, 0.5, 1.0 and
                // 1.5 seconds after the begin delay, with no wait after the last.
                int count = Mathf.Max(this.attributes.count, 1);
                for (int i = 0; i < count; ++i)
                {
                    if (this.order.power.type == Power.Type.Damage)
                        base.Hit(this.order.range);
                    else
                        base.Heal(this.order.range);
                    if (i < count - 1)
                        yield return new WaitForSeconds(this.attributes.interval);
                }
            }
            if (this.attributes.endDelay > 0f)
                yield return new WaitForSeconds(this.attributes.endDelay);
            yield return 0;
        }
    }
}
