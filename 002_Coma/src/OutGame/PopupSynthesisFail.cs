/*
 * Result popup after a failed synthesis. It shows the refunded gold (hidden when zero), the item
 * handed back, and the materials that can be recovered with their total restore cost. The
 * recoverable list comes from EquipmentGlobals.synethsis.GetRecovery. One entry matching the shown
 * item is left out. The Recover button asks for confirmation through the attached message box; on
 * yes it sends a RecoverSynthesisItem request, adds the returned items, broadcasts a
 * RefreshEquipItem event and closes. Tooltips are turned on while the popup is set up and off
 * again in Close.
 */
using UnityEngine;
using Coma.Game.GUI;
using Coma.Network;
using CommonDataClass;
using Coma.Utility;
using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame.Event;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame
{
	public class PopupSynthesisFail : PopupBase
	{
        [System.Serializable]
        public struct RecoveryAttributes
        {
            public UIGrid grid;

            public UILabel price;
            public UIButton recoverButton;

            public MessageBox confirm;
            public UILabel popupPrice;
        }

        public RewardSlot money;

		public ItemButton item;

		public UIGrid rewardGrid;

        public RecoveryAttributes recoveryAttributes;

        public void Show(int money, long uid, Callback callback = null)
		{
            base.Show(callback);

            // No gold was saved, so the reward slot is hidden instead of showing 0.
            if (money == 0)
			{
				this.money.gameObject.SetActive(false);
			}
			else
			{
				this.money.gameObject.SetActive(true);
				this.money.SetReward(GameResourceType.GAME_MONEY, money, 1);
			}
            
            var itemInfo = Singleton<DataManager>.Instance.FindItem(uid);
            item.SetItem(false, false, itemInfo);

            rewardGrid.Reposition();

            SetRecoverInfo(itemInfo);
        }

        void SetRecoverInfo(DC_ITEM info)
        {
            List<DC_ITEM> listItem = EquipmentGlobals.synethsis.GetRecovery();

            // 합성 실패로 잡아준 합성재료아이템은 제외처리합니다.
            for (int i = 0; i < listItem.Count; i++)
            {
                DC_ITEM item = listItem[i];
                if (info.sid == item.sid && info.lv == item.lv && info.u_lv == item.u_lv)
                {
                    listItem.Remove(item);
                    break;
                }
            }

            int idx = 0;

            int priceSum = 0;

            for (int i = 0; i < listItem.Count; i++)
            {
                DC_ITEM item = listItem[i];

                // Grid children are filled in list order, one per recoverable item.
                Transform child = recoveryAttributes.grid.GetChild(idx++);

                ItemButton itemButton = child.GetComponent<ItemButton>();
                itemButton.SetItem(false, false, item);

                ItemTable itemInfo = ItemTable.Get(item.sid);
                // The restore price depends on each material's grade: its synthesis record names a
                // PriceTable row whose price01Num is summed. For example, materials costing 500
                // and 1000 give "1,500".
                ItemSynthesisTable synthesisItem = ItemSynthesisTable.Find(e => e.grade == itemInfo.grade);

                PriceTable price = PriceTable.Get(synthesisItem.restoreCost);
                priceSum += price.price01Num;
            }

            recoveryAttributes.price.text = priceSum.ToString("N0");
            recoveryAttributes.popupPrice.text = priceSum.ToString("N0");

            // Set replaces any earlier handler, so showing the popup again does not queue repeated
            // recover requests.
            EventDelegate.Set(recoveryAttributes.recoverButton.onClick, () => {

                OnRecoverClick();
            });

            SceneBase.tooltipSetting.show = true;
        }

        public override void Close()
        {
            // Tooltips are switched off again before the base close runs.
            SceneBase.tooltipSetting.show = false;

            base.Close();
        }


        void OnRecoverClick()
        {
            // The confirmation box gets an empty message string.
            recoveryAttributes.confirm.Show(string.Empty, MessageBox.Type.YESNO, OnRecoverConfirm);
        }

        void OnRecoverConfirm(bool response)
        {
            // The confirmation box is closed first whichever answer was given.
            recoveryAttributes.confirm.Close();
            if(response == true)
            { 

                System.Action<JObject> OnGetResult = (result) =>
                {
                    // Each entry of "recover_item" is converted to an item record and added to the
                    // player's data before the inventory refresh is broadcast.
                    JArray itemArr = (JArray)result["recover_item"];
                    for (int i = 0; i < itemArr.Count; ++i)
                    {                    
                        Singleton<DataManager>.Instance.AddItem(itemArr[i].ToObject<DC_ITEM>());
                    }
                
                    EventManager.Send(new RefreshEquipItem(), false);
                    Close();
                };

                // The popup closes on both success and failure of the request.
                Singleton<NetworkManager>.Instance.Request(CMMCMsgType.RecoverSynthesisItem, OnGetResult, () => Close());
            }
        }
    }
}
