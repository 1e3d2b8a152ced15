/*
 * Changes, pushes or pops the phase of every targeted Character, using the id input. Targets that
 * are not Characters, or that have no phases, are skipped. The node returns true once the base
 * check passes.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターの状態を変更する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class ChangeActorPhase : global::Coma.Game.NodeTree.Action
{
    /// <summary>
    /// This nested enum named Action hides the base class name inside this class, hence the
    /// global:: on the base.
    /// </summary>
    public enum Action
    {
        Change,
        Push,
        Pop,
    }

    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    public Action action;
    [ValueInput(typeof(IValue<string >))] public NodeInputString id;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
        RegisterNodeInput(id);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var list = targets.ToValues<Actor>();
        // The id is read once and used for every target.
        var bid  = id.value;

        for (int i = 0; i < list.Count; i++)
        {
            var character = list[i] as Character;
            if (character != null && character.phases != null)
            {
                switch (action)
                {
                    case Action.Change:
                        character.phases.ChangePhase(bid);
                        break;
                    case Action.Push:
                        character.phases.PushPhase(bid);
                        break;
                    case Action.Pop:
                        // Pop takes no id, so the id input does not matter in this mode.
                        character.phases.PopPhase();
                        break;
                }
            }
        }
        return true;
    }
}

}
