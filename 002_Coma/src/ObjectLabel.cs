/*
 * Keeps a UI label over a world object. Each frame it projects the target position plus offset
 * into the main camera's viewport. It shows or hides the label's children when that point enters
 * or leaves the view. It then moves the label to the same viewport point of the NGUI camera.
 * Subclasses react to visibility changes through OnChangedLabelVisible.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma
{
    public class ObjectLabel : MonoBehaviour
    {
        public Transform								target;
        public Vector3 									offset;

        private Transform								_transform;
        private bool									_visible;

        
        protected virtual void Awake()
        {
            _transform = transform;
        }

        protected virtual void Start()
        {
            if (target != null)
            {
                // Starts hidden; the first Update that finds the target in view shows it, because
                // _visible then differs.
                SetLabelVisible(false);
            }
            else
            {
                // Without a target the label is deactivated, so Update, which reads target, does
                // not run.
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnDestroy()
        {
            EventManager.Remove(this);
        }

        private void SetLabelVisible(bool val)
        {
			_visible = val;

            for (int i = 0; i < _transform.childCount; i++)
            {
                Transform child = _transform.GetChild(i);
                // Only the children are toggled, so this component stays active and Update keeps
                // tracking.
                child.gameObject.SetActive(val);
            }

            OnChangedLabelVisible();
        }

        protected bool GetLabelVisible()
        {
            return _visible;
        }

        protected virtual void OnChangedLabelVisible()
        {

        }

        protected virtual void Update()
        {
            if(Camera.main == null)
            {
                return;
            }

            Vector3 pos = Camera.main.WorldToViewportPoint(target.position + offset);

            // z > 0 rejects points behind the camera; x and y must be strictly inside 0 to 1, so x
            // = 1.0 at the right edge counts as hidden.
            bool visible = target.gameObject.activeSelf && pos.z > 0 && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;

            // 라벨 비가시화된것이 앞에서 범위로 인하여 표시되지안는것인지 위 visible변수로 확인
            if (_visible != visible)
            {
                SetLabelVisible(visible);
            }

            if (visible)
            {
                Camera cam = SceneBase.currentScene.nguiCamera.GetComponent<Camera>();
                
                transform.position = cam.ViewportToWorldPoint(pos);

                pos = _transform.localPosition;
                // Floors the local position to whole units, e.g. 12.7 becomes 12, and z is reset
                // to 0.
                pos.x = Mathf.FloorToInt(pos.x);
                pos.y = Mathf.FloorToInt(pos.y);
                pos.z = 0;

                _transform.localPosition = pos;
            }
        }
        
    }
}
