/*
 * Switches scene through the game manager's UI scene. OutGame calls ChangeScene with a single
 * name/value parameter taken from the inputs. InGame calls ChangeGameScene and passes the stage id
 * under the key "StageID". Both branches first set the static SceneBase.fadeTime to the node's
 * fade time. If uiScene is null nothing happens, but the node still returns true.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{

/// <summary>
/// シーンを変更する
/// </summary>
[Serializable]
[NodeCategory("Scene")]
public class ChangeScene : Action
{
    public enum  Type
    {
        /// <summary>シーン</summary>
        OutGame = 1000,

        /// <summary>ゲーム</summary>
        InGame  = 2000,
    }

    public Type        type;
    [ValueInput(typeof(IValue<string >))] public NodeInputString sceneName;
    [ValueInput(typeof(IValue<string >))] public NodeInputString parameterName;
    [ValueInput(typeof(IValue<string >))] public NodeInputString parameterValue;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber stageID;
    [ValueInput(typeof(IValue<Number >))] public NodeInputNumber fadeTime;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(sceneName);
        RegisterNodeInput(parameterName);
        RegisterNodeInput(parameterValue);
        RegisterNodeInput(stageID);
        RegisterNodeInput(fadeTime);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var sceneName       = this.sceneName.value;
        var parameterName   = this.parameterName.value;
        var parameterValue  = this.parameterValue.value;
        // Both Number inputs are converted: the stage id to int and the fade time to float.
        var stageID         = this.stageID.value.ToInt();
        var fadeTime        = this.fadeTime.value.ToFloat();

        var uiapp           = Coma.Data.GameManager.Instance.uiScene;
        if (uiapp != null)
        {
            switch (type)
            {
            //---------------
            case Type.OutGame:
                // fadeTime is static, so this value stays in place for later scene changes until
                // something else sets it.
                SceneBase.fadeTime = fadeTime;
                uiapp.ChangeScene(sceneName, new SceneParam {
                    { parameterName,  parameterValue },
                });
                break;

            //---------------
            case Type.InGame:
                SceneBase.fadeTime  = fadeTime;
                // InGame ignores parameterName and parameterValue, and OutGame ignores stageID.
                uiapp.ChangeGameScene(true, sceneName, new SceneParam{
                    { "StageID",    stageID },
                });
                break;
            }
        }
        return true;
    }
}

}
