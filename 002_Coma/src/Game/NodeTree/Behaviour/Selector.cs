using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Behaviour
{

//===============================================
/// セレクタノード
//===============================================
/// <summary>
/// A node that goes on with the tree itself; Root ends its pass when it reaches one.
/// </summary>
[Serializable]
[NodeConnect(NodeConnectType.Head)]
public abstract class Selector : Branch
{
}

}
