/*
 * Finds the actor on the current field whose fieldID equals the id input and outputs it as a
 * one-element list. Type has a single case, FieldID; any other value leaves the list empty.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class GetActorWithID : Decorators<Actor>
    {
        [ValueInput(typeof(IValue<string>))]
        public NodeInputString id;
        public Type type = Type.FieldID;

        public enum Type
        {
            FieldID = 1000,
        }

        void Awake()
        {
            RegisterNodeInput(id);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            // Clearing first means the output is empty when Field.instance is missing.
            m_values.Clear();

            var id = this.id.value;
            switch (type)
            {
                case Type.FieldID:
                    if (Field.instance != null)
                    {
                        var actors = Field.instance.actors;
                        // The null checks on each entry and its fieldID keep the predicate from
                        // throwing, and the first match wins when several actors share the id.
                        var actor = actors.Find(e => e != null && e.fieldID != null ? e.fieldID.Equals(id) : false);
                        m_values.Add(actor);
                    }
                    break;
            }

            return true;
        }
    }
}
