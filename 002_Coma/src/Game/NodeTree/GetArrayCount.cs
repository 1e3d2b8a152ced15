/*
 * Outputs the length of the array-like node wired to the array input as a Number. If the wired
 * source is not an IArray, m_value keeps its earlier value and the node still reports success.
 */
namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Variable")]
    public class GetArrayCount : Decorator<Number>
    {
        [ValueInput(typeof(IArray))]
        public NodeInput array;

        void Awake()
        {
            RegisterNodeInput(array);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            // The count is read from the source node itself, not from a resolved value.
            var array = this.array.source as IArray;
            if (array != null)
            {
                m_value = array.length;
            }
            return true;
        }
    }
}
