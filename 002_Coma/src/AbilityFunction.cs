/*
 * Serializable data for one modifier step: an operator, how its number is applied, and the number.
 * AbilityModifier pairs one with an on/off flag.
 */
using System;

namespace Coma
{
    [Serializable]
    public class AbilityFunction
    {
        public AbilityOperator operation;
        public AbilityValueApply apply;
        public float value;

        public AbilityFunction() { }

        public AbilityFunction(AbilityOperator operation, AbilityValueApply apply, float value)
        {
            this.operation = operation;
            this.apply = apply;
            this.value = value;
        }

        /// <summary>
        /// A function counts only with a nonzero operator and an apply mode other than None.
        /// </summary>
        public bool valid { get { return operation != 0 && apply != AbilityValueApply.None; } }
    }

    [Serializable]
    public class AbilityModifier
    {
        public bool use;
        public AbilityFunction function;

        public AbilityModifier() { }
    }
}
