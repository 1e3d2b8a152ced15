/*
 * Scroll list of received warrior perform requests that are still unconfirmed. A
 * WarriorPerform_SetReceiveList event carries a JSON array that convertData filters and hands to
 * setData, which replaces the list and sets the scroll view's row count; the scroll view then
 * calls onInitializeItem to fill a row. A WarriorPerform_ConfirmPointReceived event removes the
 * confirmed request by uid, and a friend list refresh redraws the rows.
 */
namespace Coma.OutGame.WarriorPerform
{
    using System.Collections.Generic;
    using CommonDataClass;
    using Coma.UI.Component;
    using UnityEngine;
    using Newtonsoft.Json.Linq;

    public class Receive : ZENMETORContainerBase
    {
        [Tooltip("목록")]
        public SBBUIScrollView __UI_ScrollView;

        private List<DC_RECV_WARRIOR_PERFORM_REQ> dataList;
        
        private void Awake()
        {
            this.__UI_ScrollView.onInitializeItem = this.onInitializeItem;
            
            EventManager.Add<Coma.OutGame.UILogicEvent.Friend_RefreshFriendList>(this.OnRefreshFriendList);
            EventManager.Add<UILogicEvent.WarriorPerform_SetReceiveList>(this.OnSetReceive);
            EventManager.Add<UILogicEvent.WarriorPerform_ConfirmPointReceived>(this.OnConfirmPointReceived);
        }

        private void convertData(JArray recv_req)
        {
            var dataList = new List<DC_RECV_WARRIOR_PERFORM_REQ>();
            for (int i = 0, length = recv_req.Count; i < length; ++i)
            {
                var item = recv_req[i].ToObject<DC_RECV_WARRIOR_PERFORM_REQ>();
                // Only entries with confirm 0 are kept, so confirmed ones never reach the list.
                if (item.confirm == 0)
                {
                    dataList.Add(item);
                }
            }

            this.setData(dataList);
        }

        private void setData(List<DC_RECV_WARRIOR_PERFORM_REQ> list)
        {
            this.dataList = list;
            this.__UI_ScrollView.SetDataCount(this.dataList.Count);
        }

        public void onInitializeItem(GameObject go, int index)
        {
            var data = go.GetComponent<ReceiveListItem>();
            // An index of -1 passes null, which clears the row.
            data.SetData((index == -1) ? null : this.dataList[index]);
        }

        private void OnRefreshFriendList(Coma.OutGame.UILogicEvent.Friend_RefreshFriendList e)
        {
            this.__UI_ScrollView.Refresh();
        }

        private void OnSetReceive(UILogicEvent.WarriorPerform_SetReceiveList e)
        {
            this.convertData(e.recv_req);
        }
        private void OnConfirmPointReceived(UILogicEvent.WarriorPerform_ConfirmPointReceived e)
        {
            // Before the first list arrives dataList is null, so a confirm event is ignored.
            if (this.dataList == null || this.dataList.Count == 0)
            {
                return;
            }
            var index = this.dataList.FindIndex((DC_RECV_WARRIOR_PERFORM_REQ x) => { return x.uid == e.confirm_recv_req.uid; });
            if (index == -1)
            {
                return;
            }
            this.dataList.RemoveAt(index);
            // Setting the count again makes the scroll view match the shorter list.
            this.__UI_ScrollView.SetDataCount(this.dataList.Count);
        }
    }
}
