/*
 * Sends a SetCameraFocus event with the target actor's GameObject and a time. A null target sends
 * nothing, and the node returns true either way.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// カメラを移動させる
/// </summary>
[Serializable]
[NodeCategory("Camera")]
public class MoveCamera : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput target;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber time;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(target);
        RegisterNodeInput(time);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var target = this.target.ToValue<Actor>();
        var time   = this.time.value;

        if (target != null)
        {
            EventManager.Send(new Coma.Game.Event.SetCameraFocus(target.gameObject, time));
        }
        return true;
    }
}

}
