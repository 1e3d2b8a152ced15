/*
 * Asks the active Field to spawn the FieldActors group registered under the id input. It does
 * nothing when there is no Field instance or no group for that id. It never waits, so it completes
 * in the step it starts.
 */
namespace Coma.Game.NodeTree.Logic
{
    using Coma.Game.Event;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [NodeCategory("Spawn")]
    public class SpawnFieldActors : TimeAction
    {
        [ValueInput(typeof(IValue<System.String>))]
        public NodeInputString id;

        private void Awake()
        {
            this.RegisterNodeInput(id);
        }

        public override IEnumerator ExecuteEnumerator()
        {
            if (Field.instance == null)
            {
                yield break;
            }

            var id = this.id.value;
            var actors = FieldElements.Get<FieldActors>(id);
            if (actors == null)
            {
                yield break;
            }

            Field.instance.SpawnActors(actors);

            yield break;
        }
    }
}
