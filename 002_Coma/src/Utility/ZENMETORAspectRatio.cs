/*
 * Moves a camera to one of three preset local positions, chosen from the screen aspect ratio when
 * the component wakes. RatioAttributes holds the camera and a list of labelled positions, which
 * defaults to 16:9, 16:10 and 4:3 entries in that order. Awake picks an entry by fixed index, so
 * the list must keep at least three entries in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Utility {
    public class ZENMETORAspectRatio : MonoBehaviour {
        [System.Serializable]
        public class Ratio{
            public string label;
            public Vector3 position;
        }

        [System.Serializable]
        public class RatioAttributes {
            public Camera camera;
            public List<Ratio> ratios;

            public RatioAttributes() {
                var tmpRatios = new List<Ratio>();
                tmpRatios.Add(new Ratio() { label = "16 X 9", position = Vector3.zero });
                tmpRatios.Add(new Ratio() { label = "16 X 10", position = Vector3.zero });
                tmpRatios.Add(new Ratio() { label = "4 X 3", position = Vector3.zero });
                this.ratios = tmpRatios;
            }
        }

        public RatioAttributes ratioAttributes;

        private void Awake() {
            var aspectRatio = 1f;
            if (Camera.main == null) {
                // With no main camera, the aspect is taken from the first camera in
                // Camera.allCameras.
                aspectRatio = Camera.allCameras[0].aspect;
            }

            else {
                aspectRatio = Camera.main.aspect;
            }

            var camera = ratioAttributes.camera;
            if (camera == null) {
                // GetComponentInChildren also checks this GameObject itself before its children.
                camera = transform.GetComponentInChildren<Camera>();
            }

            // For example, 1920x1080 gives about 1.778 and uses entry 0, 1920x1200 gives 1.6 and
            // uses entry 1, and 1024x768 gives about 1.333 and uses entry 2.
            if (aspectRatio >= 1.77) {
                camera.transform.localPosition = ratioAttributes.ratios[0].position;
            }

            else if (aspectRatio >= 1.59) {
                camera.transform.localPosition = ratioAttributes.ratios[1].position;
            }

            else {
                camera.transform.localPosition = ratioAttributes.ratios[2].position;
            }
        }
    }

}
