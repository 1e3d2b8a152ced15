/*
 * Builds one damage Power from the node's attribute, the damage input and the flags input. It then
 * sends an ActorHit event for each targeted Character, with the sender as attacker and null in the
 * second slot. Targets that are not Characters get no event.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターに被ダメを与える
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class HitActors : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput sender;
    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    public Power.Attribute attribute;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber damage;
    /// <summary>
    /// The flags arrive through a plain NodeInput read with ToValue&lt;Power.Flags&gt;, so a node
    /// wired here can supply any combination of flags.
    /// </summary>
    [ValueInput(typeof(IValue<Power.Flags >))] public NodeInput flags;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(sender);
        RegisterNodeInput(targets);
        RegisterNodeInput(damage);
        RegisterNodeInput(flags);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var attacker    = sender.ToValue<Actor>();
        var defenders   = targets.ToValues<Actor>();
        var damage      = this.damage.value;
        var flags       = this.flags.ToValue<Power.Flags>();

        // The Power is built once before the loop, so every target is hit with the same attribute,
        // damage and flags.
        var power       = new Power { type = Power.Type.Damage, attribute = attribute, value = damage, flags = flags };

        for (int i = 0; i < defenders.Count; i++)
        {
            var defender = defenders[i] as Character;
            if (defender != null)
            {
                EventManager.Send(new Coma.Game.Event.ActorHit(attacker, null, defender, power));
            }
        }
        return true;
    }
}

}
