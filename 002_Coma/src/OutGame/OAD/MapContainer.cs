/*
 * Holds the loaded map prefab and moves it when area editing starts and ends. Awake pushes the
 * inspector zoom settings into the shared OADGlobals.mapManager, where map areas and spawn points
 * read them. Start records the center point marker's local position, destroys the marker,
 * subscribes to editing and map change events, and then loads the current map. updateMap clears
 * the load area and adds the prefab for the current map ID, stopping at the first missing piece.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    public class MapContainer : ZENMETORContainerBase
    {        
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("맵 확대 지점")]
            public GameObject GameObject_CenterPoint;

            [Tooltip("맵 로드 영역")]
            public GameObject GameObject_MapLoadArea;

            [Tooltip("줌 인 시간")]
            public float zoomInTime;
            [Tooltip("줌 아웃 시간")]
            public float zoomOutTime;

            [Tooltip("줌 인 Easing 타입")]
            public iTween.EaseType zoomInEaseType;
            [Tooltip("줌 아웃 Easing 타입")]
            public iTween.EaseType zoomOutEaseType;

            [Tooltip("줌 인 맵 스케일 값")]
            public float zoomInMapScale;
            [Tooltip("줌 인 스폰 포인트 스케일 값")]
            public float zoomInSpawnPointScale;
            [Tooltip("줌 아웃 스폰 포인트 스케일 값")]
            public float zoomOutSpawnPointScale;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        private Vector3 centerPosition;
        private bool startCompleted;

        /// <summary>
        /// Until this runs, the zoom values in OADGlobals.mapManager stay at zero.
        /// </summary>
        void Awake()
        {
            OADGlobals.mapManager.setProps(
                uiElements.zoomInTime, 
                uiElements.zoomOutTime,
                uiElements.zoomInEaseType,
                uiElements.zoomOutEaseType,
                uiElements.zoomInMapScale,
                uiElements.zoomInSpawnPointScale,
                uiElements.zoomOutSpawnPointScale); 
        }

        void Start()
        {
            // The marker only supplies a position. DestroyImmediate removes it at once, so later
            // code must not reference it.
            centerPosition = uiElements.GameObject_CenterPoint.transform.localPosition;
            GameObject.DestroyImmediate(uiElements.GameObject_CenterPoint);

            EventManager.Add<OAD_MapAreaEditingStart>(e =>
            {
                zoomIn();
            });

            EventManager.Add<OAD_MapAreaEditingEnd>(e =>
            {
                zoomOut();
            });

            EventManager.Add<OAD_CurrentMapChanged>(e =>
            {
                updateMap();
            });

            // updateMap does nothing until this is set.
            startCompleted = true;
            updateMap();
        }

        private void updateMap()
        {
            if (!startCompleted) return;
            // Children are removed even when a lookup below fails, so an ID of 0 or a missing
            // table row or prefab leaves the area empty.
            uiElements.GameObject_MapLoadArea.transform.RemoveAllChild();

            int mapID = Singleton<DataManager>.Instance.oad.mapManager.getCurrentMapID();
            if (mapID == 0) return;

            OadMapTable oadMapTable = OadMapTable.Get(mapID);
            if (oadMapTable == null) return;

            var prefab = ResourceManager.LoadPrefab(oadMapTable.mapPrefab);
            if (prefab == null) return;

            var go = NGUITools.AddChild(uiElements.GameObject_MapLoadArea, prefab);
            if (go == null) return;

            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.one;
        }

        /// <summary>
        /// Editing moves the whole load area to the recorded center point, relative to its parent.
        /// </summary>
        private void zoomIn()
        {
            zoom(centerPosition, OADGlobals.mapManager.zoomInTime, OADGlobals.mapManager.zoomInEaseType);
        }

        private void zoomOut()
        {
            zoom(Vector3.one, OADGlobals.mapManager.zoomOutTime, OADGlobals.mapManager.zoomOutEaseType);
        }

        /// <summary>
        /// With islocal set to true, iTween.MoveTo tweens localPosition rather than the world
        /// position.
        /// </summary>
        private void zoom(Vector3 v3, float time, iTween.EaseType easeType)
        {
            iTween.MoveTo(uiElements.GameObject_MapLoadArea.gameObject, iTween.Hash(
                "position", v3,
                "islocal", true,
                "time", time,
                "easetype", easeType));
        }
    }
}
