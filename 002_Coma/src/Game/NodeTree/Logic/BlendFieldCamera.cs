/*
 * Reads an id string and a time number from its inputs and sends them in a BlendFieldCamera event.
 * The node moves no camera itself and returns true once the base check passes.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// カメラをフィールドに戻す
/// </summary>
[Serializable]
[NodeCategory("Field")]
public class BlendFieldCamera : Action
{
    [ValueInput(typeof(IValue<string >))] public NodeInputString  id;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber  time;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(id);
        RegisterNodeInput(time);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var id   = this.id.value;
        var time = this.time.value;

        EventManager.Send(new Coma.Game.Event.BlendFieldCamera(id, time));
        return true;
    }
}

}
