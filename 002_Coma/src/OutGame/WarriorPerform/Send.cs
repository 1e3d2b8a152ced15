/*
 * Sent-list tab with fixed send slots plus lock overlays for the cash and VIP slots. Awake gives
 * each SendListItem its index and subscribes to the update and friend refresh events. Each of
 * those, and Start, runs updateData, which refreshes every item and shows an overlay only while
 * WarriorPerformGlobals reports its slot as Locked. Clicking the cash overlay raises
 * WarriorPerform_SlotBuyOpen, which SlotBuy listens for.
 */
namespace Coma.OutGame.WarriorPerform
{
    using UnityEngine;

    public class Send : ZENMETORContainerBase
    {
        [Tooltip("보낸 목록 항목(3개)")]
        public SendListItem[] __UI_SendListItem;
        [Tooltip("캐시 잠김 표시")]
        public GameObject __UI_LockedCash;
        [Tooltip("VIP 잠김 표시")]
        public GameObject __UI_LockedVIP;
        
        private void Awake()
        {
            for (int i = 0, length = this.__UI_SendListItem.Length; i < length; ++i)
            {
                this.__UI_SendListItem[i].SetIndex(i);
            }
            // The cash overlay's own UIButton is the purchase trigger; the VIP overlay gets no
            // click handler here.
            EventDelegate.Add(this.__UI_LockedCash.GetComponent<UIButton>().onClick, this.BuySendSlot);

            EventManager.Add<UILogicEvent.WarriorPerform_UpdateSendList>(this.OnUpdateSendList);
            EventManager.Add<Coma.OutGame.UILogicEvent.Friend_RefreshFriendList>(this.OnRefreshFriendList);
        }
        
        private void Start()
        {
            this.updateData();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the same delegate added in Awake, looked up again from the overlay's
            // UIButton.
            EventDelegate.Remove(this.__UI_LockedCash.GetComponent<UIButton>().onClick, this.BuySendSlot);
        }

        private void updateData()
        {
            for (int i = 0, length = this.__UI_SendListItem.Length; i < length; ++i)
            {
                this.__UI_SendListItem[i].updateData();
            }
            this.__UI_LockedCash.SetActive(WarriorPerformGlobals.GetStatusAt(WarriorPerformGlobals.SLOT_INDEX_CASH) == WarriorPerformSlotStatus.Locked);
            this.__UI_LockedVIP.SetActive(WarriorPerformGlobals.GetStatusAt(WarriorPerformGlobals.SLOT_INDEX_VIP) == WarriorPerformSlotStatus.Locked);
        }

        private void BuySendSlot()
        {
            EventManager.Send<UILogicEvent.WarriorPerform_SlotBuyOpen>();
        }

        private void OnUpdateSendList(UILogicEvent.WarriorPerform_UpdateSendList e)
        {
            this.updateData();
        }

        private void OnRefreshFriendList(Coma.OutGame.UILogicEvent.Friend_RefreshFriendList e)
        {
            this.updateData();
        }
    }
}
