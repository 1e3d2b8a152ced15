/*
 * Keeps a base stat plus modifier functions keyed by owner id, and reruns them over the base after
 * every change. It caches the result that Get and the implicit float conversion return.
 */
using System;

namespace Coma
{
    [Serializable]
    public class Ability
    {
        [UnityEngine.SerializeField] private float basis;
        private Secure<float> value;
        private AbilityFunctions functions = new AbilityFunctions();

        public Ability() { }

        public float Set(float value)
        {
            basis = value;
            return Evaluate();
        }

        public float Get()
        {
            return value;
        }

        public float Basis()
        {
            return basis;
        }

        /// <summary>
        /// Share of the base left, clamped to 0..1: basis 10 and value 4 give 0.4, value 30 gives
        /// 1, and a zero basis gives 1.
        /// </summary>
        public float Normal()
        {
            return basis != 0f ? UnityEngine.Mathf.Clamp(value / basis, 0f, 1f) : 1f;
        }

        public float Add(object id, AbilityOperator operating, AbilityValueApply apply, float value)
        {
            functions.Add(id, operating, apply, value);
            return Evaluate();
        }

        public float Add(object id, AbilityFunction function)
        {
            // A null or invalid function is ignored, yet the value is still re-evaluated.
            if(function != null && function.valid)
            {
                functions.Add(id, function.operation, function.apply, function.value);
            }
            return Evaluate();
        }

        public float Remove(object id)
        {
            // Drops every function that was added under this id.
            functions.RemoveAll(id);
            return Evaluate();
        }

        public float Evaluate()
        {
            value = functions.Evaluate(basis);
            return value;
        }

        public static float Operate(float lhs, AbilityOperator operation, float rhs)
        {
            switch (operation)
            {
                case AbilityOperator.Replace: return rhs;
                case AbilityOperator.Add: return lhs + rhs;
                case AbilityOperator.Subtract: return lhs - rhs;
                case AbilityOperator.Multiply: return lhs * rhs;
                // A zero divisor yields float.MaxValue rather than infinity or NaN.
                case AbilityOperator.Divide: return rhs != 0f ? lhs / rhs : float.MaxValue;
            }

            // Operators not listed here leave the running value unchanged.
            return lhs;
        }

        public static implicit operator float(Ability e)
        {
            return e.Get();
        }
    }
}
