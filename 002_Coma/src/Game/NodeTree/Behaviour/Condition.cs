using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Behaviour
{
//===============================================
/// 条件ノード
//===============================================
[Serializable]
[NodeConnect(NodeConnectType.Head)]
[NodeConnect(NodeConnectType.Next)]
public abstract class Condition : Branch
{
    // character
    protected Character owner;

    //=====================================================
    // mono
    //=====================================================

    /// Awake
    protected virtual void Awake()
    {
        // character
        if (transform.parent != null) owner = transform.parent.GetComponent<Character>();
    }
}

}
