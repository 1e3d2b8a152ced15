/*
 * Holds a free-text note in the Debug category and declares no Execute of its own.
 */
using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// ノード
/// </summary>
[Serializable]
[NodeCategory("Debug")]
public class Note : Action
{
    public string note;
}

}
