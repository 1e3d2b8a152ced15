/*
 * Narrows a list of actors to those that pass every positive filter and fail every negative one.
 * Execute rebuilds m_values from scratch on each run. Test reads the filters directly from the
 * nodes wired to positives and negatives rather than from their values.
 */
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class FilterActors : Decorators<Actor>
    {
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput sources;
        [ValueInput(typeof(IValue<bool>))]
        public NodeInput[] positives;
        [ValueInput(typeof(IValue<bool>))]
        public NodeInput[] negatives;

        void Awake()
        {
            // Only sources is registered here; positives and negatives are reached through their
            // source nodes inside Test.
            RegisterNodeInput(sources);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var sources = this.sources.ToValues<Actor>();
            m_values.Clear();
            for (int i = 0; i < sources.Count; ++i)
            {
                var actor = sources[i];
                if (Test(actor)) m_values.Add(actor);
            }

            return true;
        }

        private bool Test(Actor actor)
        {
            if (actor == null) return false;
            for (int i = 0; i < positives.Length; ++i)
            {
                // An input whose source is not a Filter<Actor> is skipped, so it neither admits
                // nor rejects the actor.
                var positive = positives[i].source as Filter<Actor>;
                if (positive != null)
                {
                    if (!positive.Test(actor)) return false;
                }
            }
            // With empty positives and negatives arrays, every non-null actor passes.
            for (int i = 0; i < negatives.Length; ++i)
            {
                var negative = negatives[i].source as Filter<Actor>;
                if (negative != null)
                {
                    if (negative.Test(actor)) return false;
                }
            }
            return true;
        }
    }
}
