/*
 * Pairs targets with transforms by index and copies each transform's position, rotation and scale
 * onto the matching actor. Extra entries on the longer list are ignored; for example, 3 actors and
 * 2 transforms move only the first two. With ignoreNavMesh set, the position goes through the
 * actor's NavMeshAgent.Warp, and an actor without an agent keeps its position but still takes the
 * rotation and scale. Otherwise the position is written straight to the transform.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;

namespace Coma.Game.NodeTree.Logic
{
/// <summary>
/// アクターを移動する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class MoveActors : Action
{
    [ValueInput(typeof(IValue<Actor >))] public NodeInput targets;
    /// <summary>
    /// The two attributes let this input take either Transform or Actor sources.
    /// </summary>
    [ValueInput(typeof(IValue<Transform >))]
    [ValueInput(typeof(IValue<Actor >))] public NodeInput transforms;
    public bool ignoreNavMesh;

    //--------------------------------

    private void Awake()
    {
        RegisterNodeInput(targets);
        RegisterNodeInput(transforms);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;

        var actors      = targets.ToValues<Actor>();
        var transforms  = this.transforms.ToValues<Transform>();
        // The smaller count bounds the loop, so neither list is indexed past its end.
        int count       = Mathf.Min(actors.Count, transforms.Count);
        for (int i = 0; i < count; i++)
        {
            var actor = actors[i];
            var tr    = transforms[i];
            if (actor != null && tr != null)
            {
                if (ignoreNavMesh)
                {
                    var nav = actor.GetComponent<UnityEngine.NavMeshAgent>();
                    if (nav != null)
                    {
                        nav.Warp(tr.position);
                    }
                }
                else
                {
                    actor.transform.position = tr.position;
                }
                // Rotation and scale are applied whichever way the position was set.
                actor.transform.rotation = tr.rotation;
                actor.transform.localScale = tr.scale;
            }
        }
        return true;
    }
}

}
