/*
 * Resolves a named group of actors relative to the node's owner and outputs them as a list. The
 * owner is found by climbing the component hierarchy, and the group presets read the lists held by
 * the global Field.instance. Execute clears m_values, picks a getter by preset, and routes the
 * result through the Add helpers. These helpers drop nulls and can keep only focused or only
 * non-focused characters. Single-actor presets go through m_values.AddSafety.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class GetActorsPreset : Decorators<Actor>
    {
        public Preset preset;

        public enum Preset
        {
            // single
            Owner = 0,
            Target = 1,

            // universe
            Party = 2,
            Leader = 3,
            Followers = 4,
            Slaves = 5,

            /// <summary>
            /// Core selects the field's core actor rather than a group.
            /// </summary>
            Core = 9000,
        }

        /// <summary>
        /// Bit flags that Add(List, Flags) uses to filter on the focused property; None keeps
        /// everyone.
        /// </summary>
        [Flags]
        private enum Flags
        {
            None = 0,
            Focused = (1 << 0),
            NonFocused = (1 << 1),
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            m_values.Clear();
            // A preset value not listed here leaves the list empty and still returns true.
            switch (preset)
            {
                case Preset.Owner: Add(GetOwner()); break;
                case Preset.Target: Add(GetTarget()); break;
                case Preset.Party: Add(GetMasters(), Flags.None); break;
                // Leader and Followers share the same master list and differ only in whether
                // focused characters are kept or skipped.
                case Preset.Leader: Add(GetMasters(), Flags.Focused); break;
                case Preset.Followers: Add(GetMasters(), Flags.NonFocused); break;
                case Preset.Slaves: Add(GetSlaves(), Flags.None); break;
                case Preset.Core: Add(GetCore()); break;
            }
            return true;
        }

        /// <summary>
        /// Tries this GameObject, then its direct parent, then the first Actor found by
        /// GetComponentInParent, and returns null if none has one.
        /// </summary>
        private Actor GetOwner()
        {
            Actor owner = GetComponent<Actor>();
            if (owner == null && transform.parent != null)
            {
                owner = transform.parent.gameObject.GetComponent<Actor>();
            }
            if (owner == null)
            {
                // GetComponentInParent searches the object and all its ancestors, so it covers
                // grandparents and higher, which the two earlier checks miss.
                owner = gameObject.GetComponentInParent<Actor>();
            }
            return owner;
        }

        private Actor GetTarget()
        {
            var owner = GetOwner();
            return owner != null ? owner.target : null;
        }

        /// <summary>
        /// Picks the masters from the owner's own camp list. When there is no owner, or its camp
        /// matches none of the three cases, it falls back to a copy of the field's player list.
        /// </summary>
        private List<Character> GetMasters()
        {
            if (Field.instance == null) return null;
            var owner = GetOwner();
            if (owner != null)
            {
                var allies = Field.instance.allies;
                switch (owner.camp)
                {
                    case Actor.Camp.Allies: return Field.instance.allies.FindAll(e => e is Master);
                    case Actor.Camp.Enemies: return Field.instance.enemies.FindAll(e => e is Master);
                    case Actor.Camp.Neutral: return Field.instance.neutrals.FindAll(e => e is Master);
                }
            }
            // For example, an owner in Camp.Enemies gets only the Master entries of
            // Field.instance.enemies, while an ownerless node gets every player.
            return new List<Character>(Field.instance.players.ToArray());
        }

        /// <summary>
        /// Field.instance is checked for null here, like the other getters.
        /// </summary>
        private List<Character> GetSlaves()
        {
            // The result starts empty and stays empty when there is no owner, so the caller never
            // receives null from here.
            var slaves = new List<Character>();
            var owner = GetOwner();
            if (owner != null && Field.instance != null)
            {
                for (int i = 0; i < Field.instance.actors.Count; ++i)
                {
                    var slave = Field.instance.actors[i] as Character;
                    // Only field actors that are Characters count, and they match by reference
                    // against this node's owner.
                    if (slave != null && slave.owner == owner)
                        slaves.Add(slave);
                }
            }
            return slaves;
        }

        private Actor GetCore()
        {
            return Field.instance != null ? Field.instance.core : null;
        }

        private void Add(Actor actor)
        {
            m_values.AddSafety(actor);
        }

        /// <summary>
        /// A null list, as GetMasters returns without a field, adds nothing.
        /// </summary>
        private void Add(List<Character> actors, Flags flags)
        {
            if (actors == null) return;
            for (int i = 0; i < actors.Count; ++i)
            {
                var master = actors[i];
                if (master == null) continue;
                // For example, with Flags.Focused a character whose focused is false is skipped;
                // with Flags.None neither check applies.
                if (flags.Has(Flags.Focused) && !master.focused) continue;
                if (flags.Has(Flags.NonFocused) && master.focused) continue;
                Add(master);
            }
        }
    }
}
