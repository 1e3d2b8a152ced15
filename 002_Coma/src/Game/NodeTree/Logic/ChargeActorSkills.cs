/*
 * Charges skills on every targeted Character through its phases. Full calls the DebugReset
 * methods, and Value adds the value input. Either one covers all skills or only the one at index.
 * ValueVisible shows index and value in the editor only in Index and Value modes, but Awake
 * registers both and Execute reads both on every run.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクタースキルをチャージする
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class ChargeActorSkills : Action
{
    public enum Skill
    {
        All = 0,
        Index,
    }
    
    public enum Charge
    {
        Full = 0,
        Value,
    }

    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    public Skill skill;
    [ValueInput(typeof(IValue<Number >))][ValueVisible("skill", Skill.Index)] public NodeInputNumber index;
    public Charge charge;
    [ValueInput(typeof(IValue<Number >))][ValueVisible("charge", Charge.Value)] public NodeInputNumber value;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
        RegisterNodeInput(index);
        RegisterNodeInput(value);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var list    = targets.ToValues<Actor>();
        // Both inputs are read in every mode; Full with All uses neither of them.
        var index   = this.index.value;
        var value   = this.value.value;

        for (int i = 0; i < list.Count; i++)
        {
            var character = list[i] as Character;
            // Targets without phases are skipped, as are targets that are not Characters.
            if (character != null && character.phases != null)
            {
                // Example: Value with Index calls ChargeSkill(index, value), and Full with All
                // calls DebugResetSkills().
                if (charge == Charge.Full)
                {
                    if (skill == Skill.All)
                    {
                        character.phases.DebugResetSkills();
                    }
                    else
                    {
                        character.phases.DebugResetSkill(index);
                    }
                }
                else
                {
                    if (skill == Skill.All)
                    {
                        character.phases.ChargeSkills(value);
                    }
                    else
                    {
                        character.phases.ChargeSkill(index, value);
                    }
                }
            }
        }
        return true;
    }
}

}
