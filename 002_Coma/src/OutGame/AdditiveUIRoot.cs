/*
 * Decides on Awake whether this prefab is being added onto a running scene or is the scene root
 * itself. In the added case, additiveUIActualRoot moves under the scene root, its scale is reset,
 * this wrapper object is destroyed at once, and the actual root is initialized with true.
 * Otherwise it is initialized in place with false.
 */
using UnityEngine;
using Coma.Data;

namespace Coma.OutGame
{
    public class AdditiveUIRoot : MonoBehaviour
    {
        [SerializeField, Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary> UI 요소들 </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("화면에 추가될 AdditiveUIActualRoot")]
            public AdditiveUIActualRoot additiveUIActualRoot;
        }

        void Awake()
        {
            bool isAdditiveUI = false;
            var sceneRoot = UIManager.GetSceneRoot().gameObject;
            // A scene root that carries an AdditiveUIRoot leaves the actual root where it is and
            // keeps isAdditiveUI false.
            if (sceneRoot.GetComponent<AdditiveUIRoot>() != null)
                sceneRoot = null;

            // 씬에 추가되는 경우
            if (sceneRoot)
            {
                isAdditiveUI = true;
                uiElements.additiveUIActualRoot.transform.SetParent(sceneRoot.transform);
                uiElements.additiveUIActualRoot.transform.localScale = Vector3.one;
                uiElements.additiveUIActualRoot.transform.localPosition = Vector3.one;
                Object.DestroyImmediate(gameObject);
            }

            // 독립된 prefab 인 경우
            uiElements.additiveUIActualRoot.initialize(isAdditiveUI);
        }
    }
}
