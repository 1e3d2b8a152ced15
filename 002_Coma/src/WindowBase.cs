/*
 * Tracks objects through weak references and provides logging. References<T> records each Unit
 * built while the application is playing, together with its owner. Collect sorts those records
 * into dead ones and orphaned ones. Logger routes each message, by its type, to a capped in-memory
 * list, to Unity's console, or to both, adding prefixes and indentation. Console wraps one static
 * Logger shared by all callers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace Coma {
public class References<T> {
    public class Unit {
        /// <summary>
        /// Registration happens in the constructor, so every Unit built during play is recorded
        /// without an explicit call.
        /// </summary>
        public Unit(object owner) { References<T>.Register(owner, this); }
    }
    public class Element {
        private WeakReference owner;
        private WeakReference reference;
        public Element(object owner, Unit target) { this.owner = new WeakReference(owner); this.reference = new WeakReference(target); }
        /// <summary>
        /// The extra Equals(null) check also treats destroyed Unity objects as gone, since they
        /// compare equal to null while still referenced.
        /// </summary>
        public bool owned { get { return owner.Target != null && !owner.Target.Equals(null); } }
        public bool alive { get { return reference.Target != null && !reference.Target.Equals(null); } }
        public T instance { get { return (T)reference.Target; } }
    }
    protected static int createCount = 0, deleteCount = 0;
    protected static List<Element> elements = new List<Element>(), garbages = new List<Element>();

    public static void Register(object owner, Unit target) {
        if(!Application.isPlaying) return;
        if(target == null) return;
        createCount++;
        elements.Add(new Element(owner, target));
    }
    public static void Collect() {
        for(int i = 0; i < elements.Count; i++) {
            // RemoveAt shifts the following element into index i, so i-- keeps the loop from
            // skipping it.
            if(!elements[i].alive) { deleteCount++; elements.RemoveAt(i--); }
            else if(!elements[i].owned) { garbages.Add(elements[i]); elements.RemoveAt(i--); }
        }
        for(int i = 0; i < garbages.Count; i++) {
            if(!garbages[i].alive) { deleteCount++; garbages.RemoveAt(i--); }
        }
    }
}

public class Logger {
    public enum Type { Log, Warning, Error }
    public class Line { public Type type; public string text; }
    private const int IndentSize = 2;
    public List<Line> lines;
    public int maxLines = 300;
    /// <summary>
    /// All false by default, so nothing is stored until enabled. Indexes follow the order of Type:
    /// Log, Warning, Error.
    /// </summary>
    public bool[] outputStack = new bool[3];
    /// <summary>
    /// Log messages never reach Unity even if enabled here, because the Log case below writes
    /// nothing.
    /// </summary>
    public bool[] outputUnity = new bool[3] { false, true, true };
    private string stackPrefix, unityPrefix, indentPrefix;
    private int indent;
    public Logger() { }
    public Logger(string stackPrefix, string unityPrefix) { this.stackPrefix = stackPrefix; this.unityPrefix = unityPrefix; }
    public void Log(string text) { Output(Type.Log, text); }
    public void Log(string format, params object[] args) { Output(Type.Log, string.Format(format, args)); }
    public void Warning(string text) { Output(Type.Warning, text); }
    public void Warning(string format, params object[] args) { Output(Type.Warning, string.Format(format, args)); }
    public void Error(string text) { Output(Type.Error, text); }
    public void Error(string format, params object[] args) { Output(Type.Error, string.Format(format, args)); }
    /// <summary>
    /// Indent must stay at zero or above, since a negative count makes the string constructor
    /// throw.
    /// </summary>
    public void IndentUp() { this.indent++; this.indentPrefix = new string(' ', IndentSize * indent); }
    public void IndentDown() { this.indent--; this.indentPrefix = new string(' ', IndentSize * indent); }
    public void Clear() { if(lines != null) lines.Clear(); }
    private void Output(Type type, string text) {
        int type_num = (int)type;
        if(outputStack[type_num]) {
            if(lines == null) lines = new List<Line>();
            // Null prefixes, as left by the parameterless constructor, format as empty text.
            string message = string.Format("{0}{1}{2}", stackPrefix, this.indentPrefix, text);
            lines.Add(new Line { type = type, text = message });
            // The oldest line is dropped once the list exceeds maxLines. With 300, the 301st
            // message removes the first.
            if(lines.Count > maxLines) lines.RemoveAt(0);
        }
        if(outputUnity[type_num]) {
            string message = string.Format("{0}{1}{2}", unityPrefix, this.indentPrefix, text);
            switch(type) {
                case Type.Log: break;
                case Type.Warning: UnityEngine.Debug.LogWarning(message); break;
                case Type.Error: UnityEngine.Debug.LogError(message); break;
            }
        }
    }
}


public class Console {
    /// <summary>
    /// Throwaway base Console instances supply the prefixes, so both are always empty here, even if
    /// a subclass overrides them.
    /// </summary>
    public static Logger logger = new Logger(new Console().prefix, new Console().unityPrefix);
    protected virtual string prefix { get { return string.Empty; } }
    protected virtual string unityPrefix { get { return string.Empty; } }
    public static void Log(string text) { logger.Log(text); }
    public static void Log(string format, params object[] args) { logger.Log(format, args); }
    public static void Warning(string text) { logger.Warning(text); }
    public static void Warning(string format, params object[] args) { logger.Warning(format, args); }
    public static void Error(string text) { logger.Error(text); }
    public static void Error(string format, params object[] args) { logger.Error(format, args); }
    public static void IndentUp() { logger.IndentUp(); }
    public static void IndentDown() { logger.IndentDown(); }
}
}
