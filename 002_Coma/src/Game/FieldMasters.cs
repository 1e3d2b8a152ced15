/*
 * Lists master placements on a field. Each element names a master prefab, a camp (Allies by
 * default), a field ID, a regular switch, level, group, logic and star count, on top of the base
 * position and angle. Editor handles, arrow and text are white at size 1.
 */
namespace Coma.Game
{
    public sealed class FieldMasters : FieldElements
    {
        public Element[] elements;

        private FieldMasters()
        {
            this.editorAttributes = new EditorAttributes();
            this.editorAttributes.size = 1;
            this.editorAttributes.handleColor = UnityEngine.Color.white;
            this.editorAttributes.arrowColor = UnityEngine.Color.white;
            this.editorAttributes.textColor = UnityEngine.Color.white;
        }

        [System.Serializable]
        public class Element : FieldElements.Element
        {
            public Actor.Camp camp = Actor.Camp.Allies;
            public MasterPrefab actor;
            public override PrefabID prefab { get { return this.actor; } }
            public override string caption { get { return this.actor != null ? this.actor.name : null; } }
            public string fieldID;
            public bool regular;
            public int level;
            public int group;
            public string logic;
            /// <summary>
            /// This field is not serialized, so it is never saved with the scene. It reads 0 until
            /// runtime code sets it.
            /// </summary>
            [System.NonSerialized]
            public long ownerAUID;
            public int stars = 1;
        }
    }
}
