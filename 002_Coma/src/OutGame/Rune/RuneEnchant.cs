/*
 * Enchant popup for the rune in RuneGlobals.selectedRuneID, opened by Rune_EnchantOpen. UpdateData
 * resets, loads the item row, caps the amount at min(10, copies including equipped), stores the
 * grade and sets the success slider. SetCount prices the chosen amount from the RuneUpgradeTable
 * row for that grade. Enabling requires enough accountInfo.rune_upg_cnt for the powder, enough
 * g_money and a row grade below 6. setConfirmButtonEnabled keeps canDo and the button in step, and
 * Confirm sends the upgrade request with Close as its callback.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.Rune
{
    using Action = System.Action;
    /// <summary>
    /// 룬 강화 UI.
    /// </summary>
    public class RuneEnchant : PopupBase
    {
        #region 속성

        [Tooltip("RuneIcon 컴포넌트")]
        public RuneIcon __UI_RuneIcon;

        [Tooltip("룬 이름")]
        public UILabel __UI_Label_Name;

        [Tooltip("룬 효과")]
        public UILabel __UI_Label_Effect;

        [Tooltip("강화할 룬 개수")]
        public UILabel __UI_Label_EnchantCount;

        [Tooltip("보유한 룬 가루 / 필요한 룬 가루")]
        public UILabel __UI_Label_RuneDust;

        [Tooltip("필요한 금액")]
        public UILabel __UI_Label_GameMoney;

        [Tooltip("강화 버튼")]
        public UIButton __UI_Button_Enchant;

        [Tooltip("성공 확률")]
        public UISlider __UI_Slider_Chance;

        #endregion

        /// <summary>
        /// 현재 개수.
        /// </summary>
        private int currentCount = 0;

        /// <summary>
        /// 최대 개수.
        /// </summary>
        private int maxCount = 0;

        private int runeGrade = -1;

        private bool canDo = false;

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
            // Reset runs before the listener is added, so the popup starts with zero counts and
            // the confirm button off.
            Reset();

            // Event
            {
                EventManager.Add<Rune_EnchantOpen>(OnEnchantOpen);
            }

            // Start()를 호출하기 위해 일단 active 합니다.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        private void Reset()
        {
            currentCount = 0;
            maxCount = 0;
            runeGrade = -1;

            __UI_RuneIcon.Reset();
            ZENMETORTextUtil.localize(__UI_Label_Name);
            ZENMETORTextUtil.localize(__UI_Label_Effect);
            __UI_Label_EnchantCount.text = string.Empty;
            __UI_Label_RuneDust.text = string.Empty;
            __UI_Label_GameMoney.text = string.Empty;
            setConfirmButtonEnabled(false);
        }

        private void UpdateData()
        {
            // Resets first, so a missing item row leaves the popup blank with the button disabled.
            Reset();

            ItemTable data = ItemTable.Get(RuneGlobals.selectedRuneID);

            if (data == null)
                return;

            int sameRuneIDCountWithEquipped = DataManager.Instance.getRuneCountWithEquipped(RuneGlobals.selectedRuneID);

            // 강화는 10개 제한.
            maxCount = Mathf.Min(10, sameRuneIDCountWithEquipped);
            // runeGrade keys both the RuneUpgradeTable lookup below and each later SetCount, so it
            // must be stored before SetCount(1).
            runeGrade = data.grade;

            __UI_RuneIcon.SetSprite(data.itemIcon);
            __UI_RuneIcon.SetCount(sameRuneIDCountWithEquipped);
            ZENMETORTextUtil.localize(__UI_Label_Name, data.itemName);
            ZENMETORTextUtil.localizeFunc(__UI_Label_Effect, () => { return RuneGlobals.GetAbilityText(data); });

            var tdRuneUpgrade = RuneUpgradeTable.Get(runeGrade);

            // The slider value is taken directly from the row's successProbability.
            __UI_Slider_Chance.value = tdRuneUpgrade.successProbability;

            SetCount(1);
        }
        
        // Event --------------------------------------------------

        private void OnEnchantOpen(Rune_EnchantOpen e)
        {
            // Shows before loading data; if no item row is found, the Reset inside UpdateData
            // leaves the button disabled.
            Show();
            UpdateData();
        }



        private void SetCount(int value)
        {
            // Disabled first so every early return below leaves canDo false and the button off.
            setConfirmButtonEnabled(false);

            // Same clamp as in disassembly: 1..maxCount with the lower bound applied last, so
            // maxCount 0 still yields 1.
            currentCount = Mathf.Max(1, Mathf.Min(maxCount, value));

            __UI_Label_EnchantCount.text = string.Format("{0} / {1}", currentCount, maxCount);

            RuneUpgradeTable tdData = RuneUpgradeTable.Get(runeGrade);

            if (tdData == null)
                return;

            CommonDataClass.DC_ACCOUNT_INFO accountInfo = DataManager.Instance.accountInfo;
            // Powder and money scale with the amount. For example, needRunePowder 4 at amount 3
            // needs 12, so an owned count of 10 fails and the label reads "[FF0000]10 / 12".
            int needRunePowder = tdData.needRunePowder * currentCount;
            bool canDoRunePowder = accountInfo.rune_upg_cnt >= needRunePowder;
            // When enough powder is owned, the tag is [-], which in NGUI markup closes a color
            // span, so the text keeps its default color.
            __UI_Label_RuneDust.text = string.Format("[{0}]{1} / {2}", canDoRunePowder ? "-" : 0xFF0000.ToString("X6"), accountInfo.rune_upg_cnt, needRunePowder);

            int needMoney = tdData.needMoney * currentCount;
            bool canDoMoney = accountInfo.g_money >= needMoney;

            if (canDoMoney)
            {
                __UI_Label_GameMoney.text = needMoney.ToString();
            }
            else
            {
                __UI_Label_GameMoney.text = string.Format("[{0}]{1}", 0xFF0000.ToString("X6"), needMoney);
            }

            // The grade check here uses the table row's runeGrade, alongside the detail popup's
            // own grade below 6 check on the upgrade button.
            setConfirmButtonEnabled(canDoRunePowder && canDoMoney && tdData.runeGrade < 6);
        }

        private void setConfirmButtonEnabled(bool bEnabled)
        {
            // Both Reset and SetCount go through this method, keeping canDo equal to the button's
            // isEnabled.
            this.canDo = bEnabled;
            this.__UI_Button_Enchant.isEnabled = canDo;
        }

        public void addCount1()
        {
            SetCount(currentCount + 1);
        }

        public void addCount10()
        {
            SetCount(currentCount + 10);
        }

        public void subtractCount1()
        {
            SetCount(currentCount - 1);
        }

        public void subtractCount10()
        {
            SetCount(currentCount - 10);
        }

        public void Confirm()
        {
            if (!canDo)
                return;

            // Close is passed as the callback to Request_UpgradeRune rather than being called
            // here.
            RuneUILogic.Request_UpgradeRune(RuneGlobals.selectedRuneID, currentCount, () =>
            {
                Close();
            });
        }
    }
}
