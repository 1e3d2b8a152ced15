/*
 * Area field that repeatedly finds friends and enemies of its owner within the order's range and
 * keeps positive statuses on the friends and negative statuses on the enemies while they stay
 * inside. Each pulse applies the statuses to newly found characters and strips them from tracked
 * characters who are no longer found; the two target lists record who currently carries the
 * field's statuses. The lists are created in Start, which also subscribes to actor death events so
 * dead characters are dropped from tracking. When the field's time runs out or it is cancelled,
 * every tracked character loses the statuses and the lists are cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Coma.Game
{
    //! The FieldAmmo class
    ///
    /// @see Coma.Game.Ammo
    ///
    public class FieldAmmo : Ammo
    {
        [System.Serializable]
        public struct FieldAttributes
        {
            public float time;
            public float interval;
        }

        [System.Serializable]
        public struct StatusAttributes
        {
            public string[] statuses;
        }

        private float tick;
        public FieldAmmo.FieldAttributes fieldAttributes;
        public FieldAmmo.StatusAttributes positiveAttributes;
        public FieldAmmo.StatusAttributes negativeAttributes;
        private List<Character> positiveTargets;
        private List<Character> negativeTargets;

        protected override void Start()
        {
            base.Start();
            this.positiveTargets = new List<Character>();
            this.negativeTargets = new List<Character>();
            EventManager.Add<Coma.Game.Event.ActorDead>(new EventManager.Handler<Coma.Game.Event.ActorDead>(this.OnActorDead));
        }

        protected override IEnumerator Execute()
        {
            // A time of zero or less keeps the field running until it is cancelled; otherwise it
            // stops once the timer's elapsed time reaches time.
            while (this.fieldAttributes.time <= 0f || this.timer.elapsed < this.fieldAttributes.time) //For unlimited time
            {
                // Pulses every frame when interval is zero or less; otherwise tick starts at 0, so
                // with interval 0.5 the first pulse comes once elapsed reaches 0.5 and, if that
                // frame lands at 0.52, the next comes once it reaches 1.02.
                if (this.fieldAttributes.interval <= 0f || this.tick + this.fieldAttributes.interval <= this.timer.elapsed)
                {
                    this.tick = this.timer.elapsed;
                    if (this.positiveAttributes.statuses.Length > 0)
                    {
                        Character[] friends = Field.instance.FindFriends(this, base.order.range, false);
                        if (friends.Length > 0)
                            this.ApplyStatuses(friends, this.positiveTargets, this.positiveAttributes);
                        // Runs even when nobody was found, in which case the empty array strips
                        // every tracked friend.
                        if (this.positiveTargets.Count > 0)
                            this.RemoveStatuses(this.positiveTargets, friends, this.positiveAttributes);
                    }
                    if (this.negativeAttributes.statuses.Length > 0)
                    {
                        Character[] enemies = Field.instance.FindEnemies(this, base.order.range);
                        if (enemies.Length > 0)
                            this.ApplyStatuses(enemies, this.negativeTargets, this.negativeAttributes);
                        if (this.negativeTargets.Count > 0)
                            this.RemoveStatuses(this.negativeTargets, enemies, this.negativeAttributes);
                    }
                }
                yield return 0f;
            }
            this.RemoveStatuses(this.positiveTargets, this.positiveAttributes);
            this.RemoveStatuses(this.negativeTargets, this.negativeAttributes);
        }

        /// <summary>
        /// Only characters not yet tracked get statuses, so statuses are applied once on entering
        /// the field rather than on every pulse; a character is tracked even if IsAppliable turned
        /// every status down, and later still gets RemoveStatus calls for them.
        /// </summary>
        private void ApplyStatuses(Character[] targets, List<Character> applies, FieldAmmo.StatusAttributes attributes)
        {
            if (targets != null && applies != null)
            {
                for (int ii = 0; ii < targets.Length; ++ii)
                {
                    Character chr = targets[ii];
                    if (chr != null && !applies.Contains(chr))
                    {
                        applies.Add(chr);
                        this.ApplyStatuses(chr, attributes);
                    }
                }
            }
        }
        private void ApplyStatuses(Character actor, FieldAmmo.StatusAttributes attributes)
        {
            if (actor != null && attributes.statuses != null)
            {
                for (int ii = 0; ii < attributes.statuses.Length; ++ii)
                {
                    StatusOrder order = base.GetStatusOrder(attributes.statuses[ii]);
                    if (order != null && this.IsAppliable(actor, order))
                        actor.ApplyStatus(owner, order);
                }
            }
        }
        private void RemoveStatuses(List<Character> applies, FieldAmmo.StatusAttributes attributes)
        {
            if (applies != null)
            {
                for (int ii = 0; ii < applies.Count; ++ii)
                {
                    Character chr = applies[ii];
                    if (chr != null)
                        this.RemoveStatuses(chr, attributes);
                }
                applies.Clear();
            }
        }
        /// <summary>
        /// Untracks and strips each tracked character absent from ignores; the index is stepped
        /// back after RemoveAt so the element that slid into that slot is not skipped.
        /// </summary>
        private void RemoveStatuses(List<Character> applies, Character[] ignores, FieldAmmo.StatusAttributes attributes)
        {
            if (applies != null && ignores != null)
            {
                for (int ii = 0; ii < applies.Count; ++ii)
                {
                    Character chr = applies[ii];
                    if (chr != null && !ignores.Contains(chr))
                    {
                        applies.RemoveAt(ii--);
                        this.RemoveStatuses(chr, attributes);
                    }
                }
            }
        }
        private void RemoveStatuses(Character actor, FieldAmmo.StatusAttributes attributes)
        {
            if (actor != null && attributes.statuses != null)
            {
                for (int ii = 0; ii < attributes.statuses.Length; ++ii)
                {
                    StatusOrder order = base.GetStatusOrder(attributes.statuses[ii]);
                    if (order != null)
                        actor.RemoveStatus(owner, order);
                }
            }
        }
        /// <summary>
        /// Refuses the status when any status component already on the actor is familiar with the
        /// order and higher than it; otherwise allows it.
        /// </summary>
        private bool IsAppliable(Actor actor, StatusOrder order)
        {
            if (actor == null || order == null)
                return false;
            ActorStatus[] actorStatuses = actor.GetComponents<ActorStatus>();
            foreach (ActorStatus status in actorStatuses)
            {
                if (status == null)
                    continue;
                if (status.IsFamiliar(order))
                {
                    if (status.IsHigherThan(order))
                        return false;
                }
            }
            return true;
        }
        protected override void DoCancel()
        {
            base.DoCancel();
            this.RemoveStatuses(this.positiveTargets, this.positiveAttributes);
            this.RemoveStatuses(this.negativeTargets, this.negativeAttributes);
        }
        /// <summary>
        /// Dead characters other than the owner are only removed from tracking, without
        /// RemoveStatus calls.
        /// </summary>
        protected override void OnActorDead(Coma.Game.Event.ActorDead data)
        {
            base.OnActorDead(data);
            if ((Character)data.target != owner)
            {
                if (this.positiveTargets.Contains((Character)data.target))
                    this.positiveTargets.Remove((Character)data.target);
                if (this.negativeTargets.Contains((Character)data.target))
                    this.negativeTargets.Remove((Character)data.target);
            }
        }
    }
}
