using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Behaviour
{

//===============================================
/// コンポジタノード
//===============================================
[Serializable]
[NodeConnect(NodeConnectType.Head)]
public abstract class Compositor : Branch
{
    /// 次へ
    [NodeConnect(NodeConnectType.Next)] public Branch[] nexts;
}

}
