/*
 * Popup that confirms buying the locked send slot. A WarriorPerform_SlotBuyOpen event shows it; it
 * displays the unlock price, and on OK asks WarriorPerformUILogic to unlock the slot.
 */
namespace Coma.OutGame.WarriorPerform
{
    using Action = System.Action;
    using Coma.Data;
    using Coma.Utility;
    using UnityEngine;

    public class SlotBuy : PopupBase
    {
        [Tooltip("금액")]
        public UILabel __UI_Label_Price;
        [Tooltip("설명")]
        public UILabel __UI_Label_Info;
        [Tooltip("확인 버튼")]
        public UIButton __UI_Button_OK;
        [Tooltip("취소 버튼")]
        public UIButton __UI_Button_Cancel;

        public override void Initialize(bool isAdditiveUI = false)
        {
            EventDelegate.Add(__UI_Button_OK.onClick, Confirm);
            EventDelegate.Add(__UI_Button_Cancel.onClick, Close);

            EventManager.Add<UILogicEvent.WarriorPerform_SlotBuyOpen>(this.OnBuySendSlotOpen);

            // Toggled on then off so Unity runs Awake on it while it stays hidden until opened.
            this.gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            // Two lookups: GlobalValueTable gives the price ID, and that PriceTable row's
            // price01Num is the amount; the info text reuses the formatted price.
            var price = PriceTable.Get((int)GlobalValueTable.Get((int)CommonDataClass.GlobalValueType.WARRIOR_PERFORM_SLOT_UNLOCK_PRICEID).valueNum).price01Num;
            this.__UI_Label_Price.text = price.currencyFormat();
            this.__UI_Label_Info.localize("UI.WarriorPerform.BuySlot.Info", __UI_Label_Price.text);
        }
        
        private void Confirm()
        {
            WarriorPerformUILogic.Request_UnlockWarriorPerformSlot(() =>
            {
                // Closes only when the unlock request calls back.
                this.Close();
            });
        }

        private void OnBuySendSlotOpen(UILogicEvent.WarriorPerform_SlotBuyOpen e)
        {
            this.Show();
        }
    }
}
