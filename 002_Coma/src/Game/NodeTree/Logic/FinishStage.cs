/*
 * Ends the stage by finding the scene's Stage and calling DoFinish with Win for Success or Lose
 * for Fail, plus the view actor in a one-element array. When no Stage exists nothing happens. A
 * null view actor is still put into the array.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// ステージを終わらせる
/// </summary>
[Serializable]
[NodeCategory("Game")]
public class FinishStage : Action
{
    public enum Clear
    {
        Success,
        Fail,
    }

    public Clear clear;
    [ValueInput(typeof(IValue<Actor >))] public NodeInput view;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(view);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        // Success maps to Win, and every other value maps to Lose.
        var result = (Coma.Data.UIStageResult)(clear == Clear.Success ? Coma.Data.UIStageResult.Win : Coma.Data.UIStageResult.Lose);
        var actor  = view.ToValue<Actor>();

        var stage = GameObject.FindObjectOfType<Stage>();
        if (stage != null)
        {
            stage.DoFinish(result, new Actor[] { actor });
        }

        return true;
    }
}

}
