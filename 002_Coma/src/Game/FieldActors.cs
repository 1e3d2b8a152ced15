/*
 * Holds the spawn list for actors placed on a field, together with the autoSpawn and autoPlay
 * switches. Each Element adds a camp (Enemies by default), an actor prefab, field ID, grade,
 * flags, level, group, logic and star count to the position and angle of the shared base element.
 * The private constructor replaces the base's empty editor settings with white handle, arrow and
 * text colours at size 1. The caption is the actor's name, or null when no actor is set.
 */
using UnityEngine;

namespace Coma.Game
{
    public sealed class FieldActors : FieldElements
    {
        public Element[] elements;
        public bool autoSpawn = true;
        public bool autoPlay = true;

        private FieldActors()
        {
            this.editorAttributes = new EditorAttributes();
            this.editorAttributes.size = 1;
            this.editorAttributes.handleColor = Color.white;
            this.editorAttributes.arrowColor = Color.white;
            this.editorAttributes.textColor = Color.white;
        }

        [System.Serializable]
        public class Element : FieldElements.Element
        {
            public Actor.Camp camp = Actor.Camp.Enemies;
            public ActorPrefab actor;
            public override PrefabID prefab { get { return this.actor; } }
            public override string caption { get { return this.actor != null ? this.actor.name : null; } }
            public string fieldID;
            public Actor.Grade grade = Actor.Grade.Creep;
            public Actor.Flags flags;
            public int level;
            public int group;
            public string logic;
            public int stars = 1;
        }
    }
}
