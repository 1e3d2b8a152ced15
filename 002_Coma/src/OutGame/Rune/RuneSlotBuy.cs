/*
 * The purchase popup for the extra rune slot, opened by Rune_SlotBuyOpen. _Show reads global value
 * row 15, whose valueNum is the PriceTable ID, and compares price01Num with the account's c_money
 * before opening the popup. If either row is missing, nothing is shown. Confirm sends the unlock
 * request and closes the popup in its callback.
 */
using UnityEngine;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Rune
{
    using Action = System.Action;
    public class RuneSlotBuy : PopupBase
    {
        [Tooltip("가격")]
        public UILabel __UI_Label_Price;
        
        [Tooltip("설명")]
        public UILabel __UI_Label_Info;

        [Tooltip("확인 버튼")]
        public UIButton __UI_Button_Confirm;
        
        public override void Initialize(bool isAdditiveUI = false)
        {
            // Starts with empty labels and a disabled confirm button, so nothing can be bought
            // before the first _Show.
            Reset();

            // UI 이벤트
            {
                EventDelegate.Add(this.__UI_Button_Confirm.onClick, DoBuy);
            }
            
            EventManager.Add<Rune_SlotBuyOpen>(OnSlotBuyOpen);
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
        
        private void Reset()
        {
            __UI_Label_Price.text = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_Info);
            
            __UI_Button_Confirm.isEnabled = false;
        }

        private void _Show()
        {
            const int globalValueTableID = 15;
            var globalValueTable = GlobalValueTable.Get(globalValueTableID);
            if (globalValueTable != null)
            {
                var priceTable = PriceTable.Get((int) globalValueTable.valueNum);
                if (priceTable != null)
                {
                    // The price label gets a color tag prefix: "[-]" when the player can pay,
                    // otherwise "[FF0000]". A price of 300 with 200 held gives "[FF0000]300".
                    int price = priceTable.price01Num;
                    bool bBuyable = DataManager.Instance.accountInfo.c_money >= price;
                    
                    // UI 데이터
                    {
                        // 가격
                        __UI_Label_Price.text = $"[{(bBuyable ? "-" : 0xFF0000.ToString("X6"))}]{price}";
                    
                        // 설명 
                        ZENMETORTextUtil.localize(__UI_Label_Info, "UI.Rune.RuneSlotBuy.Question", price);
                    }

                    // UI 이벤트
                    {
                        // 구입 버튼
                        __UI_Button_Confirm.isEnabled = bBuyable;
                    }
                    
                    // The popup opens even when the player cannot pay; in that case only the
                    // confirm button is disabled.
                    Show();
                }
            }
        }
        
        // event handler...
        
        private void OnSlotBuyOpen(Rune_SlotBuyOpen e)
        {
            _Show();
        }
        
        private void DoBuy()
        {
            RuneUILogic.Request_UnlockRuneSlot(() =>
            {
                Close();
            });
        }
    }
}
