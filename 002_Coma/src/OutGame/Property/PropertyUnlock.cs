/*
 * A popup opened by the `Property_UnlockOpen` event. It shows the unlock price for the selected
 * slot and enables OK only if the account can pay. Confirming sends the unlock request, and the
 * popup closes after the server succeeds.
 */
using UnityEngine;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.Utility;
using Coma.OutGame.Event;

namespace Coma.OutGame.Property
{
  using Action = System.Action;
  public class PropertyUnlock : PopupBase
  {
    [Tooltip("제목")]
    public UILabel __Label_Title;

    [Tooltip("언락 금액")]
    public UILabel __Label_Price;

    [Tooltip("확인 버튼")]
    public UIButton __Button_OK;

    public override void Initialize(bool isAdditiveUI = false)
    {
      EventDelegate.Add(__Button_OK.onClick, Confirm);

      EventManager.Add<Property_UnlockOpen>(OnUnlockOpen);

      // UI 한번 활성화 처리해주기
      gameObject.SetActive(true);
      gameObject.SetActive(false);
    }

    protected override void Start()
    {
      base.Start();

      __Label_Title.localize("UI.Property.Unlock.Title");
    }

    void OnUnlockOpen(Property_UnlockOpen e)
    {
      // OK stays disabled while the price is worked out.
      __Button_OK.isEnabled = false;

      int unlockPrice = 0;
      PropertyTable propertyTable = PropertyTable.Get(PropertyGlobals.selectedSlotIndex + 1);

      if (propertyTable != null)
      {
        PriceTable priceTable = PriceTable.Get(propertyTable.priceID);

        if (priceTable != null)
        {
          // The price stays 0 when either table row is missing, so OK is then enabled for any
          // non-negative balance.
          unlockPrice = priceTable.price01Num;
        }
      }

      // "N0" formats with group separators and no decimals, for example 12000 as 12,000 in an
      // English culture.
      __Label_Price.text = unlockPrice.ToString("N0");

      __Button_OK.isEnabled = (DataManager.Instance.accountInfo.c_money >= unlockPrice);

      Show(null);
    }

    void Confirm()
    {
      // The server identifies the slot by its gain level, not by its index.
      PropertyUILogic.Request_UnlockPropertySlot(PropertyGlobals.getSelectedGainLevel(), () =>
      {
        Close();
      });
    }
	}
}
