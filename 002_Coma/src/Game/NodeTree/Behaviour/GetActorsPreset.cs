/*
 * Fills the decorator's value list with actors picked by a preset: the node's own or parent's
 * Actor, that actor's target, the field's players filtered by focus, characters whose owner is
 * that actor, or the field core. Each Execute clears m_values before adding, so the list holds
 * only the latest run's picks. A null single actor or a missing field just yields fewer entries.
 * The player and slave presets share one Add overload that skips nulls and applies the Flags
 * filter.
 */
#pragma warning disable CS0109

using UnityEngine;
using System;
using System.Collections.Generic;

namespace Coma.Game.NodeTree.Behaviour
{

/// <summary>
/// アクターを取得する
/// </summary>
[Serializable]
[NodeCategory("Actor")]
public class GetActorsPreset : Decorators<Actor>
{
    /// <summary>
    /// プリセット
    /// </summary>
    public enum Preset
    {
        /// <summary>オーナ</summary>
        Owner,

        /// <summary>対象</summary>
        Target,

        /// <summary>パーティ</summary>
        Party,

        /// <summary>リーダー</summary>
        Leader,

        /// <summary>フォロワー</summary>
        Followers,

        /// <summary>配下パーティ</summary>
        Slaves,

        /// <summary>コア</summary>
        Core = 9000,
    }

    /// <summary>
    /// 収集フラグ
    /// </summary>
    [Flags]
    private enum Flags
    {
        None,
        /// <summary>
        /// Focused keeps only players whose focused is true and NonFocused only those where it is
        /// false; None keeps every player. Leader uses Focused and Followers uses NonFocused.
        /// </summary>
        Focused    = 1 << 0,
        NonFocused = 1 << 1,
    }
    
    /// <summary>プリセット</summary>
    public Preset preset;

    /// <summary>
    /// 実行
    /// </summary>
    public override bool Execute()
    {
        // When the base check fails, this returns before the Clear below, so m_values keeps
        // whatever the previous run left in it.
        if (!base.Execute()) return false;

        // Clearing first stops actors from an earlier run or an earlier preset from piling up.
        m_values.Clear();

        switch (preset)
        {
            case Preset.Owner:    Add(GetOwner());                        break;
            case Preset.Target:   Add(GetTarget());                       break;
            case Preset.Party:    Add(GetPlayers(), Flags.None);          break;
            case Preset.Leader:   Add(GetPlayers(), Flags.Focused);       break;
            case Preset.Followers:Add(GetPlayers(), Flags.NonFocused);    break;
            case Preset.Slaves:   Add(GetSlaves(), Flags.None);           break;
            case Preset.Core:     Add(GetCore());                         break;
        }
        return true;
    }

    /// <summary>
    /// 取得(オーナ)
    /// </summary>
    private Actor GetOwner()
    {
        // Checks this GameObject first, then only the direct parent; null when neither has an
        // Actor.
        var actor = GetComponent<Actor>();
        if (actor == null && transform.parent != null)
        {
            actor = transform.parent.gameObject.GetComponent<Actor>();
        }
        return actor;
    }

    /// <summary>
    /// 取得(ターゲット)
    /// </summary>
    private Actor GetTarget()
    {
        var actor = GetOwner();
        return actor != null ? actor.target : null;
    }

    /// <summary>
    /// 取得(プレイヤー)
    /// </summary>
    private List<Character> GetPlayers()
    {
        // Builds a new list from the players array.
        return Field.instance != null ? new List<Character>(Field.instance.players.ToArray()) : null;
    }
    
    /// <summary>
    /// 取得(味方)
    /// </summary>
    private List<Character> GetAllies()
    {
        return Field.instance != null ? Field.instance.allies : null;
    }
    /// <summary>
    /// 取得(エネミー)
    /// </summary>
    private List<Character> GetEnemies()
    {
        return Field.instance != null ? Field.instance.enemies : null;
    }
    /// <summary>
    /// 取得
    /// </summary>
    private List<Character> GetNeutrals()
    {
        return Field.instance != null ? Field.instance.neutrals : null;
    }
    /// <summary>
    /// 取得(配下)
    /// </summary>
    private List<Character> GetSlaves()
    {
        // An empty list, not null, comes back when there is no owner.
        var result = new List<Character>();

        var owner = GetOwner();
        if (owner != null)
        {
            for (int i = 0; i < Field.instance.actors.Count; i++)
            {
                // Actors that are not Characters become null through the as-cast and are skipped.
                var actor = Field.instance.actors[i] as Character;
                // オーナーを持っているアクターは配下対象
                if (actor != null && actor.owner == owner)
                {
                    result.Add(actor);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 取得(コア)
    /// </summary>
    private Actor GetCore()
    {
        return Field.instance != null ? Field.instance.core : null;
    }

    /// <summary>
    /// 追加
    /// </summary>
    private void Add(Actor actor)
    {
        ListExtensions.AddSafety(m_values, actor);
    }

    /// <summary>
    /// 追加
    /// </summary>
    private void Add(List<Character> actors, Flags flags)
    {
        // A null list, as returned when Field.instance is missing, adds nothing.
        if (actors == null) return;

        for (int i = 0; i < actors.Count; i++)
        {
            var actor = actors[i];
            if (actor == null) continue;
            // With Flags.Focused an unfocused player hits the first continue; with NonFocused a
            // focused player hits the second; with None neither test fires.
            if (flags.Has(Flags.Focused   ) && !actor.focused) continue;
            if (flags.Has(Flags.NonFocused) &&  actor.focused) continue;

            Add(actor);
        }
    }
}

}
