/*
 * Base for the field element lists. Each subclass keeps authored Elements that have a position, an
 * angle, and a prefab and caption of their own. Each list also has an id, which Get uses to find
 * the component in the scene, and editor display settings.
 */
namespace Coma.Game
{
    public abstract class FieldElements : UnityEngine.MonoBehaviour
    {
        public string id;
        public EditorAttributes editorAttributes;

        protected FieldElements()
        {
        }

        [System.Serializable]
        public abstract class Element
        {
            public UnityEngine.Vector3 position;
            public float angle;
            public abstract PrefabID prefab { get; }
            public abstract string caption { get; }
        }

        [System.Serializable]
        public class EditorAttributes
        {
            public bool visible = true;
            public float size = 1;
            public UnityEngine.Color handleColor = UnityEngine.Color.gray;
            public UnityEngine.Color arrowColor = UnityEngine.Color.gray;
            public UnityEngine.Color textColor = UnityEngine.Color.gray;
        }

        /// <summary>
        /// Scans every component of type T that FindObjectsOfType returns, which leaves out
        /// inactive objects. It returns the first component whose id equals the given one by string
        /// equality, or null when none match. The cost grows with the number of such components in
        /// the scene on every call.
        /// </summary>
        public static T Get<T>(string id) where T : FieldElements
        {
            T[] fieldElements = UnityEngine.Object.FindObjectsOfType<T>();
            if (fieldElements == null) return null;

            for (int i = 0; i < fieldElements.Length; ++i)
            {
                T element = fieldElements[i];

                if (element != null)
                {
                    if (element.id == id) return element;
                }
            }

            return null;
        }
    }
}
