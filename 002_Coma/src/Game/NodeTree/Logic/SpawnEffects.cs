/*
 * Coroutine action that requests one effect per target location, spread over time by an optional
 * interval. All inputs are read once when the coroutine starts, so later changes do not affect a
 * spawn already in progress. Each effect is requested by sending a CreateEffect2 event.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [NodeCategory("Spawn")]
    public class SpawnEffects : TimeAction
    {
        [ValueInput(typeof(IValue<EffectOrder>))]
        public NodeInput order;
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput owner;
        [ValueInput(typeof(IValue<Actor>))]
        [ValueInput(typeof(IValue<Transform>))]
        public NodeInput center;
        [ValueInput(typeof(IValue<Actor>))]
        [ValueInput(typeof(IValue<Transform>))]
        public NodeInput locations;
        [ValueInput(typeof(IValue<Number>))]
        public NodeInputNumber interval;

        private void Awake()
        {
            this.RegisterNodeInput(order);
            this.RegisterNodeInput(owner);
            this.RegisterNodeInput(center);
            this.RegisterNodeInput(locations);
            this.RegisterNodeInput(interval);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            var order = this.order.ToValue<EffectOrder>();
            var owner = this.owner.ToValue<Actor>();
            var center = this.center.ToValue<Transform>();
            var locations = this.locations.ToValues<Transform>();
            var interval = this.interval.value;

            // Without an order nothing is requested and the action ends at once.
            if (order == null)
            {
                yield break;
            }

            for (int i = 0; i < locations.Count; ++i)
            {
                var location = locations[i];
                if (location != null)
                {
                    // Locations are offsets from the center: a center at (10, 0, 0) and a location
                    // at (1, 0, 2) give (11, 0, 2). Without a center, the location's own position
                    // is used. The rotation ignores the center.
                    var position = (center != null ? center.position : Vector3.zero) + location.position;
                    var rotation = location.rotation;
                    EventManager.Send(new CreateEffect2(owner, position, rotation, order));
                }
                // The wait also follows null locations and the last one; an interval of zero or
                // less sends every effect in the same frame.
                if (interval > 0)
                {
                    yield return new WaitForSeconds(interval);
                }
            }

            yield break;
        }
    }
}
