/*
 * Value describing an amount applied to a target: its kind (damage or heal), its attribute, and a
 * set of combinable flags.
 */
using System;

namespace Coma.Game
{
    [Serializable]
    public struct Power
    {
        // CONSTRUCTORS &_________________________________________________________________________________________

        public Power(Type type, Attribute attribute, Flags flags, float value)
        {
            this.type = type;
            this.attribute = attribute;
            this.flags = flags;
            this.value = value;
        }

        // PROPERTIES &___________________________________________________________________________________________

        public float value;

        public Type type;
        public Attribute attribute;
        public Flags flags;

        // ENUM &____________________________________________________________________________________________________

        public enum Type
        {
            None, Damage, Heal
        }

        public enum Attribute
        {
            None, Physical, Magical
        }

        /// <summary>
        /// Each flag has its own bit so flags combine with |; for example Attack | Critical is 9,
        /// and Skill | Tick | Explosion is 50.
        /// </summary>
        [Flags]
        public enum Flags
        {
            None      = 0, // 0000 0000
            Attack    = 1, // 0000 0001
            Skill     = 2, // 0000 0010
            Force     = 4, // 0000 0100
            Critical  = 8, // 0000 1000

            Tick      = 16,  // 0001 0000
            Explosion = 32,  // 0010 0000

            Additional = 64,  // 0100 0000
            Reflect = 128, // 1000 0000
        }
    }
}
