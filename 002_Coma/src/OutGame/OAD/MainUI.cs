/*
 * Drives the main screen: buttons for my info, rewards, store, battle, trial and help, map object
 * counts, healing item remaining time, and a slide-out while a map area is edited. Initialize
 * records the resting x position, and Start wires the buttons, fills the static labels, does a
 * first full refresh and subscribes to data and editing events. Update refreshes the time label
 * about once a second. The reward and battle buttons are never shown together: whichever applies
 * replaces the other.
 */
using System.Collections.Generic;
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// 메인 화면
    /// </summary>
    public class MainUI : ZENMETORContainerBase
    {
        /// <summary>
        /// UI 요소들
        /// </summary>
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// [런타임갱신] UI 숨김 시작 위치값 x
        /// </summary>
        private float origX;

        /// <summary>
        /// [런타임갱신] 등록 시간
        /// </summary>
        private float regTime = float.MinValue;

        /// <summary>
        /// Created on the first store click and reused on later clicks.
        /// </summary>
        private StorePopup storePopup;

        #region 컨테이너 초기화

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="isAdditiveUI"> 추가 UI 여부 </param>
        public override void Initialize(bool isAdditiveUI = false)
        {
            // show(true) returns to this x and show(false) offsets from it; if Initialize is never
            // called it keeps its default 0.
            origX = transform.localPosition.x;
        }

        #endregion

        #region 유니티 콜백 그리고 초기화

        private void Start()
        {
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_MyInfo, "UI.Common.MyInfo");
            EventDelegate.Set(uiElements.UIButton_MyInfo.onClick, () => {
                EventManager.Send(new UILogicEvent.OAD_OpenMyInfo());
            });

            ZENMETORTextUtil.localizeButton(uiElements.UIButton_GetReward, "UI.Common.RewardGet");
            EventDelegate.Set(uiElements.UIButton_GetReward.onClick, () => {
                DataManager.Instance.oad.myInfo.receiveRewardIfPossible();
            });

            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Store, "Glossary.Common.Shop");
            EventDelegate.Set(uiElements.UIButton_Store.onClick, () => {
                // The popup is instantiated once, as a child of the current scene's root object,
                // and the same instance is shown each time.
                if( storePopup == null )
                {
                    storePopup = NGUITools.AddChild( SceneBase.currentScene.gameObject, uiElements.storePopupPrefab ).GetComponent< StorePopup >();
                }

                storePopup.Show( ShopType.OAD );
            });

            GameResourceType costType;
            int costValue;
            // The cost comes out as a resource type and an amount: the amount fills the label, and
            // the type picks the label color and icon.
            OADGlobals.getMatchingCost(out costType, out costValue);
            uiElements.UILabel_MatchingCost.text = ZENMETORTextUtil.currencyFormat(costValue);
            uiElements.UILabel_MatchingCost.color = UISetting.GetResourceColor(costType);
            uiElements.UISprite_MatchingCost.spriteName = UISetting.GetResourceIcon(costType);

            ZENMETORTextUtil.localize(uiElements.UILabel_MatchingTitle, "UI.OAD.Button.StartBattle");
            EventDelegate.Set(uiElements.UIButton_Battle.onClick, () => {
                EventManager.Send(new UILogicEvent.OAD_StartMatching(false));
            });

            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Test, "UI.OAD.Button.StartTrial");
            EventDelegate.Set(uiElements.UIButton_Test.onClick, () => {
                startTestMode();
            });

            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Help, "Glossary.Help");
            EventDelegate.Set(uiElements.UIButton_Help.onClick, () => {
                EventManager.Send(new UILogicEvent.OAD_OpenHelp());
            });

            ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.OAD.Main.Title");
            ZENMETORTextUtil.localize(uiElements.UILabel_MasterTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Master));
            ZENMETORTextUtil.localize(uiElements.UILabel_MonsterTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Monster));
            ZENMETORTextUtil.localize(uiElements.UILabel_TowerTitle, string.Format("UI.OAD.MapObject.{0}", (int)CommonDataClass.OadMapObjectType.Tower));

            ZENMETORTextUtil.localize(uiElements.UILabel_HealingTitle, string.Format("UI.OAD.Item.{0}", (int)CommonDataClass.OadItemType.Healing));

            // Both global values are cast to int and padded to two digits, e.g. 9 becomes "09".
            ZENMETORTextUtil.localize(uiElements.UILabel_OpenTime, "UI.OAD.Main.OpenTime",
                ((int)GlobalValueTable.Get(4002).valueNum).ToString("D2"), ((int)GlobalValueTable.Get(4003).valueNum).ToString("D2"));

            // This fills every value once; later changes arrive through the events below and
            // through Update.
            updateAllTexts();

            EventManager.Add<UILogicEvent.OAD_MyInfoUpdated>((UILogicEvent.OAD_MyInfoUpdated e) => {
                updateMyInfo();
            });
            EventManager.Add<UILogicEvent.OAD_MapDataChanged>((UILogicEvent.OAD_MapDataChanged e) => {
                updateTextMapData();
            });
            EventManager.Add<UILogicEvent.OAD_MapAreaEditingStart>((UILogicEvent.OAD_MapAreaEditingStart e) => {
                show(false);
            });
            EventManager.Add<UILogicEvent.OAD_MapAreaEditingEnd>((UILogicEvent.OAD_MapAreaEditingEnd e) => {
                show(true);
            });
        }

        #endregion

        #region 프레임워크 콜백

        private void Update()
        {
            // regTime starts at float.MinValue, so the first frame always refreshes. After that
            // refreshes are at least one second apart, e.g. a refresh at 5.3s means the next one
            // happens at 6.3s or later.
            if( Time.time - regTime >= 1.0f )
            {
                regTime = Time.time;
                updateTextTime();
            }
        }

        #endregion

        #region 텍스트 갱신

        private void updateAllTexts()
        {
            updateMyInfo();
            updateTextMapData();
            updateTextTime();
        }

        private void updateMyInfo()
        {
            // Unreceived rewards hide the battle button and show the reward button; otherwise the
            // reverse.
            bool showRewardButton = DataManager.Instance.oad.myInfo.hasUnreceivedReward();
            uiElements.UIButton_GetReward.gameObject.SetActive(showRewardButton);
            uiElements.UIButton_Battle.gameObject.SetActive(!showRewardButton);
        }

        private void updateTextMapData()
        {
            // This reads the restriction values for the whole map, not the per-area values used
            // during area editing.
            Coma.Data.OAD.MapData.MapRestrictionValues restriction = DataManager.Instance.oad.mapManager.getMapRestrictionValue();

            OADGlobals.setCountText(uiElements.UILabel_MasterValue, restriction.masterCount, restriction.maxMasterCount, 0);
            OADGlobals.setCountText(uiElements.UILabel_MonsterValue, restriction.monsterSpace, restriction.maxMonsterSpace, 0);
            OADGlobals.setCountText(uiElements.UILabel_TowerValue, restriction.towerCount, restriction.maxTowerCount, restriction.minTowerCount);
        }

        private void updateTextTime()
        {
            // Shows time left until the healing item expires, with the localized "none" text
            // passed as the fallback.
            uiElements.UILabel_HealingValue.text = ZENMETORTextUtil.calculateRemainTime(DataManager.Instance.oad.myInfo.getItemExpireDate(OadItemType.Healing),
                ZENMETORTextUtil.TimeFormat.None, Localization.Get("UI.Common.None"));
        }

        #endregion

        #region 메인 UI 숨기기

        /// <summary>
        /// Hiding slides the screen by hideMoveX using the zoom-in timing, and showing slides it
        /// back using the zoom-out timing. These are the same settings the map zoom uses, so both
        /// animations run together.
        /// </summary>
        private void show(bool visible)
        {
            float x = 0;
            float time = 0;
            iTween.EaseType easeType = iTween.EaseType.linear;

            if (visible)
            {
                x = origX;
                time = OADGlobals.mapManager.zoomOutTime;
                easeType = OADGlobals.mapManager.zoomOutEaseType;
            }
            else
            {
                x = origX + uiElements.hideMoveX;
                time = OADGlobals.mapManager.zoomInTime;
                easeType = OADGlobals.mapManager.zoomInEaseType;
            }

            // Only the local x is tweened, so y and z stay where they are.
            iTween.MoveTo(gameObject, iTween.Hash("x", x, "islocal", true, "time", time, "easetype", easeType));
        }

        #endregion

        #region 체험하기

        /// <summary>
        /// Each step returns silently on failure. Own data is loaded as the opponent, then its map,
        /// map table and matching stage are resolved, then the battle is started. GameManager is
        /// touched only once every check has passed.
        /// </summary>
        private void startTestMode()
        {
            if (DataManager.Instance.oad.opponentInfo.setMyDataForOADTestMode() == false)
            {
                return;
            }

            AccountOadMap map = DataManager.Instance.oad.opponentInfo.getMap();
            if (map == null)
            {
                return;
            }

            OadMapTable mapTable = OadMapTable.Get(map.mapID);
            if (mapTable == null)
            {
                return;
            }

            // Looks for an OAD-mode stage whose ID equals the map table's mapIndex, e.g. mapIndex
            // 3 needs the OAD stage with ID 3.
            StageTable stageTable = StageTable.Find((StageTable x) => { return x.modeType == (int)GameModeType.OAD && x.ID == mapTable.mapIndex; });
            if (stageTable == null)
            {
                return;
            }

            if (DataManager.Instance.oad.gameManager.startBattle(true) == false)
            {
                return;
            }

            // The GameManager is cleared first, then given the stage ID and a new list built from
            // the current slots, and only then is test mode started.
            GameManager.Instance.Clear();
            GameManager.Instance.stage_id = stageTable.ID;
            GameManager.Instance.SetDefaultData(new List<int>(DataManager.Instance.GetSlots()));

            GameManager.Instance.oad_startTestMode();
        }

        #endregion

        #region UI 요소들

        /// <summary>
        /// UI 요소들
        /// </summary>
        [System.Serializable()]
        public struct UIElements
        {
            [Tooltip("버튼 : 내 정보")]
            public UIButton UIButton_MyInfo;
            [Tooltip("버튼 : 보상 받기")]
            public UIButton UIButton_GetReward;
            [Tooltip("버튼 : 상점")]
            public UIButton UIButton_Store;
            [Tooltip("버튼 : 전투하기")]
            public UIButton UIButton_Battle;
            [Tooltip("텍스트 : 매칭 제목")]
            public UILabel UILabel_MatchingTitle;
            [Tooltip("텍스트 : 매칭 비용")]
            public UILabel UILabel_MatchingCost;
            [Tooltip("텍스트 : 매칭 비용")]
            public UISprite UISprite_MatchingCost;
            [Tooltip("버튼 : 체험하기")]
            public UIButton UIButton_Test;
            [Tooltip("버튼 : 도움말")]
            public UIButton UIButton_Help;
            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;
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
            [Tooltip("텍스트 : 회복의 샘 제목")]
            public UILabel UILabel_HealingTitle;
            [Tooltip("텍스트 : 회복의 샘 값")]
            public UILabel UILabel_HealingValue;
            [Tooltip("텍스트 : 시간 안내")]
            public UILabel UILabel_OpenTime;
            [Tooltip("상점 팝업 프리팹")]
            public GameObject storePopupPrefab;
            /// <summary>
            /// This is added to the resting x captured in Initialize to get the hidden position.
            /// </summary>
            [Tooltip("UI 숨길때 이동할 x 위치값")]
            public float hideMoveX;
        }

        #endregion
    }
}
