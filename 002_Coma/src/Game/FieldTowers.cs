/*
 * Lists tower placements on a field, together with an autoSpawn switch. Each element names a tower
 * prefab, a camp (Enemies by default), a field ID, grade, flags, level, group, logic and star
 * count, on top of the base position and angle. White size-1 editor handles are set, and the
 * caption is the tower's name or null.
 */
namespace Coma.Game
{
    public sealed class FieldTowers : FieldElements
    {
        public Element[] elements;
        public bool autoSpawn = true;

        private FieldTowers()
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
            public Actor.Camp camp = Actor.Camp.Enemies;
            public TowerPrefab actor;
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
