/*
 * Drops straight down from dropHeight to height 0 over dropTime at its own x and z, then hits and
 * asks for the named explosion effect through an event; dropHeight 10 and dropTime 2 give height 5
 * after one second, and a dropTime of 0 lands on the first frame.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
    //! The RainAmmo class
    ///
    public class RainAmmo : Ammo
    {
        public float dropHeight;
        public float dropTime;
        public string explosion;
        protected float activeTime;
        protected float unitTime;

        protected override IEnumerator Execute()
        {
            while (this.unitTime < 1f)
            {
                this.activeTime += Time.deltaTime;
                this.unitTime = Mathf.Min(this.activeTime / this.dropTime, 1.0f);
                base.transform.position = new Vector3(this.position.x, this.dropHeight * (1f - this.unitTime), this.position.z);
                yield return 0;
            }
            this.Hit();
            EffectStock effects = base.GetComponent<EffectStock>();
            if (effects != null)
            {
                EffectOrder order = effects.Get(this.explosion);
                if (order != null)
                    EventManager.Send(new Coma.Game.Event.CreateEffect(null, this, order));
            }
        }
    }

}
