using UnityEngine;

namespace Coma.Game
{
    public class FieldCamera : MonoBehaviour
    {
        #region ATTRIBUTES

        /// <summary>
        /// Only fields are shown here; the values are used by whatever drives the camera.
        /// </summary>
        public GameObject target;

        public float distanceLimit;

        public Event.CameraShake[] shakePreset;

        /// <summary>
        /// Fraction used for tracing the target each step; smaller follows more slowly.
        /// </summary>
        public float traceRate = 0.05f;

        public float zoom = 1;
        #endregion
    }
}
