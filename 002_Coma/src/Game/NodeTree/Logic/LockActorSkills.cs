/*
 * Locks or unlocks skills on every targeted Character through its phases, either all of them or
 * only the one at index, according to the locked input. Targets that are not Characters, or that
 * have no phases, are skipped.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクタースキルを使用可能にするか
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class LockActorSkills : Action
{
    public enum Skill
    {
        All = 0,
        Index,
    }

    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    public Skill skill;
    [ValueInput(typeof(IValue<Number >))][ValueVisible("skill", Skill.Index)] public NodeInputNumber index;
    [ValueInput(typeof(IValue<bool >))] public NodeInputBool locked;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
        RegisterNodeInput(index);
        RegisterNodeInput(locked);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var list    = targets.ToValues<Actor>();
        // The index is read even in All mode, where it goes unused.
        var index   = this.index.value;
        var on      = locked.value;

        for (int i = 0; i < list.Count; i++)
        {
            var character = list[i] as Character;
            if (character != null && character.phases != null)
            {
                if (skill == Skill.All)
                {
                    character.phases.LockSkills(on);
                }
                else
                {
                    // Example: with locked true, Index mode calls LockSkill(index, true) and
                    // leaves the other skills as they are.
                    character.phases.LockSkill(index, on);
                }
            }
        }
        return true;
    }
}


}
