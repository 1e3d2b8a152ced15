/*
 * Unregisters the target actor from the field and then calls DoEnd on it. A null target does
 * nothing, and the node returns true either way.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターを破壊する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class DestroyActor : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput target;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(target);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var actor = target.ToValue<Actor>();
        if (actor != null)
        {
            // The actor is removed from the field before DoEnd runs on it.
            Field.instance.UnregisterActor(actor);
            actor.DoEnd();
        }
        return true;
    }
}

}
