/*
 * Coroutine action that asks LanManager to spawn one slave character per location from a character
 * order. Each slave is owned by the given actor, and spawns are spaced by an optional interval.
 * Inputs are read once at start, and the order's prefab path and properties are copied into each
 * SpawnSlave request.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [NodeCategory("Spawn")]
    public class SpawnSlaves : TimeAction
    {
        [ValueInput(typeof(IValue<CharacterOrder>))]
        public NodeInput order;
        [ValueInput(typeof(IValue<Actor>))]
        public NodeInput owner;
        [ValueInput(typeof(IValue<Transform>))]
        [ValueInput(typeof(IValue<Actor>))]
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
            var order = this.order.ToValue<CharacterOrder>();
            var owner = this.owner.ToValue<Actor>();
            var center = this.center.ToValue<Transform>();
            var locations = this.locations.ToValues<Transform>();
            var interval = this.interval.value;

            // With no order, no requests are made.
            if (order == null)
            {
                yield break;
            }

            for (var i = 0; i < locations.Count; ++i)
            {
                var location = locations[i];
                if (location != null)
                {
                    // The position is the center plus the location offset, or the location alone
                    // when there is no center; the rotation comes from the location.
                    var position = (center != null ? center.position : Vector3.zero) + location.position;
                    var rotation = location.rotation;

                    // The owner is dereferenced for its camp, so a non-null order with at least
                    // one non-null location needs an owner. The camp is taken from the owner at
                    // the moment of the request.
                    LanManager.Instance.RequestSpawnActor(new SpawnSlave
                    {
                        prefabPath = order.prefab.source.path,
                        position = position,
                        rotation = rotation,
                        owner = owner,
                        camp = owner.camp,
                        grade = order.properties.grade,
                        level = order.properties.level,
                        group = order.properties.group,
                        stars = order.properties.stars,
                        logic = order.properties.logic
                    });
                }
                // The wait follows each location, null or not, including the last.
                if (interval > 0)
                {
                    yield return new WaitForSeconds(interval);
                }
            }

            yield break;
        }
    }
}
