/*
 * For each targeted Character, stores the current position as its spawnPoint and then calls Play.
 * Targets that are not Characters are skipped, and the node returns true once the base check
 * passes.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターをプレイアブルにする
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class PlayActor : Action
{
    /// <summary>
    /// Declared as IValues&lt;Actor&gt;, while the other actor inputs here use IValue&lt;Actor&gt;.
    /// </summary>
    [ValueInput(typeof(IValues<Actor >))] public NodeInput targets;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var list = targets.ToValues<Actor>();
        for (int i = 0; i < list.Count; i++)
        {
            var character = list[i] as Character;
            if (character != null)
            {
                // spawnPoint is set before Play, so it records the position the character had
                // before it started playing.
                character.spawnPoint = character.position;
                character.Play();
            }
        }
        return true;
    }
}

}
