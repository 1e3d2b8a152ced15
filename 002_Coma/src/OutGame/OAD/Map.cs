using Coma.Data;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// OAD 맵
    /// </summary>
    public class Map : ZENMETORContainerBase
    {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #region 유니티 콜백 그리고 초기화

        /// <summary>
        /// The map always has exactly three areas, so Array_MapArea needs at least three entries in
        /// order. Each area receives its index.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < 3; ++i)
            {
                uiElements.Array_MapArea[i].init(i);
            }

            EventManager.Add<UILogicEvent.OAD_MapAreaEditingStart>((UILogicEvent.OAD_MapAreaEditingStart e) => {
                // The index comes from the map manager at event time and must be within 0 to 2.
                startEditing(DataManager.Instance.oad.mapManager.editAreaIndex);
            });
            EventManager.Add<UILogicEvent.OAD_MapAreaEditingEnd>((UILogicEvent.OAD_MapAreaEditingEnd e) => {
                endEditing();
            });
        }

        #endregion

        #region 구역 편집 시작/종료 처리

        /// <summary>
        /// 구역 편집 시작
        /// </summary>
        /// <param name="index"> 선택된 구역 </param>
        private void startEditing(int index)
        {
            zoomIn(uiElements.Array_MapArea[index].gameObject);
        }

        /// <summary>
        /// 구역 편집 종료
        /// </summary>
        private void endEditing()
        {
            zoomOut();
        }

        /// <summary>
        /// 확대하기
        /// </summary>
        /// <param name="targetGameObject"> 참조 게임오브젝트 </param>
        private void zoomIn(GameObject targetGameObject)
        {
            // The map zooms on the area's local position, so that area ends up centred.
            zoom(targetGameObject.transform.localPosition, OADGlobals.mapManager.zoomInMapScale,
                OADGlobals.mapManager.zoomInTime, OADGlobals.mapManager.zoomInEaseType);
        }

        /// <summary>
        /// 축소하기
        /// </summary>
        private void zoomOut()
        {
            // Scale 1 undoes the zoom-in scale.
            zoom(Vector3.one, 1, OADGlobals.mapManager.zoomOutTime, OADGlobals.mapManager.zoomOutEaseType);
        }

        /// <summary>
        /// 줌(확대, 축소)
        /// </summary>
        /// <param name="targetPosition"> 목표 위치값 </param>
        /// <param name="scale"> 목표 확대배율 </param>
        /// <param name="time"> iTween 용 시간값 </param>
        /// <param name="easeType"> iTween 용 이지타입 </param>
        private void zoom(Vector3 targetPosition, float scale, float time, iTween.EaseType easeType)
        {
            // The offset is negated and multiplied by scale so the target point lands on the
            // parent's origin. For example, target (100, 50) at scale 2 moves the map to (-200,
            // -100).
            iTween.MoveTo(gameObject, iTween.Hash("position", -targetPosition * scale, "islocal", true, "time", time, "easetype", easeType));
            // Move and scale share time and easing so they finish together; different values would
            // make the target drift during the zoom.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * scale, "time", time, "easetype", easeType));
        }

        #endregion

        /// <summary>
        /// UI 요소들
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("MapArea (순서대로 3개)")]
            public MapArea[] Array_MapArea;
            [Tooltip("맵 이미지")]
            public UITexture UITexture_Map;
        }
    }
}
