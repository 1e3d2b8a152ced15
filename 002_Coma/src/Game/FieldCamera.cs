/*
 * Drives the field camera through a camera blend. SetTrack starts a new blend onto a track over
 * the given time. Target and shake requests are forwarded to the current track, and LateUpdate
 * moves the camera toward the track's pose every frame. Until SetTrack has been called, SetTarget
 * only stores the target, and AddTarget, Shake0 and LateUpdate do nothing.
 */
using UnityEngine;

namespace Coma.Game
{
    public class FieldCamera : MonoBehaviour
    {
        #region ATTRIBUTES

        public GameObject target;

        public float distanceLimit;

        public Event.CameraShake[] shakePreset;

        public float traceRate = 0.05f;

        public float zoom = 1;
        #endregion

        /// <summary>
        /// The field's camera director: the camera follows the current track, blending into a new
        /// track over the time it is set with.
        /// </summary>
        private Test.CameraBlend blend;

        public Test.CameraTrack GetTrack()
        {
            return blend != null ? blend.track : null;
        }

        public void SetTrack(Test.CameraTrack track, float time = 0f)
        {
            blend = new Test.CameraBlend() { track = track, time = time };
        }

        public void SetTarget(GameObject target, float weight)
        {
            this.target = target;
            if (blend != null)
                blend.track.SetTarget(target, weight);
        }

        public void AddTarget(GameObject target, float weight)
        {
            if (blend != null)
                blend.track.AddTarget(target, weight);
        }

        /// <summary>
        /// Shakes the camera with the preset at index.
        /// </summary>
        public void Shake0(Actor owner, uint index)
        {
            // The index is unsigned, so this single upper-bound check keeps it inside shakePreset.
            // An out-of-range index, or a missing preset array, is ignored.
            if (blend != null && shakePreset != null && index < shakePreset.Length)
                blend.track.AddAction(new Test.CameraShakeAction0(shakePreset[index].duration, shakePreset[index].magnitude));
        }

        private void LateUpdate()
        {
            if (blend == null || camera == null)
                return;

            blend.Update(Time.deltaTime);
            // Vector3.Lerp and Quaternion.Lerp clamp blend.unit to 0..1. A unit of 1 snaps the
            // camera onto the track's pose. A unit of 0.5 moves it halfway there on this frame.
            camera.transform.position = Vector3.Lerp(camera.transform.position, blend.track.position, blend.unit);
            camera.transform.rotation = Quaternion.Lerp(camera.transform.rotation, blend.track.rotation, blend.unit);
        }
    }
}
