/*
 * Disassembly popup for the rune in RuneGlobals.selectedRuneID, opened by Rune_DisassembleOpen.
 * UpdateData clears everything, loads the item row, caps the amount at min(10, copies including
 * equipped) and stores the grade. SetCount then clamps the chosen amount and uses the
 * RuneDisassembleTable row for that grade to show the expected powder range and the money cost.
 * canDo is written only by Reset and SetCount and gates Confirm, which sends the decompose request
 * with Close as its callback. The add and subtract methods step the amount by 1 or 10 through
 * SetCount.
 */
using UnityEngine;

using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Rune
{
    using Action = System.Action;
    /// <summary>
    /// 룬 분해 UI.
    /// </summary>
    public class RuneDisassemble : PopupBase
    {
        #region 속성
        [Tooltip("RuneIcon 컴포넌트")]
        public RuneIcon __UI_RuneIcon;

        [Tooltip("룬 이름")]
        public UILabel __UI_Label_Name;

        [Tooltip("룬 효과")]
        public UILabel __UI_Label_Effect;

        [Tooltip("분해할 룬 개수")]
        public UILabel __UI_Label_DisassembleCount;

        [Tooltip("룬 가루")]
        public UILabel __UI_Label_RuneDust;

        [Tooltip("비용")]
        public UILabel __UI_Label_GameMoney;

        [Tooltip("분해 버튼")]
        public UIButton __UI_Button_Disassemble;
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
            // Reset runs before the listener is added, so the popup starts with zero counts and a
            // disabled button.
            Reset();

            // Event
            {
                EventManager.Add<Rune_DisassembleOpen>(OnDisassembleOpen);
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
            canDo = false;

            __UI_RuneIcon.Reset();
            ZENMETORTextUtil.localize(__UI_Label_Name);
            ZENMETORTextUtil.localize(__UI_Label_Effect);
            __UI_Label_DisassembleCount.text = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_RuneDust);
            __UI_Label_GameMoney.text = string.Empty;
            __UI_Button_Disassemble.isEnabled = false;
        }

        private void UpdateData()
        {
            // Resets first, so a missing item row leaves the popup blank with canDo false and the
            // button disabled.
            Reset();

            ItemTable data = ItemTable.Get(RuneGlobals.selectedRuneID);

            if (data == null)
                return;

            int sameRuneIDCountWithEquipped = DataManager.Instance.getRuneCountWithEquipped(RuneGlobals.selectedRuneID);

            // 분해는 10개 제한.
            maxCount = Mathf.Min(10, sameRuneIDCountWithEquipped);
            // runeGrade is the key SetCount uses into RuneDisassembleTable, so it must be stored
            // before SetCount(1) runs.
            runeGrade = data.grade;

            __UI_RuneIcon.SetSprite(data.itemIcon);
            __UI_RuneIcon.SetCount(sameRuneIDCountWithEquipped);
            ZENMETORTextUtil.localize(__UI_Label_Name, data.itemName);
            ZENMETORTextUtil.localizeFunc(__UI_Label_Effect, () => { return RuneGlobals.GetAbilityText(data); });

            SetCount(1);
        }

        private void SetCount(int value)
        {
            // Clamps to 1..maxCount, applying the lower bound last. With maxCount 7, a value of 11
            // gives 7 and 0 gives 1; with maxCount 0 the result is still 1.
            currentCount = Mathf.Max(1, Mathf.Min(maxCount, value));

            RuneDisassembleTable tdData = RuneDisassembleTable.Get(runeGrade);

            // If the grade has no table row, the labels, canDo and the button keep the values
            // Reset gave them, although currentCount has already changed.
            if (tdData == null) return;

            __UI_Label_DisassembleCount.text = string.Format("{0} / {1}", currentCount, maxCount);

            // The expected powder range scales linearly with the amount; for example, a row with
            // min 2 and max 5 at amount 3 shows 6 and 15.
            ZENMETORTextUtil.localize(__UI_Label_RuneDust, "UI.Rune.Disassemble.Main.RuneDustExpect", tdData.minRunePowder * currentCount, tdData.maxRunePowder * currentCount);

            CommonDataClass.DC_ACCOUNT_INFO accountInfo = DataManager.Instance.accountInfo;
            int needMoney = tdData.needMoney * currentCount;
            // Only accountInfo.g_money is compared against the cost. The same flag drives the
            // button, so Confirm and the button agree.
            canDo = accountInfo.g_money >= needMoney;

            if (canDo)
            {
                __UI_Label_GameMoney.text = needMoney.ToString();
            }
            else
            {
                // A shortfall is shown by wrapping the cost in an NGUI color tag built from
                // 0xFF0000 formatted as six hex digits.
                __UI_Label_GameMoney.text = string.Format("[{0}]{1}", 0xFF0000.ToString("X6"), needMoney);
            }

            __UI_Button_Disassemble.isEnabled = canDo;
        }

        // Event --------------------------------------------------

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

        // Event --------------------------------------------------

        private void OnDisassembleOpen(Rune_DisassembleOpen e)
        {
            // Data is loaded before Show here; RuneEnchant shows first and loads afterwards.
            UpdateData();

            Show();
        }

        public void Confirm()
        {
            if (!canDo)
                return;

            // Close is passed as the callback to Request_DecomposeRune; the popup is not closed
            // directly here.
            RuneUILogic.Request_DecomposeRune(RuneGlobals.selectedRuneID, currentCount, () =>
            {
                Close();
            });
        }
    }
}
