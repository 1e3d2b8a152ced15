/*
 * Drives a destroyed barricade's death flight: when killed by an actor it moves away from that
 * actor, rising and falling under gravity while spinning, then plays a crash effect and removes
 * itself once its model reaches ground level. OnDead records the direction and pivot that the
 * end-state update uses each frame.
 */
using UnityEngine;
using System;

namespace Coma.Game
{
    public class Barricade1 : HittableObject
    {
        [Serializable]
        public class DeadAttributes
        {
            public float flyingSpeed;
            public float flyingUpSpeed;
            public float flyingRotationSpeed;
            public float flyingGravity;
            public string forceAmmo;
            public string crashEffect;
        }
        public DeadAttributes deadAttributes;
        private Transform pivot;
        private Vector3 flyingDirection;
        private float flyingVerticalSpeed;

        protected override void UpdateEndState(FsmStatus status)
        {
            switch(status.condition)
            {
                case FsmCondition.Enter:
                    // A zero flyingSpeed skips navigation movement, both here and in the update
                    // step.
                    if(this.deadAttributes.flyingSpeed != 0 && this.nav != null)
                    {
                        this.nav.speed = this.deadAttributes.flyingSpeed;
                    }
                    // Called once on entry with forceAmmo, not repeated each frame.
                    this.CreateAmmo(null, this.deadAttributes.forceAmmo, false);
                    break;
                case FsmCondition.Update:
                    if(this.deadAttributes.flyingSpeed != 0 && this.nav != null)
                    {
                        var delta = this.flyingDirection * this.deadAttributes.flyingSpeed * status.delta;
                        this.nav.Move(delta);
                    }
                    if(this.deadAttributes.flyingUpSpeed != 0 && this.body1.model != null)
                    {
                        var up = this.deadAttributes.flyingUpSpeed * status.delta;
                        this.body1.model.transform.position += new Vector3(0, up, 0);
                        // Gravity is subtracted from flyingUpSpeed itself, so the model rises,
                        // slows and then falls; for example up speed 4 and gravity 8 turn it
                        // downward after half a second.
                        this.deadAttributes.flyingUpSpeed -= this.deadAttributes.flyingGravity * status.delta;
                    }
                    if(this.deadAttributes.flyingRotationSpeed != 0 && this.pivot != null)
                    {
                        // The flight direction doubles as Euler angles, so the spin per axis
                        // scales with how far the barricade travels along that axis.
                        var delta = this.flyingDirection * this.deadAttributes.flyingRotationSpeed * status.delta;
                        this.pivot.transform.rotation *= Quaternion.Euler(delta);
                    }
                    // Nothing shuts down until elapsed is positive; after that a missing model or
                    // one at or below y = 0 ends the flight.
                    if(status.elapsed > 0)
                    {
                        if(this.body1.model == null || this.body1.model.transform.position.y <= 0)
                        {
                            this.Shutdown();
                        }
                    }
                    break;
                case FsmCondition.Leave:
                    break;
            }
        }
        protected override void Shutdown()
        {
            this.PlayEffect(this.deadAttributes.crashEffect);
            EventManager.Send(new Event.RemoveAmmo(this), false);
            base.Shutdown();
        }
        protected override void OnDead(Actor sender)
        {
            base.OnDead(sender);
            // With no sender, pivot and direction stay unset, so movement and spin use a zero
            // direction.
            if(sender != null)
            {
                this.pivot = this.body1.model != null ? this.body1.model.transform.FindChild("pivot") : null;
                this.flyingDirection = (this.position - sender.position).normalized;
                this.flyingVerticalSpeed = this.deadAttributes.flyingUpSpeed;
            }
        }
    }
}
