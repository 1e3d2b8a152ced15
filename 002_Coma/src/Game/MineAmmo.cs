/*
 * Mine that, after activateDelay, stays armed for activateTime and then detonates. While armed it
 * hits every frame if contactExplosion is set, and the first applied hit switches the state to
 * Contact, playing the explosion effect and sound and ending the armed loop. If the armed time
 * runs out the state becomes TimeOut and, with timeOutExplosion set, one last hit is made with the
 * explosion effect and sound.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
    //! The MineAmmo class
    ///
    public class MineAmmo : Ammo
    {
        [System.Serializable]
        public class MineAttributes
        {
            [System.Serializable]
            public class Effects
            {
                public string activate;
                public string explosion;
            }

            [System.Serializable]
            public class Sounds
            {
                public string activate;
                public string explosion;
            }

            public float activateDelay = 0.5f;
            public float activateTime = 4.0f;
            public MineAttributes.Effects effects;
            public MineAttributes.Sounds sounds;
            public bool contactExplosion = true;
            public bool timeOutExplosion = true;
        }
        private enum ActionState
        {
            None,
            Activate,
            Contact,
            TimeOut
        }

        public MineAmmo.MineAttributes mineAttributes;
        private TimerView view;
        private MineAmmo.ActionState state;

        public MineAmmo.MineAttributes attributes { get { return mineAttributes; } }

        protected override IEnumerator Execute()
        {
            //Activte delay
            if (this.attributes.activateDelay > 0f)
                yield return new WaitForSeconds(this.attributes.activateDelay);
            //Activate on
            this.state = MineAmmo.ActionState.Activate;
            this.view = this.timer.AddView(this, this.attributes.activateTime);
            //Effect
            this.PlayEffect(this.attributes.effects.activate);
            this.PlaySfx(this.attributes.sounds.activate);
            // The loop exits either when a hit has moved the state off Activate or when the timer
            // view's unit reaches 1.0.
            while (this.state == MineAmmo.ActionState.Activate && this.view.unit < 1.0f)
            {
                if (this.attributes.contactExplosion)
                    base.Hit();
                yield return 0;
            }
            //After activate
            if (this.state == MineAmmo.ActionState.Activate)
                this.state = MineAmmo.ActionState.TimeOut;
            if (this.state == MineAmmo.ActionState.TimeOut && this.attributes.timeOutExplosion)
            {
                // This hit happens in the TimeOut state, so OnTargetHitted leaves the state alone
                // and the explosion effect plays only here, not twice.
                base.Hit();
                this.PlayEffect(this.attributes.effects.explosion);
                this.PlaySfx(this.attributes.sounds.explosion);
            }
        }

        protected override bool OnTargetHitted(Character target, Power power)
        {
            bool applied = base.OnTargetHitted(target, power);
            // Only the first applied hit while armed triggers the explosion; later targets in the
            // same Hit find the state already at Contact.
            if (applied && this.state == MineAmmo.ActionState.Activate)
            {
                this.state = MineAmmo.ActionState.Contact;
                this.PlayEffect(this.attributes.effects.explosion);
                this.PlaySfx(this.attributes.sounds.explosion);
            }
            return applied;
        }
    }
}
