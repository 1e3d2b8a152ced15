/*
 * Displays one spawn point of a map area: a highlight for card placement, the item or card placed
 * there with its grade frame, and a button that reports clicks. The owning area calls init once,
 * then setPlacementMode, setMapEditMode and update as events arrive. update reads the position
 * info for this area and index and picks what to show from its object type. Scale follows edit
 * mode, using the zoom values in OADGlobals.mapManager.
 */
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    public class MapSpawnPoint : ZENMETORContainerBase
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("카드 배치 가능 표시")]
            public GameObject highlight;

            [Tooltip("배치된 카드 항목")]
            public GameObject cardItem;

            [Tooltip("배치된 카드 항목 Sprite")]
            public UISprite cardItemSprite;

            [Tooltip("등급 표시")]
            public UISprite UISprite_Grade;

            [Tooltip("버튼")]
            public UIButton button;

            public UIAtlas itemAtlas;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        private int areaIndex = -1;
        private int spawnPointIndex = -1;
        /// <summary>
        /// Starts true so that the setPlacementMode(false) call in init really hides the highlight
        /// instead of returning on the equality check.
        /// </summary>
        private bool highlightVisible = true;

        void Start()
        {
            EventDelegate.Set(uiElements.button.onClick, () =>
            {
                // Clicks before init, while either index is -1, are ignored. Only the spawn point
                // index is passed on.
                if (!isValid()) return;
                Singleton<DataManager>.Instance.oad.mapManager.spawnPointClicked(spawnPointIndex);
            });
        }

        private bool isValid()
        {
            if (areaIndex == -1 || spawnPointIndex == -1) return false;
            return true;
        }

        public void init(int areaIndex, int spawnPointIndex)
        {
            this.areaIndex = areaIndex;
            this.spawnPointIndex = spawnPointIndex;
            // Button names include both indices, so area 1, point 3 gives oad_map_spawn_point_1_3.
            uiElements.button.name = string.Format("oad_map_spawn_point_{0}_{1}", areaIndex, spawnPointIndex);

            setPlacementMode(false);
            // Snaps to the zoom-out scale without a tween.
            zoom(false, false);
            update();
        }

        private void resetCardItem()
        {
            uiElements.cardItem.SetActive(false);
            uiElements.cardItemSprite.spriteName = string.Empty;
            setGrade(0);
        }

		public void setPlacementMode(bool value)
        {
            // Returning on an unchanged value keeps the highlight tweeners from replaying on every
            // call.
            if (value == highlightVisible)
                return;

            highlightVisible = value;

            uiElements.highlight.SetActive(highlightVisible);

            if(highlightVisible)
            {
                uiElements.highlight.transform.ReplayTweeners();
            }
        }

        /// <summary>
        /// Returns true when an item icon or card image is shown, and false after clearing the
        /// slot. A null position info, an objectID of 0 or less, a missing table row, or any object
        /// type other than 1, 2 or 3 clears it. Type 1 uses the Master table icon; types 2 and 3
        /// use the OadCardTable image and star grade.
        /// </summary>
        public bool update()
        {
            AccountOadMapArea.PositionInfo positionInfo = Singleton<DataManager>.Instance.oad.mapManager.getPositionInfo(areaIndex, spawnPointIndex);

            string iconImageName = null;
            string changeImageName = null;
            int grade = 0;
            
            if (positionInfo != null && positionInfo.objectID > 0)
            {
                // 무기나 캐릭터 장착;
                if (positionInfo.objectType == 1)
                {
                    // 무기나 캐릭터 아이콘 표시
                    Coma.Data.Master masteTable = Coma.Data.Master.Get(positionInfo.objectID);
                    if (masteTable != null)
                    {
                        iconImageName = masteTable.icon;
                    }
                }
                // 기본 카드 장착
                else if (positionInfo.objectType == 2)
                {
                    OadCardTable oadCardTable = OadCardTable.Get(positionInfo.objectID);
                    if(oadCardTable != null)
                    {
                        changeImageName = oadCardTable.cardImage;
                        grade = oadCardTable.starGrade;
                    }
                }
                // 변신 카드 장착
                else if (positionInfo.objectType == 3)
                {
                    OadCardTable oadCardTable = OadCardTable.Get(positionInfo.objectID);
                    if (oadCardTable != null)
                    {
                        changeImageName = oadCardTable.cardImage;
                        grade = oadCardTable.starGrade;
                    }
                }
            }

            // 장착 아이콘이 있을 경우
            if (!string.IsNullOrEmpty(iconImageName))
            {
                uiElements.cardItem.SetActive(true);
                uiElements.cardItemSprite.atlas = uiElements.itemAtlas;
                // Path.GetFileName keeps only the part after the last directory separator, so
                // folder/name gives name, and that name is looked up in itemAtlas.
                uiElements.cardItemSprite.spriteName = Path.GetFileName(iconImageName);
                // grade is still 0 on this path, because the type 1 branch sets none.
                setGrade(grade);
                return true;
            }

            // 장착 변신 이미지가 있을 경우
            if (!string.IsNullOrEmpty(changeImageName))
            {
                uiElements.cardItem.SetActive(true);
                // Card images use the shared card atlas set by the OAD scene, and the name is used
                // unchanged.
                uiElements.cardItemSprite.atlas = OADGlobals.UIAtlas_OADCard;
                uiElements.cardItemSprite.spriteName = changeImageName;
                setGrade(grade);
                return true;
            }

            resetCardItem();
            return false;
        }

        private void setGrade(int grade)
        {
            uiElements.UISprite_Grade.spriteName = OADGlobals.getItemBackgroundSpriteNameByGrade(grade);
        }

        /// <summary>
        /// The click button exists only in edit mode, and the point scales with a tween when its
        /// area's edit state changes.
        /// </summary>
        public void setMapEditMode(bool mapEditMode)
        {
            uiElements.button.gameObject.SetActive(mapEditMode);
            zoom(mapEditMode);
        }

        /// <summary>
        /// Targets zoomInSpawnPointScale or zoomOutSpawnPointScale on all three axes, so a scale of
        /// 1.5 gives (1.5, 1.5, 1.5). Without a tween, the scale is set at once.
        /// </summary>
        private void zoom(bool zoomIn, bool useTween = true)
        {
            Vector3 v3 = Vector3.one;
            float time = 0;
            iTween.EaseType easeType = iTween.EaseType.linear;
            
            if (zoomIn)
            {
                v3 = Vector3.one * OADGlobals.mapManager.zoomInSpawnPointScale;
                time = OADGlobals.mapManager.zoomInTime;
                easeType = OADGlobals.mapManager.zoomInEaseType;
            }
            else
            {
                v3 = Vector3.one * OADGlobals.mapManager.zoomOutSpawnPointScale;
                time = OADGlobals.mapManager.zoomOutTime;
                easeType = OADGlobals.mapManager.zoomOutEaseType;
            }

            if (useTween)
            {
                iTween.ScaleTo(gameObject, iTween.Hash(
                    "scale", v3,
                    "time", time,
                    "easetype", easeType));
            }
            else
            {
                transform.localScale = v3;
            }
        }
    }
}
