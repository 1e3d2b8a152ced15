/*
 * Changes, pushes or pops the costume of every targeted Character, using the model, controller and
 * avatar set on the node. Targets that are not Characters, or that have no costumes, are skipped.
 * The node returns true once the base check passes, whatever happens to the targets.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターにコスチュームを差し替える
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class ChangeActorCostume : global::Coma.Game.NodeTree.Action
{
    /// <summary>
    /// This nested enum named Action hides the base class name inside this class, which is why the
    /// base is written with global::.
    /// </summary>
    public enum Action
    {
        Change,
        Push,
        Pop,
    }

    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    public Action action;
    public GameObject model;
    public RuntimeAnimatorController controller;
    public Avatar avatar;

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
            if (character != null && character.costumes != null)
            {
                switch (action)
                {
                    case Action.Change:
                        character.costumes.Change(model, controller, avatar);
                        break;
                    case Action.Push:
                        character.costumes.Push(model, controller, avatar);
                        break;
                    case Action.Pop:
                        // Pop takes no arguments, so model, controller and avatar are ignored in
                        // this mode.
                        character.costumes.Pop();
                        break;
                }
            }
        }
        return true;
    }
}

}
