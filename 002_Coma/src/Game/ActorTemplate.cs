/*
 * Holds a model, animator controller and avatar set in the inspector and copies them onto a
 * costume-change component found under another object, so that object can take on this look.
 */
using UnityEngine;

namespace Coma.Game
{
    public class ActorTemplate : MonoBehaviour
    {
        [System.Serializable]
        public struct TransformAttributes
        {
            public GameObject model;
            public RuntimeAnimatorController controller;
            public Avatar avatar;
        }
        public TransformAttributes transformAttributes;

        public void Replace(GameObject source)
        {
            var component = source.GetComponentInChildren<NodeTree.Logic.ChangeActorCostume>();
            // Without such a component, Replace does nothing.
            if (component != null)
            {
                component.avatar = transformAttributes.avatar;
                component.controller = transformAttributes.controller;
                component.model = transformAttributes.model;
            }
        }
    }
}
