/*
 * Lists trigger areas on a field. Each element has a width and height, an event id that doubles as
 * its caption, a continuity switch and value strings. The editor draws them with grey handles and
 * arrow and green text.
 */
namespace Coma.Game
{
    public sealed class FieldTriggers : FieldElements
    {
        public Element[] elements;

        private FieldTriggers()
        {
            this.editorAttributes = new EditorAttributes();
            this.editorAttributes.size = 1f;
            this.editorAttributes.handleColor = UnityEngine.Color.gray;
            this.editorAttributes.arrowColor = UnityEngine.Color.gray;
            this.editorAttributes.textColor = UnityEngine.Color.green;
        }

        [System.Serializable]
        public class Element : FieldElements.Element
        {
            private const int ValueCount = 4;
            public override PrefabID prefab { get { return null; } }
            public override string caption { get { return this.eventId; } }
            public float width;
            public float height;
            public string eventId;
            /// <summary>
            /// Each new element starts with ValueCount (four) empty value slots.
            /// </summary>
            public string[] values = new string[ValueCount];
            public bool continuity;
        }
    }
}
