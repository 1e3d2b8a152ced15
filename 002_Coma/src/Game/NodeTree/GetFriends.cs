/*
 * Asks Field.instance.FindFriends, with its third argument false, for actors friendly to the
 * detector within the given range, and keeps the non-null results in m_values.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class GetFriends : Decorators<Actor>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput detector;
        [ValueInput(typeof(IValue<ActorRange>))]
        public NodeInput range;

        void Awake()
        {
            RegisterNodeInput(detector);
            RegisterNodeInput(range);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            // Clearing before the checks means a failed run leaves an empty list rather than the
            // previous one.
            m_values.Clear();

            var actor = detector.ToValue<Actor>();
            var range = this.range.ToValue<ActorRange>();
            if (actor == null || range == null || Field.instance == null) return false;

            var friends = Field.instance.FindFriends(actor, range, false);
            foreach (var enemy in friends)
            {
                if (enemy != null)
                    m_values.Add(enemy);
            }
            return true;
        }
    }
}
