/*
 * Detail popup for one rune group, driven by events and by the static selection held in
 * RuneGlobals. Rune_Refresh and Rune_SelectRune both run the same three steps in order: highlight
 * the matching slot, fill the sprite, texts and six grade slots from the resolved RuneDeployTable
 * row, then enable buttons from the owned counts. The row comes either directly from
 * selectedRuneGroupID or from a table search for selectedRuneID. The add, upgrade and break
 * buttons only send Rune_Add, Rune_EnchantOpen or Rune_DisassembleOpen for other popups to act on.
 */
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Data;
using CommonDataClass;
using UnityEngine;

namespace Coma.OutGame.Rune
{
    /// <summary>
    /// 룬 상세 UI.
    /// </summary>
    public class RuneDetail : PopupBase
    {
        /// <summary>
        /// 룬 이미지.
        /// </summary>
        [Tooltip("룬 이미지")]
        public UISprite __UI_Sprite_Rune;

        /// <summary>
        /// 룬 이름.
        /// </summary>
        [Tooltip("룬 이름")]
        public UILabel __UI_Label_RuneName;

        /// <summary>
        /// 룬 설명.
        /// </summary>
        [Tooltip("룬 설명")]
        public UILabel __UI_Label_RuneInfo;

        /// <summary>
        /// 룬 효과 제목.
        /// </summary>
        [Tooltip("룬 효과 제목")]
        public UILabel __UI_Label_RuneEffectTitle;

        /// <summary>
        /// 룬 효과 내용.
        /// </summary>
        [Tooltip("룬 효과 내용")]
        public UILabel __UI_Label_RuneEffectContent;

        /// <summary>
        /// 소지 중인 룬 텍스트 타이틀
        /// </summary>
        [Tooltip("제목 텍스트")]
        public UILabel __UI_Label_Title;


        /// <summary>
        /// 룬 슬롯 UI object.
        /// </summary>
        [Tooltip("룬 슬롯 (6개)")]
        public RuneSlotDetail[] __UI_RuneSlot_Array;

        /// <summary>
        /// 닫기 버튼.
        /// </summary>
        [Tooltip("닫기 버튼")]
        public UIButton __UI_Button_Close;

        /// <summary>
        /// 추가 버튼.
        /// </summary>
        [Tooltip("장착 버튼")]
        public UIButton __UI_Button_Add;


        /// <summary>
        /// 해제 버튼.
        /// </summary>
        [Tooltip("해제 버튼")]
        public UIButton __UI_Button_Remove;


        /// <summary>
        /// 강화 버튼.
        /// </summary>
        [Tooltip("강화 버튼")]
        public UIButton __UI_Button_Upgrade;


        /// <summary>
        /// 분해 버튼.
        /// </summary>
        [Tooltip("분해 버튼")]
        public UIButton __UI_Button_Break;

        /// <summary>
        /// Popup을 초기화합니다.
        ///
        /// 이 메서드는 오브젝트 Instantiate 수행 직후 1회 호출되며, 내부에서 팝업 속성 값 및 외부 이벤트 리스너를 초기화합니다.
        /// </summary>
        /// <param name="isAdditiveUI">
        /// 가산씬 여부.
        /// <br/>true일 경우, 가산씬에 보여질 오브젝트입니다. 가산씬은 컨텐츠씬 상단에 그려집니다.
        /// </param>
        public override void Initialize(bool isAdditiveUI = false)
        {
            // Start()를 호출하기 위해 일단 active 시킵니다.
            gameObject.SetActive(true);
            gameObject.SetActive(false);

            // Event
            {
                // The handlers are registered in Initialize. OnSelectRune calls Show itself, so
                // selecting a rune is what opens this popup.
                EventManager.Add<Rune_Refresh>(OnRefresh);
                EventManager.Add<Rune_SelectRune>(OnSelectRune);
            }
        }

        // 타 Start() 보다 늦게 불립니다.
        protected override void Start()
        {
            base.Start();

            // Label
            {
                ZENMETORTextUtil.localize(__UI_Label_Title, "UI.Rune.Main.MyRuneList");
            }

            // Button
            {
                // Click handlers are added in Start, which Unity runs at most once per component,
                // so each button gets a single delegate.
                EventDelegate.Add(__UI_Button_Close.onClick, () =>
                {
                    Close();
                });

                // 장착
                ZENMETORTextUtil.localizeButton(__UI_Button_Add, "UI.Rune.Main.RuneAdd");
                EventDelegate.Add(__UI_Button_Add.onClick, () =>
                {
                    // Repeats the checks of updateButtonEnabled at click time: source FROM_DETAIL,
                    // a selected rune ID other than -1, and at least one unequipped copy. If any
                    // of these fails, the click does nothing.
                    if (RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_DETAIL &&
                        RuneGlobals.selectedRuneID != -1 &&
                        DataManager.Instance.getRuneCountWithoutEquipped(RuneGlobals.selectedRuneID) > 0)
                    {
                        EventManager.Send(new Rune_Add());
                    }
                });

                // 해제
                ZENMETORTextUtil.localizeButton(__UI_Button_Remove, "UI.Rune.Main.RuneRemove");
                EventDelegate.Add(__UI_Button_Remove.onClick, () =>
                {
                });

                // 강화
                ZENMETORTextUtil.localizeButton(__UI_Button_Upgrade, "UI.Rune.Main.RuneEnchant");
                EventDelegate.Add(__UI_Button_Upgrade.onClick, () =>
                {
                    // The upgrade and break popups read RuneGlobals.selectedRuneID themselves, so
                    // this event needs no payload from here.
                    EventManager.Send(new Rune_EnchantOpen());
                });

                // 분해
                ZENMETORTextUtil.localizeButton(__UI_Button_Break, "UI.Rune.Main.RuneDisassemble");
                EventDelegate.Add(__UI_Button_Break.onClick, () =>
                {
                    EventManager.Send(new Rune_DisassembleOpen());
                });
            }

            // Hides the remove button after setup; updateButtonEnabled still sets its isEnabled
            // flag on every refresh.
            __UI_Button_Remove.gameObject.SetActive(false);
        }

        /// <summary>
        /// 룬 슬롯을 리셋합니다.
        /// </summary>
        private void resetRuneSlots()
        {
            // Blanks the detail view when no deploy row resolves: it empties the sprite name,
            // localizes the four labels with no key, and calls Reset on every slot.
            __UI_Sprite_Rune.spriteName = null;
            ZENMETORTextUtil.localize(__UI_Label_RuneName);
            ZENMETORTextUtil.localize(__UI_Label_RuneInfo);
            ZENMETORTextUtil.localize(__UI_Label_RuneEffectTitle);
            ZENMETORTextUtil.localize(__UI_Label_RuneEffectContent);

            for (int i = 0, len = __UI_RuneSlot_Array.Length; i < len; ++i)
                __UI_RuneSlot_Array[i].Reset();
        }

        /// <summary>
        /// 룬 슬롯을 업데이트합니다.
        /// </summary>
        private void updateRuneSlots()
        {
            // With no resolvable row the popup is blanked, and the SaveRune call at the end is
            // skipped.
            RuneDeployTable runeDeployTable = getSelectedRuneDeployTable();

            if (runeDeployTable == null)
            {
                resetRuneSlots();
                return;
            }

            // The sprite name is built from the deploy row ID; for example, ID 7 gives "Rune7".
            __UI_Sprite_Rune.spriteName = string.Format("Rune{0}", runeDeployTable.ID);
            ZENMETORTextUtil.localize(__UI_Label_RuneName, runeDeployTable.runeGroupName);
            ZENMETORTextUtil.localize(__UI_Label_RuneInfo, runeDeployTable.runeGroupDescription);

            // The six item IDs in grade order, Normal through Legend. Index i here feeds slot i
            // and, below, grade i + 1.
            int[] arruneItemID
                = new int[]{
                    runeDeployTable.runeItemIDNormal,
                    runeDeployTable.runeItemIDMagic,
                    runeDeployTable.runeItemIDRare,
                    runeDeployTable.runeItemIDEpic,
                    runeDeployTable.runeItemIDUnique,
                    runeDeployTable.runeItemIDLegend};

            // Assumes __UI_RuneSlot_Array has at least six entries; any slots beyond six keep
            // whatever data they had.
            for (int i = 0; i < 6; ++i)
            {
                __UI_RuneSlot_Array[i].SetData(arruneItemID[i]);
            }

            // Builds one title line for each column whose item exists in ItemTable. Each line is a
            // grade name prefixed with a GetGradeColor tag and followed by a newline.
            ZENMETORTextUtil.localizeFunc(__UI_Label_RuneEffectTitle,
                () =>
            {
                // index : 0 ~ 5
                System.Text.StringBuilder content = new System.Text.StringBuilder();

                for (int i = 0; i < 6; ++i)
                {
                    var itemCategory = ItemTable.Get(arruneItemID[i]);

                    if (itemCategory != null)
                    {
                        // The grade comes from the column index, not from the item row. For
                        // example, index 2 (the Rare column) becomes (ItemGradeType)3 and is
                        // looked up as "Item.Grade." plus that enum name.
                        ItemGradeType itemGradeType = (ItemGradeType)(i + 1);

                        string itemGradeText = Localization.Get(string.Format("Item.Grade.{0}", itemGradeType.ToString()));
                        content.Append(string.Format("[{0}]{1}", UISetting.GetGradeColor((int)itemGradeType), itemGradeText));
                        content.Append("\n");
                    }
                }

                return content.ToString();
            });

            // Content lines skip exactly the indices the title lines skip, so line n of the effect
            // text stays beside line n of the title text.
            ZENMETORTextUtil.localizeFunc(__UI_Label_RuneEffectContent,
                () =>
            {
                // index : 0 ~ 5
                System.Text.StringBuilder content = new System.Text.StringBuilder();

                for (int i = 0; i < 6; ++i)
                {
                    var itemCategory = ItemTable.Get(arruneItemID[i]);

                    if (itemCategory != null)
                    {
                        content.Append(RuneGlobals.GetAbilityText(itemCategory));
                        content.Append("\n");
                    }
                }

                return content.ToString();
            });

            // Reached only when a row resolved. The displayed row ID is recorded on every refresh
            // or selection.
            SaveData.runeChecker.SaveRune(runeDeployTable.ID);
        }

        /// <summary>
        /// 현재 선택된 슬롯.
        /// </summary>
        private RuneDeployTable getSelectedRuneDeployTable()
        {
            // -1 means nothing is selected. A non -1 selectedRuneGroupID takes precedence over
            // selectedRuneID.
            int runeDeployTableID = -1;

            // 슬롯에서 선택됨.
            if (RuneGlobals.selectedRuneGroupID != -1)
            {
                runeDeployTableID = RuneGlobals.selectedRuneGroupID;
            }
            // 보유룬에서 선택됨.
            else if (RuneGlobals.selectedRuneID != -1)
            {
                // Linear scan: the first row holding selectedRuneID in any of its six grade
                // columns wins. If no row matches, the ID stays -1 and the method returns null.
                for (int i = 0, len = RuneDeployTable.table.Count; i < len; ++i)
                {
                    var tdRuneDeploy = RuneDeployTable.table[i];

                    if (tdRuneDeploy.runeItemIDNormal == RuneGlobals.selectedRuneID ||
                        tdRuneDeploy.runeItemIDMagic == RuneGlobals.selectedRuneID ||
                        tdRuneDeploy.runeItemIDRare == RuneGlobals.selectedRuneID ||
                        tdRuneDeploy.runeItemIDEpic == RuneGlobals.selectedRuneID ||
                        tdRuneDeploy.runeItemIDUnique == RuneGlobals.selectedRuneID ||
                        tdRuneDeploy.runeItemIDLegend == RuneGlobals.selectedRuneID)
                    {
                        runeDeployTableID = tdRuneDeploy.ID;
                        break;
                    }
                }
            }

            if (runeDeployTableID == -1)
                return null;

            return RuneDeployTable.Get(runeDeployTableID);
        }

        /// <summary>
        /// 룬 슬롯 선택 이벤트를 처리합니다.
        /// </summary>
        private void updateRuneSelection()
        {
            bool isFromDetail = RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_DETAIL;

            for (int i = 0, len = __UI_RuneSlot_Array.Length; i < len; ++i)
            {
                // A slot is highlighted only when the source is FROM_DETAIL and its runeID equals
                // selectedRuneID; every other slot is explicitly unselected.
                __UI_RuneSlot_Array[i].SetSelected(isFromDetail && this.__UI_RuneSlot_Array[i].runeID == RuneGlobals.selectedRuneID);
            }
        }

        private void resetButtons()
        {
            // Disables all four buttons. Used when selectedRuneID has no item row, or when a
            // FROM_DETAIL selection has no unequipped copy.
            __UI_Button_Add.isEnabled = false;
            __UI_Button_Remove.isEnabled = false;
            __UI_Button_Upgrade.isEnabled = false;
            __UI_Button_Break.isEnabled = false;
        }

        /// <summary>
        /// 이용 가능 버튼을 업데이트합니다.
        /// </summary>
        private void updateButtonEnabled()
        {
            // 룬 정보가 없습니다.

            ItemTable itemTable = ItemTable.Get(RuneGlobals.selectedRuneID);

            if (itemTable == null)
            {
                resetButtons();
                return;
            }

            // 장착가능 룬 개수 : 장착된 룬 제외
            int sameRuneIDCountWithoutEquipped = DataManager.Instance.getRuneCountWithoutEquipped(RuneGlobals.selectedRuneID);
            
            // 룬 슬롯에서 선택한 경우, 장착여부 판단이 불가능함으로 잠굼. 반드시 하단 보유목록에서 선택해야 장착여부 판단할 수 있음.
            if (RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_DETAIL && sameRuneIDCountWithoutEquipped == 0)
            {
                resetButtons();
                return;
            }

            // Counts that include equipped copies gate remove, upgrade and break; add uses only
            // the unequipped count.
            int sameRuneIDCountWithEquipped = DataManager.Instance.getRuneCountWithEquipped(RuneGlobals.selectedRuneID);

            __UI_Button_Add.isEnabled = RuneGlobals.selectSource == RuneGlobals.SelectSource.FROM_DETAIL && sameRuneIDCountWithoutEquipped > 0;
            __UI_Button_Remove.isEnabled = sameRuneIDCountWithEquipped > 0;
            // Upgrade also needs an item grade below 6. For example, a grade 6 rune owned twice
            // enables remove and break but not upgrade.
            __UI_Button_Upgrade.isEnabled = sameRuneIDCountWithEquipped > 0 && itemTable.grade < 6;
            __UI_Button_Break.isEnabled = sameRuneIDCountWithEquipped > 0;
        }

        protected override void afterClose()
        {
            // Tells other listeners that the detail popup has closed.
            EventManager.Send(new Rune_DetailClosed());
        }

        private void OnRefresh(Rune_Refresh e)
        {
            // Runs the same three steps as OnSelectRune but without Show, so a refresh never opens
            // the popup.
            updateRuneSelection();
            updateRuneSlots();
            updateButtonEnabled();
        }

        private void OnSelectRune(Rune_SelectRune e)
        {
            // Show comes first; the selection, slots and buttons are then rebuilt in the same
            // order as OnRefresh.
            Show();
            updateRuneSelection();
            updateRuneSlots();
            updateButtonEnabled();
        }
    }
}
