/*
 * Looks up a scene GameObject by name or by tag, using the id input, and stores the match in
 * m_value.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Object")]
    public class FindObject : Decorator<GameObject>
    {
        public Scope scope;
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString id;

        public enum Scope
        {
            Scene,
            Tag,
        }

        void Awake()
        {
            RegisterNodeInput(id);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var id = this.id.value;
            // A null or empty id fails the node before any search, leaving m_value untouched.
            if (string.IsNullOrEmpty(id)) return false;
            switch (scope)
            {
                // When nothing matches, the lookup result is null, and the node still reports
                // success.
                case Scope.Scene: m_value = GameObject.Find(id); break;
                case Scope.Tag: m_value = GameObject.FindWithTag(id); break;
                default: m_value = null; break;
            }
            return true;
        }
    }
}
