/*
 * Destroys the GameObject given by its input with Object.Destroy, which Unity carries out later in
 * the frame. A null input is skipped, and the node returns true either way.
 */
using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// オブジェクトを破棄する
/// </summary>
[Serializable]
[NodeCategory("Object")]
public class DestroyObject : Action
{
    [ValueInput(typeof(IValue<GameObject>))] public NodeInput target;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(target);
    }

    // override
    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var gameObject = target.ToValue<GameObject>();
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        return true;
    }
}
}
