/*
 * Keeps a shadow object under its GameObject flattened onto a fixed ground height and scaled by
 * how high the owner is. Start creates the shadow from shadowObject or a loaded prefab, parents it
 * and records its starting rotation and scale. Update then restores that rotation every frame. It
 * either snaps the shadow to the owner, or pins its world Y to offsetY while keeping it centred in
 * X and Z and rescaling it through scaleCurve.
 */
using UnityEngine;

namespace Coma
{
    public class SimpleShadow : MonoBehaviour 
	{
        public float scale = 2.5f;
        public GameObject shadowObject;
        public float minHeight = 0;
        public float maxHeight = 5;
        public float offsetY = 0.01f;
        public AnimationCurve scaleCurve;
        public bool ignoreGround = false;

        GameObject shadow;
        Quaternion _defaultRot;
        Vector3 _groundPosition;
        Vector3 _shadowScale;

        void Start()
        {
            if (shadowObject == null)
            {
                shadow = ResourceManager.InstantiatePrefab("Actor/SimpleShadow");
                shadow.transform.parent = this.transform;
                shadow.transform.position = this.transform.position;
            }
            else
            {
                shadow = Instantiate(shadowObject) as GameObject;
                shadow.transform.parent = this.transform;
                shadow.transform.position = this.transform.position;
            }

            shadow.name = "SimpleShadow";
            _shadowScale = new Vector3(scale, scale, scale);
            shadow.transform.localPosition = Vector3.zero;
            shadow.transform.localScale = _shadowScale;
            // This is stored as a world rotation so that Update can undo any rotation inherited
            // from the parent.
            _defaultRot = shadow.transform.rotation;
        }

        void Update()
        {	
            shadow.transform.rotation = _defaultRot;

            if(ignoreGround)
            {
                // Setting the world position and then the local position to zero leaves the shadow
                // at the owner's origin.
                shadow.transform.position = Vector3.zero;
                shadow.transform.localPosition = Vector3.zero;
            }else
            {
                _groundPosition = shadow.transform.position;
                _groundPosition.y = offsetY;
                shadow.transform.position = _groundPosition;

                float tempScale;
                // When both heights are zero, or the curve has no keys, the shadow keeps its base
                // scale.
                if((minHeight == maxHeight && minHeight == 0)||scaleCurve.length <= 0)
                    tempScale = 1;
                else
                    tempScale = scaleCurve.Evaluate(1 - Mathf.Clamp(transform.position.y, minHeight, maxHeight) / (maxHeight - minHeight));
                // Example: with minHeight 0, maxHeight 5 and the owner at y 2, the curve input is
                // 1 - 2/5 = 0.6. The curve result is then multiplied by scale, which defaults to
                // 2.5.
                tempScale *= scale;
                _shadowScale.x = tempScale;
                _shadowScale.y = tempScale;
                _shadowScale.z = tempScale;

                Vector3 tempPos = shadow.transform.localPosition;
                tempPos.x = 0;
                tempPos.z = 0;
                shadow.transform.localPosition = tempPos;
            }
            // _shadowScale is only recomputed in the ground branch, so with ignoreGround the scale
            // from Start is kept.
            shadow.transform.localScale = _shadowScale;
        }
    }

}
