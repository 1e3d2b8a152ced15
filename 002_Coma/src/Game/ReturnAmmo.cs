/*
 * Ammo that travels along its starting facing, placed each frame at fly.distance times the curve
 * value for the elapsed fraction of fly.time, hitting on every frame including the last. A curve
 * that rises and falls back makes it fly out and come back. Targets that resist push get no
 * knockback; others are knocked along the facing during the first half of the flight and the
 * opposite way during the second half.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
    //! The ReturnAmmo class
    ///
    public class ReturnAmmo : Ammo
    {
        [Serializable]
        public class ReturnAttributes
        {
            [Serializable]
            public class Fly
            {
                public float distance = 8.0f;
                public float time = 1.0f;
                public AnimationCurve curve;
            }
            [Serializable]
            public class Knockback
            {
                public AmmoOrder.Reaction.Push.Values forward;
                public AmmoOrder.Reaction.Push.Values backward;
            }
            public ReturnAmmo.ReturnAttributes.Fly fly;
            public ReturnAmmo.ReturnAttributes.Knockback knockback;
        }


        public ReturnAmmo.ReturnAttributes returnAttributes;
        private TimerView view;

        public ReturnAmmo.ReturnAttributes attributes { get { return this.returnAttributes; } }

        protected override IEnumerator Execute()
        {
            Vector3 begin = this.position;
            Vector3 direction = base.transform.forward;
            this.view = this.timer.AddView(this, this.attributes.fly.time);
            while (true)
            {
                // The fraction is capped at 1 so the curve is never read past its end; distance 8
                // and a curve value of 0.5 put the ammo 4 units from begin.
                float distance = this.attributes.fly.distance * this.attributes.fly.curve.Evaluate(Mathf.Min(this.view.unit, 1.0f));
                Vector3 position = begin + direction * distance;
                base.transform.position = position;
                base.Hit();
                // Breaking after the hit gives the final position one hit before the coroutine
                // ends.
                if (this.view.unit >= 1.0f)
                    break;
                yield return 0;
            }
        }

        protected override bool OnTargetHitted(Character target, Power power)
        {
            if (base.OnTargetHitted(target, power))
            {
                if (target != null && target.conditions.regist.push == false)
                {
                    // The half is judged by elapsed time, not by which way the ammo is moving; the
                    // forward and backward values are used only when valid.
                    if (this.view.unit < 0.5f)
                    {
                        if (this.attributes.knockback.forward.valid)
                        {
                            ActorKnockback knockback = target.AddComponent<ActorKnockback>();
                            if (knockback != null)
                            {
                                knockback.direction = base.transform.forward;
                                knockback.distance = this.attributes.knockback.forward.distance;
                                knockback.time = this.attributes.knockback.forward.time;
                            }
                        }
                    }
                    else
                    {
                        if (this.attributes.knockback.backward.valid)
                        {
                            ActorKnockback knockback = target.AddComponent<ActorKnockback>();
                            if (knockback != null)
                            {
                                knockback.direction = Quaternion.Euler(0f, 180f, 0f) * base.transform.forward;
                                knockback.distance = this.attributes.knockback.backward.distance;
                                knockback.time = this.attributes.knockback.backward.time;
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }
    }
}
