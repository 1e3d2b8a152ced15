/*
 * Applies every status order from the statuses inputs to each target that is a Character,
 * crediting the sender actor. Targets that are not Characters are skipped. Each defender receives
 * the whole list in input order before the next defender is handled.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// ステータスを付与する
/// </summary>
[Serializable]
[NodeCategory("Status")]
public class AddStatusToActors : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput     sender;
    [ValueInput(typeof(IValue<Actor >))] public NodeInput     targets;
    [ValueInput(typeof(IValue<StatusOrder >))] public NodeInput[] statuses;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(sender);
        RegisterNodeInput(targets);
        RegisterNodeInput(statuses);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var attacker = sender.ToValue<Actor>();
        var defenders = targets.ToValues<Actor>();
        // Every input in the statuses array is collected into one flat list.
        var list = statuses.ToValues<StatusOrder>();

        for (int i = 0; i < defenders.Count; i++)
        {
            var defender = defenders[i] as Character;
            if (defender != null)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    // The same attacker is passed for every defender and status, even when the
                    // sender resolves to null.
                    defender.ApplyStatus(attacker, list[j]);
                }
            }
        }
        return true;
    }
}

}
