/*
 * Compares two numeric inputs by converting both to float and applying the operator chosen in
 * operating. The boolean result goes into m_value, while Execute reports only whether the node
 * ran. An unknown operator gives false but still counts as success.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Variable")]
    public class CompareNumber : Decorator<bool>
    {
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber value1;
        public StageQuest.Compare operating;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber value2;

        void Awake()
        {
            RegisterNodeInput(value1);
            RegisterNodeInput(value2);
        }

        public override bool Execute()
        {
            // When the base step fails, m_value keeps the result from the previous run.
            if (!base.Execute()) return false;

            // Both sides are compared as floats, so Equal is exact: values that differ only by
            // rounding compare as not equal.
            float value1 = this.value1.value.ToFloat();
            float value2 = this.value2.value.ToFloat();
            switch (operating)
            {
                case StageQuest.Compare.Equal: m_value = value1 == value2; break;
                case StageQuest.Compare.NotEqual: m_value = value1 != value2; break;
                case StageQuest.Compare.Greater: m_value = value1 > value2; break;
                case StageQuest.Compare.GreaterEqual: m_value = value1 >= value2; break;
                case StageQuest.Compare.Less: m_value = value1 < value2; break;
                case StageQuest.Compare.LessEqual: m_value = value1 <= value2; break;
                default: m_value = false; break;
            }

            return true;
        }
    }
}
