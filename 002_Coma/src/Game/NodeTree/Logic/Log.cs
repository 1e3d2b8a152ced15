/*
 * Declares an array of inputs that accept any IValue, listed in the Debug category.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// Logを出力する
/// </summary>
[Serializable]
[NodeCategory("Debug")]
public class Log : Action
{
    [ValueInput(typeof(IValue))] public NodeInput[] datas;
}

}
