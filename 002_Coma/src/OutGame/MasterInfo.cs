/*
 * Shows masters either as a type-filtered, sorted scroll list or as a settings panel for one
 * master, with prev/next stepping through the same list. The mode is never switched directly:
 * clicks and scene params call uiLogicManager.masterInfo.selectMaster, and the resulting
 * MasterInfo_SelectedMasterChanged event runs updateBySelectedMaster, which picks the mode through
 * OnSwitchMode. The masters list is shared by the scroll view callbacks and prev/next, and sid is
 * located in it through index. Tutorial focus events set tutorialItem, which decides which list
 * items stay clickable and which one gets focus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.UI.Component;
using Coma.Utility;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame
{
    public class MasterInfo : OutGameScene
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("마스터 선택 팝업 프리팹")] public GameObject Prefab_SelectMasterPopUp;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        public GameObject itemPrefab;
        SelectMasterPopup selectMasterPopup;

        SBBUIScrollView scrollView;
        Transform masterList;

        MasterSetting masterSetting;
        public List<DeployedMaster> deployed = new List<DeployedMaster>();

        int sid;
        MasterType lastToggle;
        List<Master> masters = new List<Master>();

        UIButton prevButton, nextButton;
        bool tutorialReady;
        string tutorialItem = string.Empty;
        
        /// <summary>
        /// Position of sid in the filtered list, or -1 when the current master is not in it; with
        /// -1, OnClickNext jumps to masters[0] and OnClickPrev does nothing.
        /// </summary>
        int index
        {
            get { return masters.FindIndex(x => x.ID == sid); }
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            masterList = transform.Find("MasterList");
            masterSetting = transform.Find("MasterSetting").GetComponent<MasterSetting>();

            if (masterList)
            {
                scrollView = masterList.Find("scrollview").GetComponent<SBBUIScrollView>();
                scrollView.transform.RemoveAllChild();

                scrollView.onInitializeItem = OnInitializeItem;
            }

            prevButton = transform.FindComponent<UIButton>("MasterSetting/info/NextCharacter/prev", true);
            nextButton = transform.FindComponent<UIButton>("MasterSetting/info/NextCharacter/next", true);

            // Activating masterSetting once before hiding it makes Unity run its components'
            // Awake, so Show can be called on it later while it is inactive.
            masterList.gameObject.SetActive(true);
            masterSetting.gameObject.SetActive(true);
            masterSetting.gameObject.SetActive(false);
            
            EquipmentGlobals.sceneName = EquipmentGlobals.SceneName.MasterInfo;
            EquipmentGlobals.selectedTabName = EquipmentGlobals.TabName.Equipment;
        }

        protected override void Start()
        {
            base.Start();

            // A MasterSID param opens straight into settings mode; the list is filtered first so
            // that index and the prev/next buttons have a list to work with.
            if (param.Contains("MasterSID"))
            {
                Filter(lastToggle);

                sid = param.Get<int>("MasterSID");
                changeMasterSettingMode(sid);
            }
            else
            {
                changeMasterListMode();
            }

            EventManager.Add<RefreshMasterList>(OnRefreshMasterList);
            EventManager.Add<SetFocusButton>(OnSetFocusButton);
            
            EventManager.Add<UILogicEvent.MasterInfo_SelectedMasterChanged>(OnSelectedMasterChanged);

            EventManager.Send(new Event.SetCurrentScene(this, "Lobby", null), false);
            
            // The popup is created under the scene root, closed straight away, and handed to every
            // deployed slot.
            var selectMasterPopupObj = NGUITools.AddChild(Coma.Data.UIManager.GetSceneRoot().gameObject, uiElements.Prefab_SelectMasterPopUp);
            selectMasterPopup = selectMasterPopupObj.GetComponent<SelectMasterPopup>();
            selectMasterPopup.Close();

            for (var i = 0; i < deployed.Count; i++)
            {
                deployed[i].init(i, DataManager.Instance.GetMasterSlot(i), selectMasterPopup);
            }
            
            // Applies the current selection explicitly, including one made by selectMaster before
            // the change handler was added above.
            updateBySelectedMaster();
        }

        protected override void Update()
        {
            base.Update();
            Manager.Update(Time.deltaTime);
        }

        void OnEnable()
        {
            tooltipSetting.show = true;
            tooltipSetting.fixedPosition = false;
        }

        void OnInitializeItem(GameObject go, int index)
        {
            var master = masters[index];
            var info = DataManager.Instance.FindMaster(master.ID);

            go.name = master.name;
            go.transform.SetChildActive("alarm", ContentsChecker.newMasters.Exists(e => e == master.ID), true);

            var itemScript = go.GetComponent<MasterListItem>();
            // A costume prefab of "0" or empty always shows the master as not owned, even if the
            // player has it.
            if (master.GetCostumePrefab(true) != "0" && master.GetCostumePrefab(true).Length > 0)
            {
                itemScript.SetMaster(
                    master.ID,
                    info != null,       //캐릭터를 소유하고 있는가?
                    DataManager.Instance.IsDeployedMaster(master.ID),   //덱에 배치되어 있는가?
                    true,
                    master.GetIllust()
                );
            }
            else
            {
                itemScript.SetMaster(
                    master.ID,
                    false,
                    DataManager.Instance.IsDeployedMaster(master.ID),   //덱에 배치되어 있는가?
                    true,
                    master.GetIllust()
                );
            }

            // SetMaster has just enabled the collider; the tutorial rules below may switch it off
            // again, so their order matters.
            var boxCollider = itemScript.GetComponent<BoxCollider>();
            if (tutorialItem.Equals("back") || tutorialItem.Contains("ChangeMasterBtn"))
            {
                boxCollider.enabled = false;
            }
            else if (tutorialItem.Contains("Master."))
            {
                // Only the item whose name (the master's name) equals the tutorial target stays
                // clickable.
                boxCollider.enabled = tutorialItem.Equals(go.gameObject.name);
            }

            // A tutorial target of index plus 1000 focuses that row, e.g. "1002" focuses the third
            // item.
            if ((index + 1000).ToString().Equals(tutorialItem))
            {
                EventManager.Send(new SetFocusButton(SetFocusButton.Type.Set, go.name, true, 0, 0, 0, 0), false);
            }

            // Before any focus event arrives during a tutorial, every item is locked.
            if (tutorialBT != null && tutorialReady == false)
            {
                boxCollider.enabled = false;
            }
        }

        void CheckNewMaster()
        {
            // Clears every category alarm, then relights the one at each new master's type value
            // plus the first button, so button order must match MasterType values.
            var category = masterList.Find("Frame/category");
            if (category != null)
            {
                var buttons = category.GetComponentsInChildren<UIButton>();
                for (var i = 0; i < buttons.Length; ++i)
                {
                    buttons[i].transform.SetChildActive("alarm", false, true);
                }

                if (ContentsChecker.CheckNewMaster())
                {
                    for (var i = 0; i < ContentsChecker.newMasters.Count; ++i)
                    {
                        var master = Master.Get(ContentsChecker.newMasters[i]);
                        if (master != null)
                        {
                            buttons[master.type].transform.SetChildActive("alarm", true, true);
                            buttons[0].transform.SetChildActive("alarm", true, true);
                        }
                    }
                }
            }
        }

        void Filter(MasterType type = MasterType.None)
        {
            lastToggle = type;

            var list = Master.table;

            masters.Clear();
            for (var i = 0; i < list.Count; i++)
            {
                var master = list[i];
                if (type == MasterType.None || type == (MasterType) master.type)
                {
                    masters.Add(master);
                }
            }
            // Orders by deck slot (unslotted -1 becomes 99 and sinks), then owned before unowned,
            // then sort, then ID. E.g. slot 0, slot 2, unslotted owned, unslotted unowned.
            masters.Sort((x, y) =>
            {
                var r = 0;
                {
                    int xslot = DataManager.Instance.GetMasterSlotIndex(x.ID);
                    int yslot = DataManager.Instance.GetMasterSlotIndex(y.ID);

                    if (xslot == -1) xslot = 99;
                    if (yslot == -1) yslot = 99;

                    r = xslot.CompareTo(yslot);
                }
                
                if (r == 0)
                {
                    var xOwn = DataManager.Instance.FindMaster(x.ID) != null;
                    var yOwn = DataManager.Instance.FindMaster(y.ID) != null;
                    // Arguments are reversed so owned (true) sorts before unowned (false): x owned
                    // and y not gives -1.
                    r = yOwn.CompareTo(xOwn);
                }

                if (r == 0) r = x.sort.CompareTo(y.sort);
                if (r == 0) r = x.ID.CompareTo(y.ID);
                return r;
            });

            // Resetting the data count makes the scroll view rebuild items through
            // OnInitializeItem.
            scrollView.SetDataCount(masters.Count);
        }

        void changeMasterListMode()
        {
            // Selecting ID 0 leads updateBySelectedMaster into list mode.
            Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectMaster(0);
        }
        
        void changeMasterSettingMode(int sid)
        {
            Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectMaster(sid);
        }

        void OnSwitchMode(bool isSetting, int sid)
        {
            this.sid = sid;

            masterList.gameObject.SetActive(!isSetting);

            // Opening a master clears its new flag and refreshes rows so its alarm disappears;
            // returning to the list recomputes category alarms instead.
            if (isSetting)
            {
                if (ContentsChecker.newMasters.Exists(e => e == sid))
                {
                    ContentsChecker.newMasters.Remove(sid);
                    scrollView.Refresh(true);
                }
            }
            else
            {
                CheckNewMaster();
            }

            var info = DataManager.Instance.FindMaster(sid);
            // Unowned masters are shown with skin 0.
            masterSetting.Show(isSetting, sid, info != null ? info.c_skin : 0);

            // Buttons follow index within the filtered list, so with index -1 prev is disabled and
            // next stays enabled on a non-empty list.
            prevButton.isEnabled = 0 < index;
            nextButton.isEnabled = index < masters.Count - 1;
        }

        public void OnClickPrev()
        {
            if (isWaiting)
            {
                return;
            }

            var c = index - 1;
            if (0 <= c && c < masters.Count)
            {
                Singleton<SoundManager>.Instance.StopAllSFX();
                changeMasterSettingMode(masters[c].ID);
            }
        }

        public void OnClickNext()
        {
            if (isWaiting)
            {
                return;
            }

            var c = index + 1;
            if (0 <= c && c < masters.Count)
            {
                Singleton<SoundManager>.Instance.StopAllSFX();
                changeMasterSettingMode(masters[c].ID);
            }
        }

        public void OnFilter()
        {
            // Toggles report both being turned off and on; acting only on the one turned on
            // filters once. The toggle's object name must parse as a MasterType.
            if (UIToggle.current.value)
            {
                Filter(UIToggle.current.name.ToEnum<MasterType>());
            }
        }

        public void OnTrainingGround()
        {
            ChangeGameScene(true, "Training_01", new SceneParam
            {
                {"MasterSID", sid},
            });
        }

        public void OnItemClick()
        {
            ChangeScene("Equipment", new SceneParam
            {
                {"MasterSID", sid},
                {"TabName", EquipmentGlobals.TabName.Equipment},
            });
        }

        public void OnRelationButton()
        {
            additiveSceneLoader.LoadScene("Relationship", () =>
            {
                var go = this.transform.FindComponent<RelationshipPopup>("Relationship", true);
                if (go != null)
                {
                    go.Show(sid, null, null);
                }
            });
        }

        public void OnHelpButton()
        {
            additiveSceneLoader.LoadScene("ContentsGuide", () =>
            {
                var obj = transform.Find("PopupGuide");
                if (obj != null)
                {
                    var popup = obj.GetComponent<ContentsGuide>();
                    if (popup != null)
                    {
                        popup.Show(ContentsGuide.Type.Master, sid, null);
                    }
                }
            });
        }

        private void OnRefreshMasterList(RefreshMasterList data)
        {
            // Reapplies the last filter so the sort picks up changed slots and ownership.
            Filter(lastToggle);
            for (var i = 0; i < deployed.Count; i++)
            {
                deployed[i].UpdateBasicInfo();
            }

            DataManager.Instance.accountInfo.CalcCombatPower();
        }

        void OnSetFocusButton(SetFocusButton data)
        {
            tutorialReady = true;
            tutorialItem = data.name;
            // Targets naming a master lock dragging so the focused row stays where the tutorial
            // expects it.
            if (data.name.Contains("Master."))
            {
                scrollView.setDragEnabled(false);
            }
            else
            {
                scrollView.setDragEnabled(true);
            }

            // Re-runs OnInitializeItem on visible rows so the new collider and focus rules apply.
            scrollView.Refresh(true);
        }
        
        void updateBySelectedMaster()
        {
            // A selected ID above 0 means settings mode; 0 or less means list mode.
            if (Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectedMasterID > 0)
            {
                OnSwitchMode(true, Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectedMasterID);
            }
            else
            {
                OnSwitchMode(false, 0);
            }
        }

        void OnSelectedMasterChanged(MasterInfo_SelectedMasterChanged e)
        {
            // Equipment globals are updated before the view changes, so scenes opened from
            // settings mode see the new master.
            EquipmentGlobals.setCurrentMasterID(Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectedMasterID);
            
            updateBySelectedMaster();
        }
    }
}
