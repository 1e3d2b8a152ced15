/*
 * Compares two string inputs for equality, inequality or containment and stores the boolean in
 * m_value, optionally ignoring letter case. Both strings are lowered before the switch, so Contain
 * also becomes case-insensitive. None, or any other value, gives false while Execute still returns
 * true.
 */
using System;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Variable")]
    public class CompareString : Decorator<bool>
    {
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString value1;
        public Compare operating;
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString value2;
        [ValueInput(typeof(IValue<bool>))]
        public NodeInputBool ignoreCase;

        public enum Compare
        {
            None,
            Equal,
            NotEqual,
            Contain,
        }

        void Awake()
        {
            RegisterNodeInput(value1);
            RegisterNodeInput(value2);
            RegisterNodeInput(ignoreCase);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            string value1 = this.value1.value;
            string value2 = this.value2.value;
            // For example, with ignoreCase set, "Fire" Contain "FI" becomes "fire" Contain "fi",
            // which is true.
            bool ignoreCase = this.ignoreCase.value;
            if (ignoreCase)
            {
                value1 = value1.ToLower();
                value2 = value2.ToLower();
            }

            switch (operating)
            {
                case Compare.Equal: m_value = value1.Equals(value2); break;
                case Compare.NotEqual: m_value = !value1.Equals(value2); break;
                // Contain tests whether value2 occurs inside value1, not the other way round.
                case Compare.Contain: m_value = value1.Contains(value2); break;
                default: m_value = false; break;
            }

            return true;
        }
    }
}
