/*
 * Sends one ActorHeal event for each targeted Character, carrying the sender, the heal amount and
 * the flags. The node only sends the events, and targets that are not Characters get none.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターを回復する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class HealActors : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput    sender;
    [ValueInput(typeof(IValue<Actor >))] public NodeInput    targets;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber heal;
    [ValueInput(typeof(IValue<bool >))] public NodeInputBool   force;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(sender);
        RegisterNodeInput(targets);
        RegisterNodeInput(heal);
        RegisterNodeInput(force);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var attacker    = sender.ToValue<Actor>();
        var defenders   = targets.ToValues<Actor>();
        // The heal amount and the flags are read once, so every target receives the same values.
        var heal        = this.heal.value;
        // A true force input becomes Power.Flags.Force, and false becomes Power.Flags.None.
        var flags       = force.value ? Power.Flags.Force : Power.Flags.None;

        for (int i = 0; i < defenders.Count; i++)
        {
            var defender = defenders[i] as Character;
            if (defender != null)
            {
                EventManager.Send(new Coma.Game.Event.ActorHeal(attacker, defender, heal, flags));
            }
        }
        return true;
    }
}

}
