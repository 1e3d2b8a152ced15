/*
 * Lists chest placements on a field, along with a useCount stored beside the list. Each element is
 * an item prefab with a field ID and actor flags, on top of the base position and angle. Editor
 * settings default to cyan at size 1, and the caption is the item's name, or null when no item is
 * set.
 */
namespace Coma.Game
{
    public sealed class FieldChests : FieldElements
    {
        public int useCount;
        public Element[] elements;

        private FieldChests()
        {
            this.editorAttributes = new EditorAttributes();
            this.editorAttributes.size = 1f;
            this.editorAttributes.handleColor = UnityEngine.Color.cyan;
            this.editorAttributes.arrowColor = UnityEngine.Color.cyan;
            this.editorAttributes.textColor = UnityEngine.Color.cyan;
        }

        [System.Serializable]
        public class Element : FieldElements.Element
        {
            public ItemPrefab item;
            public override PrefabID prefab { get { return this.item; } }
            public override string caption { get { return this.item != null ? this.item.name : null; } }
            public string fieldID;
            public Actor.Flags flags;
        }
    }
}
