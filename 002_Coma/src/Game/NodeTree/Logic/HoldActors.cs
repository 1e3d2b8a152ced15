/*
 * Holds or releases every targeted Character according to the on input: true calls DoHold and
 * false calls DoUnhold. Targets that are not Characters are skipped.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターを静止する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class HoldActors : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    [ValueInput(typeof(IValue<bool >))] public NodeInputBool on;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
        RegisterNodeInput(on);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var list = targets.ToValues<Actor>();
        // The on input is read once, so all targets get the same choice within a run.
        var on   = this.on.value;

        for (int i = 0; i < list.Count; i++)
        {
            var character = list[i] as Character;
            if (character != null)
            {
                if (on)
                {
                    character.DoHold();
                }
                else
                {
                    character.DoUnhold();
                }
            }
        }
        return true;
    }
}

}
