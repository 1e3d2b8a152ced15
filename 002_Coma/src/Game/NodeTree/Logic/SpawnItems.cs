/*
 * Coroutine action that sends a CreateItem event for each location, carrying the owner, position,
 * rotation and item order, and pauses between locations when an interval is set. The inputs are
 * read once at start.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [NodeCategory("Spawn")]
    public class SpawnItems : TimeAction
    {
        [ValueInput(typeof(IValue<ItemOrder>))]
        public NodeInput order;
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput owner;
        [ValueInput(typeof(IValue<Actor>))]
        [ValueInput(typeof(IValue<Transform>))]
        public NodeInput center;
        [ValueInput(typeof(IValue<Transform>))]
        [ValueInput(typeof(IValue<Actor>))]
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
            var order = this.order.ToValue<ItemOrder>();
            var owner = this.owner.ToValue<Actor>();
            var center = this.center.ToValue<Transform>();
            var locations = this.locations.ToValues<Transform>();
            var interval = this.interval.value;

            // A missing order ends the action before any location is visited.
            if (order == null)
            {
                yield break;
            }

            for (var i = 0; i < locations.Count; ++i)
            {
                var location = locations[i];
                if (location != null)
                {
                    // A center shifts every location: center (0, 5, 0) plus location (2, 0, 3)
                    // spawns at (2, 5, 3). Without a center, the location position is used
                    // unchanged.
                    var position = (center != null ? center.position : Vector3.zero) + location.position;
                    var rotation = location.rotation;
                    EventManager.Send(new CreateItem(owner, position, rotation, order));
                }
                // The pause comes after every location, including a skipped null one and the final
                // one; zero or a negative interval skips waiting.
                if (interval > 0)
                {
                    yield return new WaitForSeconds(interval);
                }
            }

            yield break;
        }
    }
}
