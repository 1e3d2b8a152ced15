/*
 * Projectile that either flies straight along its facing or chases its target, moving only in the
 * horizontal plane at fly.speed units per second until fly.distance of horizontal path has been
 * covered. Every step goes through MoveTo, which sums the path and plays the fly-over effect and
 * sound when it runs out. An applied direct hit can set off an area explosion: targets from
 * FindExplosionTargets around the hit character receive the power marked with the Explosion flag
 * through OnTargetExplosion. Subclasses can override the movement, target search and explosion
 * handling.
 */
using System;
using System.Collections;
using Coma.Utility;
using UnityEngine;

namespace Coma.Game
{

    //! The ShotAmmo class
    ///
    public class ShotAmmo : Ammo
    {
        [Serializable]
        public class ShotAttributes
        {
            [Serializable]
            public class Fly
            {
                public float speed = 10f;
                public float distance = 20f;
                public float delta { get { return this.speed * Time.deltaTime; } }
            }

            [Serializable]
            public class Chase
            {
                [Serializable]
                public class HeightSync
                {
                    public bool use;
                    public float speed = 1f;
                    public float delta { get { return this.speed * Time.deltaTime; } }
                    public bool hitLock;
                }

                public bool use;
                public ShotAmmo.ShotAttributes.Chase.HeightSync heightSync;
            }

            [Serializable]
            public class Explosion
            {
                public ActorRange range;
            }

            [Serializable]
            public class Effects
            {
                public string flyOver;
                public string explosion;
            }

            [Serializable]
            public class Sounds
            {
                public string flyOver;
                public string explosion;
            }

            public ShotAmmo.ShotAttributes.Fly fly;
            public ShotAmmo.ShotAttributes.Chase chase;
            public ShotAmmo.ShotAttributes.Explosion explosion;
            public ShotAmmo.ShotAttributes.Effects effects;
            public ShotAmmo.ShotAttributes.Sounds sounds;
        }

        public ShotAmmo.ShotAttributes shotAttributes;

        protected Vector3 begin;
        /// <summary>
        /// Horizontal distance covered so far, compared against fly.distance in MoveTo.
        /// </summary>
        protected float flying;

        public ShotAmmo.ShotAttributes attributes { get { return this.shotAttributes; } }

        protected override IEnumerator Execute()
        {
            if (this.attributes.chase.use)
                yield return StartCoroutine(this.Chase());
            else
                yield return StartCoroutine(this.Fly());
        }

        protected Vector3 GetLookAtVector(Vector3 eye, Vector3 target)
        {
            return new Vector3(target.x - eye.x, 0f, target.z - eye.z);
        }

        /// <summary>
        /// The move that crosses fly.distance is still carried out before false is returned; with
        /// speed 10 and a 0.02-second frame each step is 0.2, so a distance of 20 ends after about
        /// 100 frames. Height is left unchanged.
        /// </summary>
        protected virtual bool MoveTo(Vector3 position)
        {
            this.flying += this.GetLookAtVector(this.position, position).magnitude;
            base.transform.position = new Vector3(position.x, this.position.y, position.z);
            if (this.flying >= this.attributes.fly.distance)
            {
                this.PlayEffect(this.attributes.effects.flyOver);
                this.PlaySfx(this.attributes.sounds.flyOver);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves at most heightSync.speed × deltaTime per frame toward the given height and never
        /// past it: from 0 toward 1 at speed 1 and 0.02-second frames it rises 0.02 per frame.
        /// </summary>
        protected virtual void HeightTo(float height)
        {
            float delta = height - this.position.y;
            if (delta != 0f)
            {
                float offset = Mathf.Min(Mathf.Abs(delta), this.attributes.chase.heightSync.delta) * Mathf.Sign(delta);
                base.transform.position = this.position + new Vector3(0f, offset, 0f);
            }
        }

        /// <summary>
        /// A zero direction, as when the ammo sits on the target, leaves the rotation as it is.
        /// </summary>
        protected virtual void RotateTo(Vector3 direction)
        {
            if (direction.magnitude > 0f)
                base.transform.rotation = SBMath.RotationFromDirection(direction);
        }

        protected virtual IEnumerator Fly()
        {
            while (true)
            {
                Vector3 direction = base.transform.forward;
                Vector3 step = direction * this.attributes.fly.delta;
                if (this.MoveTo(this.position + step) == false)
                    break;
                this.Hit();
                yield return 0;
            }
        }

        /// <summary>
        /// Ends when the target becomes null or the distance runs out; each step is capped at the
        /// remaining horizontal gap so the ammo does not overshoot the target.
        /// </summary>
        protected virtual IEnumerator Chase()
        {
            while (this.target != null)
            {
                Vector3 vector = this.GetLookAtVector(this.position, this.target.position);
                Vector3 direction = vector.normalized;
                Vector3 flying = direction * Mathf.Min(this.attributes.fly.delta, vector.magnitude);
                if (this.MoveTo(this.position + flying) == false)
                    break;
                this.RotateTo(direction);
                if (this.attributes.chase.heightSync.use)
                {
                    // Aims at half the target's height; with hitLock set, hits are only tried once
                    // the ammo's height equals that value.
                    float height = this.target.height * 0.5f;
                    if (this.attributes.chase.heightSync.use)
                        this.HeightTo(height);
                    if (this.attributes.chase.heightSync.hitLock == false || this.position.y == height)
                        this.Hit();
                }
                else
                    this.Hit();
                yield return 0;
            }
        }

        protected virtual Character[] FindExplosionTargets(Character center, ActorRange range)
        {
            return this.FindEnemies(range);
        }

        protected override bool OnTargetHitted(Character target, Power power)
        {
            if (base.OnTargetHitted(target, power))
            {
                // Explosion hits carry the Explosion flag, so they never set off another
                // explosion.
                if (power.flags.Has(Power.Flags.Explosion) == false)
                {
                    if (this.attributes.explosion.range.type != ActorRange.Type.None)
                    {
                        this.PlayEffect(this.attributes.effects.explosion);
                        this.PlaySfx(this.attributes.sounds.explosion);
                        Character[] targets = this.FindExplosionTargets(target, this.attributes.explosion.range);
                        if (targets != null)
                        {
                            Power explosionPower = power;
                            explosionPower.flags |= Power.Flags.Explosion;
                            for (int i = 0; i < targets.Length; ++i)
                                this.OnTargetExplosion(target, target.position, targets[i], explosionPower);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calls the base Ammo hit handling directly, bypassing this class's override, so an
        /// explosion victim is not treated as a direct hit.
        /// </summary>
        protected virtual void OnTargetExplosion(Character center, Vector3 position, Character target, Power power)
        {
            base.OnTargetHitted(target, power);
        }
    }
}
