/*
 * Shows master, monster and tower counts against their limits for the map area being edited. Start
 * sets the titles and zeroed counts, then subscribes updateScreen to placement, my-info and
 * area-editing events. updateScreen refreshes only after Start has finished and while the map
 * manager is in area-editing mode, reading getMapAreaRestrictionValue. Outside editing mode the
 * labels keep their last values.
 */
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// OAD 카드 배치 상황
    /// </summary>
    public class CardPlacementStatus : ZENMETORContainerBase
    {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// [런타임갱신] 시작 완료 여부
        /// </summary>
        private bool startCompleted;

        #region 유니티 콜백 그리고 초기화

        private void Start()
        {
            // Title keys are built from the enum's integer value, one key per map object type.
            ZENMETORTextUtil.localize(uiElements.UILabel_MasterTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Master));
            ZENMETORTextUtil.localize(uiElements.UILabel_MonsterTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Monster));
            ZENMETORTextUtil.localize(uiElements.UILabel_TowerTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Tower));
            // Zero placeholders stay until the first refresh in editing mode.
            OADGlobals.setCountText(uiElements.UILabel_MasterValue, 0, 0, 0);
            OADGlobals.setCountText(uiElements.UILabel_MonsterValue, 0, 0, 0);
            OADGlobals.setCountText(uiElements.UILabel_TowerValue, 0, 0, 0);

            EventManager.Add<UILogicEvent.OAD_CardPlacementChanged>((UILogicEvent.OAD_CardPlacementChanged e) => {
                updateScreen();
            });
            EventManager.Add<UILogicEvent.OAD_CardPlacementStart>((UILogicEvent.OAD_CardPlacementStart e) => {
                updateScreen();
            });
            EventManager.Add<UILogicEvent.OAD_CardPlacementEnd>((UILogicEvent.OAD_CardPlacementEnd e) => {
                updateScreen();
            });
            EventManager.Add<UILogicEvent.OAD_MyInfoUpdated>((UILogicEvent.OAD_MyInfoUpdated e) => {
                updateScreen();
            });

            // Until this flag is set, updateScreen returns at once, so events arriving earlier
            // change nothing.
            startCompleted = true;

            EventManager.Add<UILogicEvent.OAD_MapAreaEditingStart>((UILogicEvent.OAD_MapAreaEditingStart e) => {
                updateScreen();
            });
            EventManager.Add<UILogicEvent.OAD_MapAreaEditingEnd>((UILogicEvent.OAD_MapAreaEditingEnd e) => {
                updateScreen();
            });

            // The initial refresh does anything only if area editing is already active when Start
            // runs.
            updateScreen();
        }

        #endregion

        /// <summary>
        /// 화면 갱신
        /// </summary>
        private void updateScreen()
        {
            // Both conditions must hold; either failing leaves every label as it was.
            if (startCompleted == false || Coma.Data.DataManager.Instance.oad.mapManager.areaEditingMode == false)
            {
                return;
            }

            var restriction = Coma.Data.DataManager.Instance.oad.mapManager.getMapAreaRestrictionValue();

            OADGlobals.setCountText(uiElements.UILabel_MasterValue, restriction.masterCount, restriction.maxMasterCount, 0);
            OADGlobals.setCountText(uiElements.UILabel_MonsterValue, restriction.monsterSpace, restriction.maxMonsterSpace, 0);
            // Only the tower row passes a minimum count; the master and monster rows pass 0.
            OADGlobals.setCountText(uiElements.UILabel_TowerValue, restriction.towerCount, restriction.maxTowerCount, restriction.minTowerCount);
        }

        /// <summary>
        /// UI 요소들
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 마스터 제목")]
            public UILabel UILabel_MasterTitle;
            [Tooltip("텍스트 : 마스터 값")]
            public UILabel UILabel_MasterValue;
            [Tooltip("텍스트 : 몬스터 제목")]
            public UILabel UILabel_MonsterTitle;
            [Tooltip("텍스트 : 몬스터 값")]
            public UILabel UILabel_MonsterValue;
            [Tooltip("텍스트 : 타워 제목")]
            public UILabel UILabel_TowerTitle;
            [Tooltip("텍스트 : 타워 값")]
            public UILabel UILabel_TowerValue;
        }
    }
}
