/*
 * Drives a popup that shows one master (character): it spawns and spins its 3D model, lists its
 * skins, and fills an overview panel with skills, level, experience, parts progress, stats and
 * combat power. Show(true, sid, skin) is the entry point: it stores the master id, loads that
 * master's costume rows into the skin scroll view, rebuilds the model and refreshes every panel.
 * Skin select, skin buy and batch item upgrade go through NetworkManager requests. Their result
 * callbacks store the returned data and call Show again, or open the result popup. Global events
 * for equip slots, the master list and transcendence re-run the same refresh methods, which all
 * read masterSID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Game;
using Master = Coma.Data.Master;
using Coma.Game.Event;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;

namespace Coma.OutGame
{
    using Action = System.Action;
    public class MasterSetting : PopupBase
    {
        /// <summary>
        /// Inspector-assigned references to the transcendence controls, which
        /// setTranscendenceUIVisible shows, hides and lays out.
        /// </summary>
        [Serializable]
        public struct UIElementsMaster
        {
            public UILabel text_transcendenceLevel;

            public UIButton button_transcendenceLevelUp;

            public UIButton button_transcendenceAbilitySelect;

            public UIGrid grid_buttons;
        }

        [Tooltip("초월 관련 UI 요소들")]
        public UIElementsMaster uiElementsTranscendence;

        /// <summary>
        /// Parent and starting pose for the spawned master model.
        /// </summary>
        public Transform spawn;

        public GameObject skinItemPrefab;

        public SBBUIScrollView skinScrollView;

        /// <summary>
        /// Child popups start hidden in Awake and are opened on demand by the click handlers.
        /// </summary>
        public PopupMasterLevelUp popupLevelUp;

        public PopupCommonParts popupCommonParts;

        [Tooltip("일괄 성장 버튼")]
        public UIButton  UIButton_UpgradeAll;

        public UIButtonColor   upgradeAllLabel;

        public ItemUpgradeResultPopup itemUpgradeResultPopup;

        /// <summary>
        /// Pending spin from horizontal drags, in degrees applied per frame; Update decays it
        /// toward zero and turns the model by it.
        /// </summary>
        private float rotateAmount = 0;
        /// <summary>
        /// Spawned model of the current master; null while hidden or when the prefab failed to
        /// instantiate.
        /// </summary>
        private LobbyMaster master;
        private int masterSID;
        /// <summary>
        /// Costume rows for masterSID, in the order the scroll view indexes them in
        /// OnInitializeSkinItem.
        /// </summary>
        private List<CostumeTable> skinList;
        /// <summary>
        /// Transcendence is on only when the TRANSCEND_ENABLE global value is exactly 1; any other
        /// value turns it off.
        /// </summary>
        public static bool allowTranscendence()
        {
            if (SBBUIUtil.getGlobalValue<int>(GlobalValueType.TRANSCEND_ENABLE) == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Daily limit for common parts is the global base plus the VIP table bonus for the
        /// account's VIP level, e.g. base 5 and bonus 2 give 7. A missing VIP row adds nothing.
        /// </summary>
        public static int getCommonPartsDailyLimit()
        {

            int commonPartsDailyLimit = SBBUIUtil.getGlobalValue<int>(GlobalValueType.COMMON_CHAR_PARTS_DAILY_USE_AMOUNT_LIMIT);

            VipTable vipTable = VipTable.Find(x => x.vipLevel == Singleton<DataManager>.Instance.accountInfo.vip_lv);
            if ( vipTable !=null )
            {
                commonPartsDailyLimit += vipTable.changeCountCharacterParts;
            }

            return commonPartsDailyLimit;
        }

        /// <summary>
        /// Clears any items left under the scroll view and installs the item initializer before
        /// Show sets a data count, so items are always built through OnInitializeSkinItem.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            skinScrollView.transform.RemoveAllChild();
            skinScrollView.onInitializeItem = OnInitializeSkinItem;
            popupLevelUp.gameObject.SetActive(false);
            popupCommonParts.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            // Hooks button handlers and global event listeners once. The transcendence level-up
            // button opens the common parts flow, and the ability button only raises an event for
            // another listener.
            base.Start();
            UIButton_UpgradeAll.transform.SetButtonOnClickHandler(OnUpgradeItemAllButton);
            itemUpgradeResultPopup.Close();

            ZENMETORTextUtil.localizeButton(uiElementsTranscendence.button_transcendenceLevelUp, "UI.MasterInfo.Transcendence.LevelButton");
            EventDelegate.Set(uiElementsTranscendence.button_transcendenceLevelUp.onClick, delegate () { OnCommonPartsUseClick(); });

            ZENMETORTextUtil.localizeButton(uiElementsTranscendence.button_transcendenceAbilitySelect, "UI.MasterInfo.Transcendence.AbilityButton");
            EventDelegate.Set(uiElementsTranscendence.button_transcendenceAbilitySelect.onClick, delegate () { EventManager.Send(default(MasterInfo_OpenTranscendenceAbilitySelect), false); });

            EventManager.Add<RefreshEquipSlot>(OnRefreshEquipSlot);
            EventManager.Add<RefreshMasterList>(OnRefreshMasterList);
            EventManager.Add<MasterInfo_TranscendenceChanged>(OnTranscendenceChanged);

        }

        /// <summary>
        /// Exponential ease-out of the drag spin: each frame keeps (1 - 20*deltaTime) of the
        /// amount, e.g. 10 at 0.02 s becomes 6. The Max/Min clamp stops at 0 instead of
        /// overshooting when a frame is 0.05 s or longer, and the two branches handle positive and
        /// negative drags.
        /// </summary>
        void Update()
        {
            if (rotateAmount > 0)
            {
                rotateAmount = Mathf.Max(rotateAmount - Time.deltaTime * rotateAmount * 20, 0);
            }
            else
            {
                rotateAmount = Mathf.Min(rotateAmount - Time.deltaTime * rotateAmount * 20, 0);
            }

            if (rotateAmount != 0 && master != null)
            {
                // Rotates about the model's own Y axis; the sign is flipped, so a positive x drag
                // turns it by a negative angle.
                master.transform.Rotate(new Vector3(0, -rotateAmount, 0));
            }
        }

        void OnDrag( Vector2 delta )
        {
            // Accumulates horizontal drag so fast swipes add up into a larger spin.
            rotateAmount += delta.x;
        }

        /// <summary>
        /// Returns false when no master is selected. Otherwise it clears the selection with id 0
        /// and reports true.
        /// </summary>
        public override bool CloseIfPossible()
        {
            if( Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectedMasterID == 0 )
            {
                return false;
            }

            Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectMaster(0);

            return true;
        }

        public void Show(bool show, int sid,int skin)
        {
            if (show)
            {
                // masterSID and skinList must be set before SetDataCount and UpdateMaster, because
                // the item initializer and the refresh methods read them.
                Show(null);
                masterSID = sid;
                skinList = CostumeTable.FindAll(x => x.masterID == sid);
                skinScrollView.SetDataCount(skinList.Count);

                UpdateMaster( skin );

                EventManager.Send(new SelectMaster(sid), false);
            }
            else
            {
                // Hiding also destroys the model, so the next Show starts without a stale
                // instance.
                Close();
                if (master != null)
                {
                    UnityEngine.Object.DestroyImmediate(master.gameObject);
                    master = null;
                }
            }
        }

        /// <summary>
        /// An equip change can alter item levels in slots, so the upgrade-all button is rechecked
        /// here as well as the stats.
        /// </summary>
        void OnRefreshEquipSlot(RefreshEquipSlot data)
        {
            UpdatePanelOverview();
            UpdateCombatPower();
            UpdateUpgradeAllButton();
        }

        void OnRefreshMasterList(RefreshMasterList data)
        {
            UpdatePanelOverview();
            UpdateCombatPower();
        }

        void OnTranscendenceChanged( MasterInfo_TranscendenceChanged e )
        {
            UpdatePanelOverview();
        }

        /// <summary>
        /// Rebuilds the model from scratch for the given skin, then refreshes overview, combat
        /// power and upgrade button. Passing 0 is how the default costume is requested.
        /// </summary>
        private void UpdateMaster(int skin_sid)
        {
            if (master != null)
            {
                UnityEngine.Object.DestroyImmediate(master.gameObject);
                master = null;
            }

            Master table = Master.Get(masterSID);

            GameObject go = ResourceManager.InstantiatePrefab(table.GetCostumePrefab(true));
            if (go != null)
            {
                // Pose is copied before parenting; assigning transform.parent keeps the world
                // pose, so the model lands exactly on the spawn point.
                go.transform.position = spawn.position;
                go.transform.rotation = spawn.rotation;
                go.transform.parent = spawn;

                master = go.GetComponent<LobbyMaster>();
                // If the prefab lacks a LobbyMaster component this throws and the panel refreshes
                // below are skipped.
                master.SetMaster(1, masterSID, skin_sid);
                master.Select();
            }

            UpdatePanelOverview();
            UpdateCombatPower();
            UpdateUpgradeAllButton();
        }

        /// <summary>
        /// Fills the overview panel from the master table and the player's data. It returns quietly
        /// when the panel path or table row is missing.
        /// </summary>
        private void UpdatePanelOverview()
        {
            Transform panelOverview = transform.Find("info/category/contents/overviewpanel");
            if (panelOverview == null)
            {
                return;
            }

            Master table = Master.Get(masterSID);
            if (table == null)
            {
                return;
            }

            DC_CHAR dcchar = Singleton<DataManager>.Instance.FindMaster(masterSID);
            bool isOwnedMaster = (dcchar != null);

            // For an unowned master a temporary record is built at level 1 with the table's start
            // grade, so skills, stats and parts progress show that baseline instead of failing on
            // null.
            if (dcchar == null)
            {
                dcchar = new DC_CHAR();
                dcchar.sid = masterSID;
                dcchar.lv = 1;
                dcchar.star_grade = dcchar.GetMaster().startGrade;
            }

            SkillButton[] skillbuttons = panelOverview.GetComponentsInChildren<SkillButton>(true);
            for (int i = 0;i < skillbuttons.Length;++i)
            {
                // Each skill button's type name is used as the column key into the master table
                // row, which yields that slot's skill id.
                int skillMasterSID = (int)table[skillbuttons[i].type.ToString()];
                SkillTable skillTable = SkillTable.Get(skillMasterSID);
                skillbuttons[i].SetSkill(skillTable.skillIconName, skillTable.skillName, skillTable.skillDescription, dcchar.star_grade);
            }

            panelOverview.SetChildSpriteName("master/type", string.Format("UI/Common/MasterType/{0}", table.type.ToEnum<MasterType>().ToString().ToLower()));
            panelOverview.FindChild("CharacterColorBack").FindChild("bg").GetComponent<UISprite>().color = UISetting.GetMasterTypeColor(table.type.ToEnum<MasterType>());
            panelOverview.localize("master/name", table.name);

            updateMasterPartsUI(dcchar, isOwnedMaster);

            panelOverview.SetChildLabelText("master/CommonParts", Singleton<DataManager>.Instance.accountInfo.ccup.currencyFormat());
            panelOverview.SetChildLabelText("master/level", dcchar.lv.ToString());
            
            LevelMaster levelMasterTable = LevelMaster.Get(dcchar.lv);
            UISlider expslider = panelOverview.FindComponent<UISlider>("master/exp");
            // Fraction of the current level's requirement, e.g. exp 30 with needExp 120 sets the
            // bar to 0.25.
            expslider.value = (float)dcchar.exp / (float)levelMasterTable.needExp;

            GradeStars stargrade = panelOverview.FindComponent<GradeStars>("master/stargrade");
            stargrade.Value = isOwnedMaster == true ? dcchar.star_grade : 0;
            stargrade.Value = dcchar.star_grade;

            AbilityGrid basicGrid = panelOverview.FindComponent<AbilityGrid>("Stat/scroll_view/basic_grid");
            AbilityGrid advancedGrid = panelOverview.FindComponent<AbilityGrid>("Stat/scroll_view/advanced_grid");
            // Either stat grid may be absent from the prefab, so each is updated only if found.
            if (basicGrid != null)
            {
                basicGrid.UpdateAbilities(dcchar);
            }
            if (advancedGrid != null)
            {
                advancedGrid.UpdateAbilities(dcchar);
            }


        }

        /// <summary>
        /// Chooses what the parts bar tracks and which buttons are enabled. A 5-star owned master
        /// with transcendence on and below max shows parts against the transcendence cost, with
        /// level-up enabled. At max, or with transcendence off, the bar reads Max through the
        /// default 1/1 and both buttons stay disabled. Anything else enables the use button and
        /// shows parts toward the next grade.
        /// </summary>
        private void updateMasterPartsUI(DC_CHAR dcChar,bool ownedMaster)
        {
            int partsAmount = 1;
            int partsUpperLimit = 1;

            bool createMiltiUseButton = false;
            bool canTranscendence = false;

            DC_CHAR_PARTS dcCharPart = Singleton<DataManager>.Instance.FindMasterParts(dcChar.sid);

            if (ownedMaster == true && dcChar.star_grade == 5 )
            {
                if (allowTranscendence() == true)
                {
                    setTranscendenceUIVisible(true, dcChar.tc_lv);

                    bool transcendenceIsMax = Singleton<DataManager>.Instance.uiLogicManager.masterInfo.transcendence.isMaxLevel();
                    if (transcendenceIsMax == false)
                    {
                        canTranscendence = true;

                        if (dcCharPart != null)
                        {
                            partsAmount = dcCharPart.amount;
                        }
                        partsUpperLimit = SBBUIUtil.getGlobalValue<int>(GlobalValueType.TRANSCEND_COMMON_CHAR_PARTS_USE);
                    }

                }
                else
                {
                    setTranscendenceUIVisible(false, 0);
                }
            }
            else
            {
                createMiltiUseButton = true;
                setTranscendenceUIVisible(false, 0);

                int partsOwnedCount = dcCharPart != null ? dcCharPart.amount : 0;
                int mastPiece = 0;

                // Owned masters need the next grade's requirement, e.g. star grade 3 reads
                // GradeExp for 4. Unowned masters need the sum of the first star_grade table
                // entries, e.g. grade 2 adds table[0] and table[1].
                if (ownedMaster)
                {
                    mastPiece = GradeExp.Get(dcChar.star_grade + 1).needExp;
                }
                else
                {
                    for (int gade = 0; gade < dcChar.star_grade; gade++)
                    {
                        mastPiece += GradeExp.table[gade].needExp;
                    }
                }

                partsAmount = partsOwnedCount;
                partsUpperLimit = mastPiece;
            }
            
            UISlider partsSlider = transform.FindComponent<UISlider>("info/category/contents/overviewpanel/master/parts/slider",true);
            UILabel partsLabel = transform.FindComponent<UILabel>("info/category/contents/overviewpanel/master/parts/Label",true);
            UIButton useButton = transform.FindComponent<UIButton>("info/category/contents/overviewpanel/master/UseButton",true);

            // A count at or above the limit shows Max with a full bar. With a limit of 0 and a
            // non-negative count this branch is skipped, so the division never sees zero.
            if (partsAmount < partsUpperLimit)
            {
                partsLabel.setText( string.Format("{0} / {1}", partsAmount, partsUpperLimit));
                partsSlider.value = (float)partsAmount / (float)partsUpperLimit;
            }
            else
            {
                partsLabel.localize("UI.Common.Max");
                partsSlider.value = 1.0f;
            }

            useButton.isEnabled = createMiltiUseButton;
            uiElementsTranscendence.button_transcendenceLevelUp.isEnabled = canTranscendence;
        }

        /// <summary>
        /// Toggles between the part-use button and the transcendence level-up button. The level
        /// label and ability button appear only once the level is above 0, and the level text is
        /// set even while hidden.
        /// </summary>
        private void setTranscendenceUIVisible( bool visible , int transcendenceLevel=0)
        {
            bool partUseButtonVisible = true;
            bool transcendenceLevelUpButtonVisible = false;
            bool transcendenceLevelVisible = false;

            if ( visible == true)
            {
                partUseButtonVisible = false;
                transcendenceLevelUpButtonVisible = true;

                if (transcendenceLevel > 0)
                {
                    transcendenceLevelVisible = true;
                }
            }

            transform.SetChildActive("info/category/contents/overviewpanel/master/UseButton", partUseButtonVisible);
            uiElementsTranscendence.button_transcendenceLevelUp.gameObject.SetActive(transcendenceLevelUpButtonVisible);

            ZENMETORTextUtil.setTranscendenceLevel(uiElementsTranscendence.text_transcendenceLevel, transcendenceLevel);
            uiElementsTranscendence.text_transcendenceLevel.gameObject.SetActive(transcendenceLevelVisible);
            uiElementsTranscendence.button_transcendenceAbilitySelect.gameObject.SetActive(transcendenceLevelVisible);

            // 버튼 개수가 다르므로, 초월 상태에 따라 다르게 가운데 정렬이 되도록 조정
            if ( transcendenceLevelVisible == true )
            {
                uiElementsTranscendence.grid_buttons.maxPerLine = 3;
            }
            else
            {
                uiElementsTranscendence.grid_buttons.maxPerLine = 2;
            }

            // hideInactive makes Reposition lay out only the active buttons, so the per-line count
            // set above keeps them centered.
            uiElementsTranscendence.grid_buttons.hideInactive = true;
            uiElementsTranscendence.grid_buttons.Reposition();
        }



        /// <summary>
        /// Combat power is shown only for owned masters. The account-wide total is recalculated on
        /// every call, including for unowned masters.
        /// </summary>
        private void UpdateCombatPower()
        {
            DC_CHAR dcChar = Singleton<DataManager>.Instance.FindMaster(masterSID);
            transform.SetChildActive("info/CombatPower", dcChar != null);

            if (dcChar != null)
            {
                transform.SetChildLabelText("info/CombatPower/Value", dcChar.CalcCombatPower().ToString());
            }

            Singleton<DataManager>.Instance.accountInfo.CalcCombatPower();
        }

        /// <summary>
        /// Opens the common parts popup only for an owned master whose account has not reached the
        /// daily use limit. E.g. with a limit of 7 and 7 already used, an error message is shown
        /// instead.
        /// </summary>
        public void OnCommonPartsUseClick()
        {
            var dcChar = Singleton<DataManager>.Instance.FindMaster(masterSID);
            if (dcChar == null)
            {
                // 보유하지 못한 동료
                SceneBase.ShowMessage(Localization.Get("UI.MasterInfo.Overview.NotOwnedMaster"), MessageBox.Type.OK);
                return;
            }

            //// 공용 조각 사용 여부 제한
            int limitCount = Singleton<DataManager>.Instance.accountInfo.ccul;
            int limitCommonPartsCount = getCommonPartsDailyLimit();

            if (limitCount >= limitCommonPartsCount)
            {
                SceneBase.ShowMessage(Localization.Get("Error.MasterPiece.AllUse"), MessageBox.Type.OK);                
                return;
            }

            popupCommonParts.Show(dcChar, null);
        }

        public void OnLevelUpClick()
        {
            popupLevelUp.Show(masterSID);
        }

        #region SkinInfo
        /// <summary>
        /// Free skins (priceID 0) get only a select callback; priced skins get both select and buy
        /// callbacks.
        /// </summary>
        private void OnInitializeSkinItem(GameObject go , int index)
        {
            CostumeTable skin = this.skinList[index];
            SkinListItem item = go.GetComponent<SkinListItem>();

            if ( skin.priceID == 0 )
            {
                item.SetSkin(skin, () => 
                {
                    DC_CHAR dcChar = Singleton<DataManager>.Instance.FindMaster(masterSID);
                    if (dcChar != null)
                    {
                        // An owned master below 5 stars can only preview an order-2 costume: the
                        // model swaps locally and a message explains it, with no server change.
                        if (skin.costumeOrder == 2 && dcChar.star_grade < 5)
                        {
                            UpdateMaster(skin.ID);
                            EventManager.Send(new ShowMessage(Localization.Get("UI.MasterInfo.Overview.NotAttainedMaster"), MessageBox.Type.OK), false);
                        }
                        else
                        {
                            OnClickSkinSelect(skin);
                        }
                    }
                    else
                    {
                        // Unowned masters only preview skins locally.
                        UpdateMaster(skin.ID);
                    }
                });
            }
            else
            {
                item.SetSkin(skin, () => { OnClickSkinSelect(skin); }, () => { OnClickSkinBuy(skin); });
            }
        }

        /// <summary>
        /// Order-1 costumes are sent as skin id 0. A server change is requested only when the skin
        /// is owned but not equipped; in every other case the model is just swapped locally.
        /// </summary>
        private void OnClickSkinSelect(CostumeTable skin)
        {
            bool ownSkin = Singleton<DataManager>.Instance.IsOwnedSkin(skin.masterID, skin.ID);
            bool equippedSkin = Singleton<DataManager>.Instance.IsEquippedSkin(skin.masterID, skin.ID);
            int skinSID = (skin.costumeOrder == 1) ? 0 : skin.ID;

            if (ownSkin == true && equippedSkin == false)
            {
                RequestSetSkin(skin.masterID, skinSID);
            }
            else
            {
                UpdateMaster(skinSID);
            }
        }

        /// <summary>
        /// On success, the returned character replaces the cached one and Show re-runs with its
        /// equipped skin, which rebuilds the list, the model and the panels.
        /// </summary>
        private void RequestSetSkin(int masterSID,int skinSID)
        {
            var onResult = new Action<JObject>((result) =>
            {
                CommonDataClass.DC_CHAR master = Singleton<DataManager>.Instance.SetMasterData(result["char"]);
                this.Show(true, master.sid, master.c_skin);
            });

            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.SetCharacterSkin, onResult, null, masterSID , skinSID);
        }

        /// <summary>
        /// Order-1 costumes have no buy flow. The price shown comes from price01Num, or 0 if the
        /// price row is missing, formatted with thousands separators, e.g. 1500 as 1,500 under an
        /// English culture.
        /// </summary>
        private void OnClickSkinBuy(CostumeTable skin)
        {
            if ( skin.costumeOrder == 1)
            {
                return;
            }

            PriceTable priceTable = PriceTable.Get(skin.priceID);
            int add = priceTable != null ? priceTable.price01Num : 0;
            string description = string.Format("{0}\n{1}", add.ToString("N0"), Localization.Format("UI.Popup.Buy.Description", new object[] { Localization.Get(skin.name) }));
            SceneBase.ShowMessage(description, MessageBox.Type.YESNO, (bool result) =>
            {
                if (result)
                {
                    RequestBuySkin(skin.masterID, skin.ID);
                }
            });
        }

        /// <summary>
        /// Same completion path as RequestSetSkin: the stored character data is updated and the
        /// popup re-shows with the returned equipped skin.
        /// </summary>
        private void RequestBuySkin(int masterSID, int skinSID)
        {
            var onResult = new Action<JObject>((result) =>
            {
                CommonDataClass.DC_CHAR master = Singleton<DataManager>.Instance.SetMasterData(result["char"]);
                this.Show(true, master.sid, master.c_skin);
            });

            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.BuyCharacterSkin, onResult, null, masterSID, skinSID , 1);
        }

        #endregion

        #region Upgrade 성장 시스템에 동료버전 추가 (동료 간의 레벨업)   
              
        /// <summary>
        /// Enabled only for an owned master with at least one equipped item below the account
        /// level, e.g. account level 30 with an item at 28. It stops at the first such item.
        /// </summary>
        private void UpdateUpgradeAllButton()
        {
            bool enable = false;
            DC_CHAR dcChar = Singleton<DataManager>.Instance.FindMaster(masterSID);
            if (dcChar != null)
            {
                int accountLevel = Singleton<DataManager>.Instance.accountInfo.lv;

                for (int i = 0; i < 6; i++) // 장비 슬롯은 6개로 고정되어 있고 향후 추가될 가능성이 없다고 판단하여 하드코딩.
                {
                    StringBuilder itemSID = new StringBuilder("item_slt");
                    itemSID.Append((i + 1).ToString());
                    // Slot fields are read by name, item_slt1 through item_slt6, and a null value
                    // means the slot is empty.
                    object slot = dcChar.GetPropertyValue(itemSID.ToString());
                    if (slot != null)
                    {
                        long itemGuid = Convert.ToInt64(slot);
                        DC_ITEM dcItem = Singleton<DataManager>.Instance.FindItem(itemGuid);
                        if (dcItem != null && dcItem.lv < accountLevel)
                        {
                            enable = true;
                            break;
                        }
                    }
                }
            }
            this.UIButton_UpgradeAll.isEnabled = enable;
            this.upgradeAllLabel.SetState(enable==true ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled,true);
        }

        /// <summary>
        /// Two-step flow: the server first reports whether anything can be upgraded and the gold
        /// cost, and the batch request is sent only after that check.
        /// </summary>
        private void OnUpgradeItemAllButton() {
            var onResult = new Action<JObject>((result) => {
                bool upgradeYn = (bool)result["upgradeable_item_exists"];//업글가능여부
                int moneyy = (int)result["cost_money"];//비용

                if(upgradeYn == false) {//업글가능여부
                    SceneBase.ShowMessage(Localization.Format("UI.Equipment.GrowAll.NoItem", moneyy), MessageBox.Type.OK);
                } else {
                    if(moneyy != 0 && moneyy <= Singleton<DataManager>.Instance.accountInfo.g_money) {
                        // While the tutorial is not finished the confirmation is skipped and the
                        // upgrade is sent at once.
                        if (Singleton<DataManager>.Instance.GetTutorialStep() != TutorialStep.End)
                        {
                            RequestUpgradeAll(masterSID);
                        }
                        else
                        {
                            SceneBase.ShowMessage(Localization.Format("UI.Equipment.GrowAll.Confirm", moneyy), MessageBox.Type.YESNO, (bool yes) => {
                                if (yes) {
                                    RequestUpgradeAll(masterSID);
                                }
                            });
                        }
                    } else {
                        // Accepting this prompt switches scenes to the store with its Gold tab
                        // selected.
                        SceneBase.ShowMessage(Localization.Get("UI.Equipment.GrowAll.NotEnoughMoney"), MessageBox.Type.YESNO, (bool yes) => {
                            if (yes) {
                                EventManager.Send(new Coma.Game.Event.ChangeScene("Store", new SceneParam() { { "TabName", "Gold" } }), false);
                            }
                        });
                    }
                }
            });
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetItemBatchLevelupCost, onResult, null , masterSID);
        }

        /// <summary>
        /// The server levels up the items and returns the list of changes. The popup receives the
        /// master's current cached data alongside that list.
        /// </summary>
        private void RequestUpgradeAll(int sid) {
            var onResult = new Action<JObject>((result) => {
                var itemLevelupList = (JArray)result["levelup_item_list"];
                if(itemUpgradeResultPopup != null) {
                    itemUpgradeResultPopup.Show(Singleton<DataManager>.Instance.FindMaster(sid), itemLevelupList);
                }
            });
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.ItemBatchLevelup, onResult, null,sid);
        }
        #endregion
    }

}
