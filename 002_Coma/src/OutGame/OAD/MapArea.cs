/*
 * Shows one numbered area of the map with a select button, a fading background, and the card spawn
 * points it builds from placeholder objects. Setup needs both Unity's Start and a call to
 * init(areaIndex). initSpawnPoints only runs fully once both have happened, whichever comes last,
 * and only then sets creationComplete, which every update method checks. Events about area
 * editing, card placement and map data are routed to update methods. These compare the global
 * editing state with this area's index and push the result down to each SpawnPointData, which
 * drives its MapSpawnPoint. Background alpha goes through AlphaUtil, either set at once or tweened
 * by iTween.
 */
using Coma.Data;
using Coma.Data.OAD;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    public class MapArea : ZENMETORContainerBase
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트")]
            public UILabel UILabel_Text;

            [Tooltip("선택 버튼")]
            public UIButton UIButton_Select;

            [Tooltip("영역 표시")]
            public GameObject GameObject_Area;

            /// <summary>
            /// Placeholders whose local positions seed the spawn points. Each one is destroyed once
            /// its spawn point is placed, and its array index becomes the spawn point index.
            /// </summary>
            [Tooltip("스폰 포인트 목록 (순서대로)")]
            public GameObject[] Array_SpawnPoint;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// Pairs a created spawn point with its area and index, and keeps the map edit flag so it
        /// can be reapplied after each data refresh.
        /// </summary>
        private class SpawnPointData
        {
            private GameObject spawnPoint;
            private MapSpawnPoint mapSpawnPoint;

            private bool hasData;
            private bool mapEditMode;
            private int areaIndex = -1;
            private int spawnPointIndex = -1;

            /// <summary>
            /// Initializes the MapSpawnPoint, copies the placeholder's local position onto the new
            /// object, then destroys the placeholder. The copied value is local, so it is relative
            /// to the new object's parent, which initSpawnPoints makes this area's GameObject.
            /// </summary>
            public SpawnPointData(int areaIndex, int spawnPointIndex, GameObject gameObjectForSpawnPointPosition, GameObject spawnPoint)
            {
                this.areaIndex = areaIndex;
                this.spawnPointIndex = spawnPointIndex;
                this.spawnPoint = spawnPoint;

                this.mapSpawnPoint = spawnPoint.GetComponent<MapSpawnPoint>();
                this.mapSpawnPoint.init(areaIndex, spawnPointIndex);

                spawnPoint.transform.localPosition = gameObjectForSpawnPointPosition.transform.localPosition;
                // GameObject.Destroy is deferred to the end of the frame, so the placeholder still
                // exists briefly after this line.
                GameObject.Destroy(gameObjectForSpawnPointPosition);

                updateScreen();
            }

            public void setMapEditMode(bool bEditMode)
            {
                this.mapEditMode = bEditMode;
                updateScreen();
            }

            public void setPlacementMode(bool bPlacementMode)
            {
                this.mapSpawnPoint.setPlacementMode(bPlacementMode);
            }

            /// <summary>
            /// MapSpawnPoint.update returns whether an icon or card image is now shown; the edit
            /// mode is reapplied afterwards.
            /// </summary>
            public void update()
            {
                this.hasData = this.mapSpawnPoint.update();
                updateScreen();
            }

            private void updateScreen()
            {
                this.mapSpawnPoint.setMapEditMode(this.mapEditMode);
            }
        }

        /// <summary>
        /// Reads and writes the alpha of whichever supported component the target has. The
        /// component is looked up on first access and then cached for good.
        /// </summary>
        private class AlphaUtil
        {
            private GameObject target;

            public AlphaUtil(GameObject target)
            {
                this.target = target;
            }

            private bool mCached;
            private UIRect mRect;
            private Material mMat;
            private SpriteRenderer mSr;

            /// <summary>
            /// The getter returns 1 when no supported component was found, and in that case the
            /// setter does nothing.
            /// </summary>
            public float value
            {
                get
                {
                    if (!mCached) cache();
                    if (mRect != null) return mRect.alpha;
                    if (mSr != null) return mSr.color.a;
                    return (mMat != null) ? mMat.color.a : 1.0f;
                }
                set
                {
                    if (!mCached) cache();

                    if (mRect != null)
                    {
                        mRect.alpha = value;
                    }
                    else if (mSr != null)
                    {
                        Color c = mSr.color;
                        c.a = value;
                        mSr.color = c;
                    }
                    else if (mMat != null)
                    {
                        Color c = mMat.color;
                        c.a = value;
                        mMat.color = c;
                    }
                }
            }

            /// <summary>
            /// Lookup order is a UIRect on the target, then a SpriteRenderer, then a Renderer's
            /// material, and last a UIRect in children when none of the earlier ones exists. When
            /// both a UIRect and a SpriteRenderer exist, the UIRect is used by both getter and
            /// setter.
            /// </summary>
            void cache()
            {
                mCached = true;
                mRect = target.GetComponent<UIRect>();
                mSr = target.GetComponent<SpriteRenderer>();

                if (mRect == null && mSr == null)
                {
                    var tr = target.GetComponent<Renderer>();
                    if (tr != null) mMat = tr.material;

                    if (mMat == null)
                    {
                        mRect = target.GetComponentInChildren<UIRect>();
                    }
                }
            }
        }

        /// <summary>
        /// Null until initSpawnPoints runs. Loops over it are reached only through methods that
        /// first check creationComplete.
        /// </summary>
        private List<SpawnPointData> spawnPointDataList;
        private bool startCompleted;
        private bool creationComplete;

        private bool mapEditModeGlobal;
        private bool mapEditModeThisArea;

        private bool cardPlacementMode;
        private AlphaUtil alphaUtil;

        /// <summary>
        /// Stays -1 until init is called; the select button and initSpawnPoints do nothing while it
        /// is -1.
        /// </summary>
        private int areaIndex = -1;

        /// <summary>
        /// AlphaUtil must exist before initSpawnPoints, because the forced edit-mode update inside
        /// it sets the background alpha.
        /// </summary>
        void Start()
        {
            EventDelegate.Set(uiElements.UIButton_Select.onClick, () =>
            {
                if (areaIndex == -1) return;
                Singleton<DataManager>.Instance.oad.mapManager.startAreaEditing(areaIndex);
            });

            EventManager.Add<OAD_MapDataChanged>(e =>
            {
                updateSpawnPoints();
            });

            EventManager.Add<OAD_MapAreaEditingStart>(e =>
            {
                updateMapEditMode();
            });

            EventManager.Add<OAD_MapAreaEditingEnd>(e =>
            {
                updateMapEditMode();
            });

            EventManager.Add<OAD_CardPlacementStart>(e =>
            {
                updateCardPlacementMode();
            });

            EventManager.Add<OAD_CardPlacementEnd>(e =>
            {
                updateCardPlacementMode();
            });

            EventManager.Add<OAD_CardPlacementChanged>(e =>
            {
                updateSpawnPoints();
            });

            alphaUtil = new AlphaUtil(uiElements.GameObject_Area);
            startCompleted = true;
            initSpawnPoints();
        }

        private void initSpawnPoints()
        {
            if (!startCompleted) return;
            if (areaIndex == -1) return;

            spawnPointDataList = new List<SpawnPointData>();

            for (int x = 0, nMax = uiElements.Array_SpawnPoint.Length; x < nMax; ++x)
            {
                // Instantiates the shared prefab set by the OAD scene's Awake as a child of this
                // area, one per placeholder.
                var spawnPoint = NGUITools.AddChild(gameObject, OADGlobals.mapSpawnPointPrefab);
                var data = new SpawnPointData(areaIndex, x, uiElements.Array_SpawnPoint[x], spawnPoint);
                
                spawnPointDataList.Add(data);
            }

            // Set before the forced updates below, because those updates return early without it.
            creationComplete = true;

            // forceUpdate bypasses the unchanged-value checks, so the button, label, background
            // and each spawn point get an initial state even when the computed flags equal the
            // field defaults. In this pass the background alpha is set without a tween.
            updateMapEditMode(true);
            updateCardPlacementMode(true);
            updateSpawnPoints();
        }

        /// <summary>
        /// Names the select button from the index, so area 2 becomes oad_map_area_2. The label
        /// shows the 1-based number, so area 0 reads as 1.
        /// </summary>
        public void init(int areaIndex)
        {
            this.areaIndex = areaIndex;

            uiElements.UIButton_Select.name = string.Format("oad_map_area_{0}", areaIndex);
            ZENMETORTextUtil.localize(uiElements.UILabel_Text, "UI.OAD.Map.Area", areaIndex + 1);

            initSpawnPoints();
        }

        /// <summary>
        /// This area counts as edited only when editing is on globally and the edited index equals
        /// areaIndex. For example, while area 1 is edited, area 1 gets both flags true and areas 0
        /// and 2 get only the global flag.
        /// </summary>
        private void updateMapEditMode(bool forceUpdate = false)
        {
            if (!creationComplete) return;

            bool globalMapEditMode = Singleton<DataManager>.Instance.oad.mapManager.areaEditingMode;
            bool mapEditModeThisArea = false;
            if(globalMapEditMode && areaIndex == Singleton<DataManager>.Instance.oad.mapManager.editAreaIndex)
            {
                mapEditModeThisArea = true;
            }

            setMapEditModeGlobal(globalMapEditMode, forceUpdate);
            setMapEditModeThisArea(mapEditModeThisArea, forceUpdate);
        }

        private void setMapEditModeGlobal(bool value, bool forceUpdate)
        {
            if (!forceUpdate && value == mapEditModeGlobal)
                return;

            mapEditModeGlobal = value;
            // The select button of every area is hidden while any area is being edited.
            uiElements.UIButton_Select.gameObject.SetActive(!mapEditModeGlobal);
        }

        private void setMapEditModeThisArea(bool value, bool forceUpdate)
        {
            if (!forceUpdate && value == mapEditModeThisArea)
                return;

            mapEditModeThisArea = value;
            uiElements.UILabel_Text.gameObject.SetActive(!mapEditModeThisArea);

            // 배경 Alpha 조정;
            setVisibleArea(!mapEditModeThisArea, !forceUpdate);

            for(int x=0, nMax=spawnPointDataList.Count;x<nMax;++x)
            {
                spawnPointDataList[x].setMapEditMode(mapEditModeThisArea);
            }
        }

        /// <summary>
        /// Visible fades to alpha 1 using the zoom-in time and easing; hidden fades to 0 using the
        /// zoom-out ones. The area being edited therefore has its background faded out.
        /// </summary>
        private void setVisibleArea(bool value, bool useTween)
        {
            float alpha = 0;
            float time = 0;
            iTween.EaseType easeType = iTween.EaseType.linear;
            if (value)
            {
                alpha = 1.0f;
                time = OADGlobals.mapManager.zoomInTime;
                easeType = OADGlobals.mapManager.zoomInEaseType;
            }
            else
            {
                alpha = 0.0f;
                time = OADGlobals.mapManager.zoomOutTime;
                easeType = OADGlobals.mapManager.zoomOutEaseType;
            }

            if (useTween)
            {
                // The tween runs on GameObject_Area, but its updates are sent by name to
                // iTween_onupdate on this GameObject. It starts from the current alpha, so an
                // interrupted fade continues from where it stopped.
                iTween.ValueTo(uiElements.GameObject_Area, iTween.Hash(
                "onupdate", "iTween_onupdate",
                "onupdatetarget", this.gameObject,
                "from", alphaUtil.value,
                "to", alpha,
                "time", time,
                "easetype", easeType));
            }
            else
            {
                alphaUtil.value = alpha;
            }
        }
    
        /// <summary>
        /// Called by iTween through the "onupdate" name given in setVisibleArea, so renaming it
        /// stops the fade from being applied.
        /// </summary>
        public void iTween_onupdate(float alpha)
        {
            alphaUtil.value = alpha;
        }
    
        /// <summary>
        /// Placement is on only for the area being edited while card placement mode is on, and it
        /// is always off during the tutorial.
        /// </summary>
        private void updateCardPlacementMode(bool forceUpdate = false)
        {
            if (!creationComplete) return;

            bool cardPlacementMode = false;
            if (Singleton<DataManager>.Instance.oad.mapManager.areaEditingMode &&
                this.areaIndex == Singleton<DataManager>.Instance.oad.mapManager.editAreaIndex &&
                Singleton<DataManager>.Instance.oad.mapManager.cardPlacementMode)
            {
                cardPlacementMode = true;
            }

            // 튜토리얼이면
            if (OADUtil.isInTutorial())
                cardPlacementMode = false;

            if (!forceUpdate && cardPlacementMode == this.cardPlacementMode)
                return;

            this.cardPlacementMode = cardPlacementMode;

            for (int x = 0, xMax = spawnPointDataList.Count; x < xMax; ++x)
            {
                spawnPointDataList[x].setPlacementMode(this.cardPlacementMode);
            }
        }

        /// <summary>
        /// Re-reads the map data into every spawn point; triggered by map data and card placement
        /// changes.
        /// </summary>
        private void updateSpawnPoints()
        {
            if (!creationComplete) return;

            for (int x=0, nMax=spawnPointDataList.Count;x<nMax;++x)
            {
                spawnPointDataList[x].update();
            }
        }
    }
}
