/*
 * Shot that sticks to the first character it touches instead of hitting it. That first contact
 * stops the flight coroutines, records the character as target and starts Sticky, which makes an
 * ActorSynchronizer follow the target while keeping the local offset, waits delayTime, then makes
 * the real hit with the activate effect and sound. Because sticky is already set by then, that hit
 * goes through ShotAmmo and can set off its explosion. If the target dies before the delayed hit,
 * the ammo shuts down and destroys its game object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
    //! The StickyShotAmmo class
    ///
    public class StickyShotAmmo : ShotAmmo
    {
        [Serializable]
        public class StickyAttributes
        {
            [Serializable]
            public class Effects
            {
                public string activate;
            }

            [Serializable]
            public class Sounds
            {
                public string activate;
            }

            public StickyShotAmmo.StickyAttributes.Effects effects;
            public StickyShotAmmo.StickyAttributes.Sounds sounds;
            public float delayTime = 1f;
        }

        public StickyShotAmmo.StickyAttributes stickyAttributes = new StickyAttributes();
        private bool sticky;
        private bool explosion;

        public StickyShotAmmo.StickyAttributes attributes { get { return this.stickyAttributes; } }

        protected virtual IEnumerator Sticky()
        {
            ActorSynchronizer synchronizer = base.GetComponent<ActorSynchronizer>();
            if (synchronizer == null)
                synchronizer = this.AddComponent<ActorSynchronizer>();
            if (synchronizer != null)
            {
                synchronizer.syncAttributes.reference = ActorSynchronizer.Reference.Target;
                synchronizer.syncAttributes.position = Vector3.one;
                synchronizer.syncAttributes.rotation = Vector3.one;
                synchronizer.keepAttributes.localPosition = true;
                synchronizer.keepAttributes.localRotation = true;
            }
            if (this.attributes.delayTime > 0f)
                yield return new WaitForSeconds(this.attributes.delayTime);
            // A target that is not a Character gets no hit, effect or sound.
            Character actor = this.target as Character;
            if (actor != null)
            {
                this.explosion = true;
                base.Hit(actor);
                this.PlayEffect(this.attributes.effects.activate);
                this.PlaySfx(this.attributes.sounds.activate);
            }
        }

        protected override bool OnTargetHitted(Character target, Power power)
        {
            if (this.sticky == false)
            {
                this.sticky = true;
                this.target = target;
                base.StopAllCoroutines();
                base.StartCoroutine(this.Sticky());
                // Returning false reports the first contact as not applied.
                return false;
            }
            else
                return base.OnTargetHitted(target, power);
        }

        protected override void OnTargetDead(Actor target)
        {
            base.OnTargetDead(target);
            this.Shutdown();
            // Once explosion is set the object is not destroyed here.
            if (this.sticky && this.explosion == false)
                UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
