/*
 * Runs a behaviour tree as Unity coroutines: one main process started from this root's next link,
 * plus any number of standalone sub-processes. Start launches the main run at once or on the first
 * GameStart event, depending on start. Each pass walks the chain through next, stops at a node
 * whose Execute returns false or at a Selector, and waits for TimeAction coroutines. It then waits
 * interval seconds and begins again from the head, looping until stopped. Update drops finished
 * sub-processes and, with end set to OnTreeFinish, clears a finished main process and unregisters
 * this GameObject's triggers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Coma.Game.NodeTree.Behaviour
{

/// <summary>
/// ルートクラス
/// </summary>
[Serializable]
[NodeConnect(NodeConnectType.Next)]
public class Root : Coma.Game.NodeTree.Root
{
    /// <summary>
    /// ツリーの開始条件
    /// </summary>
    public enum TreeStart
    {
        /// <summary>手動</summary>
        Manual = 0,

        /// <summary>開始するとき</summary>
        OnMonoStart = 1000,

        /// <summary>ゲーム開始時</summary>
        OnGameStart = 2000,
    }

    /// <summary>
    /// ツリーの終了条件
    /// </summary>
    public enum TreeEnd
    {
        /// <summary>手動</summary>
        Manual = 0,

        /// <summary>ツリー終了後</summary>
        OnTreeFinish = 1000,
    }

    /// <summary>
    /// Pairs the Unity coroutine handle with its Enumerator wrapper; playing reads the wrapper, so
    /// a process with no enumerator counts as not playing.
    /// </summary>
    private class Process
    {
        public Coroutine     coroutine;
        public Enumerator    enumerator;

        public bool playing
        {
            get
            {
                return enumerator != null ? enumerator.playing : false;
            }
        }
    }
    
    /// <summary>ツリー開始条件</summary>
    public TreeStart start;

    /// <summary>ツリー終了条件</summary>
    public TreeEnd end = TreeEnd.OnTreeFinish;

    /// <summary>実行間隔(秒)</summary>
    public float interval = 0.1f;

    /// <summary>
    /// Set by Execute and cleared when the main process finishes or is terminated; Update only
    /// tears down the main process while this is true.
    /// </summary>
    private bool    execute;
    // メインプロセス
    private Process main;
    // サブプロセス
    private List<Process> subs;
 
    /// <summary>動作中か</summary>
    public bool playing
    {
        get
        {
            return main != null ? main.playing : false;
        }
    }

    //=====================================================
    // mono
    //=====================================================

    // Start mono
    private void Start()
    {
        switch (start)
        {
            case TreeStart.OnMonoStart: Execute();    break;
            case TreeStart.OnGameStart: EventManager.Add<Coma.Game.Event.GameStart>(OnGameStart); break;
        }
    }
 
    // Update mono
    private void Update() 
    {
        // A main process started by ExecuteRootReplace does not set execute, so without an earlier
        // Execute this block never clears it.
        if (main != null && end == TreeEnd.OnTreeFinish && execute && !playing)
        {
            main = null;
            execute = false;

            foreach (var trigger in GetComponents<Trigger>())
            {
                EventManager.Remove(trigger);
            }
        }

        if (subs != null)
        {
            for (int i = 0; i < subs.Count; i++)
            {
                var sub = subs[i];
                if (sub != null && !sub.playing)
                {
                    // The i-- makes up for RemoveAt shifting later entries down one place, so no
                    // process is skipped.
                    subs.RemoveAt(i--);
                }
            }

            // Going back to null lets ExecuteStandalone create a fresh list on its next call.
            if (subs.Count == 0) subs = null;
        }
    }

    //=====================================================
    // interface
    //=====================================================

    /// <summary>
    /// 実行の準備
    /// </summary>
    public override bool Execute()
    {
        execute = true;

        // Triggers get OnReady before the coroutine starts, so they are prepared before the first
        // node runs.
        var triggers = GetComponents<Trigger>();
        for (int i = 0; i < triggers.Length; i++)
        {
            triggers[i].OnReady();
        }
        
        main             = new Process();
        // The chain starts at the node linked from this root's next.
        main.enumerator  = new Enumerator(Run(next));
        main.coroutine   = StartCoroutine(main.enumerator);

        return true;
    }

    /// <summary>
    /// スタンドアロンでの実行
    /// </summary>
    public override void ExecuteStandalone(Branch node)
    {
        // A null node is ignored, and subs is left untouched.
        if (node == null) return;

        if (subs == null)
        {
            subs = new List<Process>();
        }

        var proc    = new Process();
        proc.enumerator  = new Enumerator(Run(node));
        proc.coroutine   = StartCoroutine(proc.enumerator);

        subs.Add(proc);
    }
    
    /// <summary>
    /// 入れ替えを伴った実行
    /// </summary>
    public override void ExecuteRootReplace(Branch node)
    {
        if (node == null) return;

        // The old main run is stopped both as a Unity coroutine and through its Enumerator before
        // it is replaced; execute keeps its current value.
        if (main != null && main.enumerator != null)
        {
            StopCoroutine(main.enumerator);
            main.enumerator.Stop();
        }

        main             = new Process();
        main.enumerator  = new Enumerator(Run(node));
        main.coroutine   = StartCoroutine(main.enumerator);
    }

    /// <summary>
    /// 実行コルチーン
    /// </summary>
    private IEnumerator Run(Branch next)
    {
        // The loop never exits on its own; only StopCoroutine or the Enumerator's Stop ends it.
        while (true)
        {
            var node = next;
            // A false Execute or any Selector ends the pass early, and the next pass starts again
            // from the head.
            while (node != null)
            {
                // 途中で中断するか
                if (!node.Execute() || 
                    node is Selector)
                {
                    break;
                }

                // 時間をかける行動か
                if (node is TimeAction)
                {
                    var action = node as TimeAction;
                    // The chain pauses here until the action's own coroutine completes.
                    yield return StartCoroutine(action.ExecuteEnumerator());
                }

                node = node.next;
            }

            // With the default 0.1 the coroutine waits 0.1 seconds between passes; an interval of
            // 0 or less waits only one frame.
            if (interval > 0.0f)
            {
                yield return new WaitForSeconds(interval);
            }
            else
            {
                yield return 0;
            }
        }
    }

    /// <summary>
    /// 停止
    /// </summary>
    public override void Terminate()
    {
        // Only a tree still playing is dropped here; its coroutine is stopped first.
        if (main != null && execute && playing)
        {
            StopCoroutine(main.enumerator);
            main.enumerator.Stop();
            main = null;
            execute = false;
        }

        // Sub-processes only get Enumerator.Stop, with no StopCoroutine, and then the whole list
        // is dropped.
        if (subs != null)
        {
            for (int i = 0; i < subs.Count; i++)
            {
                var sub = subs[i];
                if (sub != null && sub.playing && sub.enumerator != null)
                {
                    sub.enumerator.Stop();
                }
            }
            subs = null;
        }

        // Triggers are unregistered even when no tree was playing.
        var triggers = GetComponents<Trigger>();
        for (int i = 0; i < triggers.Length; i++)
        {
            EventManager.Remove(triggers[i]);
        }
    }

    /// <summary>
    /// Calls Reset on every Node component on this GameObject except the root itself; running
    /// processes keep going.
    /// </summary>
    public override void Restart()
    {
        var nodes = GetComponents<Node>();

        // リセット対象
        for (int i = 0; i < nodes.Length; i++)
        {
            var node = nodes[i];
            if (node != this)
            {
                node.Reset();
            }
        }
    }

    //=====================================================
    // event
    //=====================================================

    /// ゲーム開始時
    private void OnGameStart(Coma.Game.Event.GameStart data)
    {
        // Unsubscribing first makes the tree start only once, even if GameStart is sent again.
        EventManager.Remove<Coma.Game.Event.GameStart>(OnGameStart);

        Execute();
    }

    //=====================================================
    // mono
    //=====================================================

    private void OnDestroy()
    {
        // Unregisters this root and every Trigger on the GameObject from EventManager when the
        // object is destroyed.
        EventManager.Remove(this);
     
        foreach (var trigger in GetComponents<Trigger>())
        {
            EventManager.Remove(trigger);
        }
    }
}

}
