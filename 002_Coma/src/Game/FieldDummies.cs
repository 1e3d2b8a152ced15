/*
 * Lists bare field markers. Their elements carry only the base position and angle, with no prefab
 * and no caption. The constructor draws them with smaller grey editor handles at size 0.5.
 */
namespace Coma.Game
{
    public sealed class FieldDummies : FieldElements
    {
        public Element[] elements;

        private FieldDummies()
        {
            this.editorAttributes = new EditorAttributes();
            this.editorAttributes.size = 0.5f;
            this.editorAttributes.handleColor = UnityEngine.Color.gray;
            this.editorAttributes.arrowColor = UnityEngine.Color.gray;
            this.editorAttributes.textColor = UnityEngine.Color.gray;
        }

        [System.Serializable]
        public class Element : FieldElements.Element
        {
            public override PrefabID prefab { get { return null; } }
            public override string caption { get { return null; } }
        }
    }
}
