/*
 * Reads one ability of a character into the node's number: its current amount, its basis, or
 * current divided by basis. The value is reset to 0 first, so a missing character or ability
 * leaves 0 and returns false.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Behaviour
{

/// <summary>
/// キャラクターアビリティを取得する
/// </summary>
[Serializable]
[NodeCategory("Ability")]
public class GetCharacterAbility : Decorator<Number>
{
    public enum Type
    {
        Current,
        Basis,
        Rate,
    }

    [ValueInput(typeof(IValue<Actor>))] public NodeInput actor;
    public Type type;
    public Character.Abilities.Type ability = Character.Abilities.Type.Health;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(actor);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        m_value = 0;

        // A target that is not a Character casts to null and fails the node.
        var target = actor.ToValue<Actor>() as Character;
        if (target == null) return false;

        var ability = target.GetAbility(this.ability);
        if (ability == null) return false;

        switch (type)
        {
            case Type.Current: m_value = ability.Get();               break;
            case Type.Basis:   m_value = ability.Basis();             break;
            // Rate is current over basis, e.g. 30 out of 120 gives 0.25.
            case Type.Rate:    m_value = FloatExtentions.DivideBy(ability.Get(), ability.Basis()); break;
        }

        return true;
    }
}

}
