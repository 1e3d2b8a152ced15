/*
 * Drives the raid preparation screen. On Start it creates a hidden master-selection popup,
 * registers the previous scene for back navigation, reads the stage id from the scene parameters,
 * and hands control to a helper chosen by the stage's game mode subtype. That helper calls back
 * into the public setters here to fill the boss panel, the start button and the grid of master
 * rows. InitMasterList creates those rows, and the helper later fetches them by index or by
 * GameObject name. OnDestroy forwards to the same helper so it can undo its own setup.
 */
using UnityEngine;
using Coma.Data;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame
{
    public class RaidReady : OutGameScene
    {
        /// <summary>
        /// START and READY only choose the button's localized label; the click handler is passed
        /// separately to SetStartButtonState.
        /// </summary>
        public enum StartButtonState
        {
            START
        ,   READY
        }

        public UITexture        bossFace;
        public SBBUILocalize    bossName;
        public UILabel          bossPowerValue;
        public UIButton         startButton;
        public GameObject       superPeerMark;
        public UIGrid           masterListGrid;
        public GameObject       masterItemPrefab;
        public GameObject       selectMasterPrefab;

        /// <summary>
        /// This is the inspector default. Start overwrites it when the scene parameters carry
        /// "StageID", and the helpers read it through uiRoot.
        /// </summary>
        public int              stageID;

        /// <summary>
        /// Created in Start from selectMasterPrefab; the helpers open it when a row's change button
        /// is pressed. NonSerialized keeps Unity from saving it with the scene.
        /// </summary>
        [System.NonSerialized]
        public SelectMasterPopup selectMasterPopup;

        private RaidReadyImpl   impl;

        #region override(NGUI)

        protected override void Start()
        {
            base.Start();

            //팝업들 추가시키기
            selectMasterPopup = NGUITools.AddChild(gameObject, selectMasterPrefab).GetComponent<SelectMasterPopup>();
            // Closed right after creation so the popup stays hidden until a helper opens it.
            selectMasterPopup.Close();

            //씬 세팅.. 추가
            string prevSceneName = "Lobby";
            SceneParam prevSceneParam = null;
            if (param.Contains("PrevScene"))
            {
                prevSceneName = param.Get<string>("PrevScene");
                if (param.Contains("PrevSceneParam"))
                    prevSceneParam = param.Get<SceneParam>("PrevSceneParam");
            }
            EventManager.Send(new Event.SetCurrentScene(this, prevSceneName, prevSceneParam));

            //플래이에 필요한 데이터 초기화
            if (param.Contains("StageID"))
                stageID = param.Get<int>("StageID");

            // The stage's gameModeSubType picks the helper: Create gives the solo helper for
            // NORMAL and the wifi helper for WIFI.
            ExtraGameModeStage stageInfo = ExtraGameModeStage.Get(stageID);

            impl = RaidReadyImpl.Create((GameModeSubType)stageInfo.gameModeSubType);
            // uiRoot must be set before impl.Start, because the helpers' Start calls back into
            // this scene through it.
            impl.uiRoot = this;
            impl.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Lets the wifi helper drop its room event handlers; the solo helper does nothing
            // here.
            impl.OnDestroy();
        }

        protected override void Update()
        {
            base.Update();
        }

        #endregion

        public void SetVisibleSuperPeerMark(bool visible)
        {
            superPeerMark.SetActive(visible);
        }

        /// <summary>
        /// When the stage id has no entry, the texture, name key and power text are cleared so no
        /// earlier boss stays on screen.
        /// </summary>
        public void SetStageInfo(int stageID)
        {
            ExtraGameModeStage stageInfo = ExtraGameModeStage.Get(stageID);
            if (stageInfo != null)
            {
                bossFace.transform.SetNGUITexture(stageInfo.bossImage);
                bossName.Key = stageInfo.bossName;
                bossPowerValue.text = stageInfo.bossPower.ToString();
            }
            else
            {
                bossFace.mainTexture = null;
                bossName.Key = string.Empty;
                bossPowerValue.text = string.Empty;
            }
        }

        public void SetStartButtonState(StartButtonState state, EventDelegate eventHandler)
        {
            // Clearing before Add keeps exactly one handler, so a repeated call replaces the click
            // action instead of stacking a second one.
            startButton.onClick.Clear();
            startButton.onClick.Add(eventHandler);

            switch (state)
            {
                case StartButtonState.START:
                    startButton.localizeButton("UI.Raid.StartButton");
                    break;

                case StartButtonState.READY:
                    startButton.localizeButton("UI.Raid.ReadyButton");
                    break;
            }
        }

        public void SetStartButtonEnable(bool enable)
        {
            // Toggles only the UIButton component; the button object stays visible.
            startButton.enabled = enable;
        }

        /// <summary>
        /// Existing rows are removed and count new ones are created, each reset with Clear.
        /// Reposition then lays them out. GetMasterItem indexes these rows in creation order.
        /// </summary>
        public void InitMasterList(int count)
        {
            masterListGrid.transform.RemoveAllChild();
            for (var childCount = 0; childCount < count; childCount++)
            {
                GameObject go = NGUITools.AddChild(masterListGrid.gameObject, masterItemPrefab);
                RaidReadyMasterItem item = go.GetComponent<RaidReadyMasterItem>();
                item.Clear();
            }
            masterListGrid.Reposition();
        }

        public RaidReadyMasterItem GetMasterItem(int index)
        {
            Transform trans = masterListGrid.GetChild(index);
            return trans != null ? trans.GetComponent<RaidReadyMasterItem>() : null;
        }

        public RaidReadyMasterItem FindMasterItem(string guid)
        {
            // Matches on GameObject name, which the wifi helper sets to each player's guid. Gives
            // null when no row has that name.
            Transform trans = masterListGrid.GetChildList().Find((transform) => transform.name == guid);
            return trans != null ? trans.GetComponent<RaidReadyMasterItem>() : null;
        }

        public void RemoveMasterItem(RaidReadyMasterItem item)
        {
            if (item == null)
                return;

            // The row is taken out of the grid's child list first, because Destroy only takes
            // effect at the end of the frame and a lookup made in the meantime would still find
            // it.
            masterListGrid.RemoveChild(item.transform);
            Destroy(item.gameObject);
        }
    }
}
