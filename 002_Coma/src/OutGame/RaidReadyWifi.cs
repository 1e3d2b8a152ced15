/*
 * Prepares a networked raid through RoomManager. One row is created per room player and named by
 * guid so room events can find it; only the local player's row gets an active change button.
 * Choosing a master clears the local ready flag and sends the choice to the room. The start button
 * sets the ready flag, and the server starts the game once every player is ready. A disconnect,
 * all players leaving, or the top bar's back button returns to the Lobby.
 */
using Coma.Data;
using System.Collections.Generic;

namespace Coma.OutGame
{
    public class RaidReadyWifi : RaidReadyImpl
    {
        public override void Start()
        {
            uiRoot.SetStageInfo(uiRoot.stageID);
            uiRoot.SetVisibleSuperPeerMark(true);
            uiRoot.SetStartButtonState(RaidReady.StartButtonState.READY, new EventDelegate(OnClickStart));
            // Start stays disabled until a RoomChangeMaster event reports a master for the local
            // player's slot.
            uiRoot.SetStartButtonEnable(false);

            var playerList = RoomManager.Instance.playerList;
            uiRoot.InitMasterList(playerList.Count);
            for (var index = 0; index < playerList.Count; ++index)
            {
                RoomManager.PlayerInfo player = playerList[index];
                RaidReadyMasterItem item = uiRoot.GetMasterItem(index);
                item.name = player.guid;
                item.SetDisplayName(player.accountName, null);
                item.SetLevel(player.accountLevel);
                {
                    var gIndex = index;
                    item.SetChangeButtonOnClickHandler(new EventDelegate(() => OnClickChangeMaster(gIndex)));
                    // Only the row whose guid matches the local player can change its master.
                    item.SetChangeButtonEnable(RoomManager.Instance.LocalPlayerGUID == player.guid);
                }
            }

            EventManager.Add<Event.RoomChangeMaster>(OnRoomChangeMaster);
            EventManager.Add<Event.RoomPlayerReady>(OnRoomPlayerReady);
            EventManager.Add<Event.RoomDisconnectedFromServer>(OnRoomDisconnectedFromServer);
            EventManager.Add<Event.RoomPlayerExit>(OnRoomPlayerExit);
            EventManager.Add<Event.BeforeSceneChangeByTopBar>(OnTopBarBack);
        }

        public override void OnDestroy()
        {
            EventManager.Remove(this);
        }

        private void OnRoomChangeMaster(Event.RoomChangeMaster e)
        {
            if (RoomManager.Instance.LocalPlayerGUID == e.slotInfo.owner)
            {
                // An SID of 0 or less means no master is chosen, so the local player can only get
                // ready once their slot holds a positive SID.
                uiRoot.SetStartButtonEnable(0 < e.slotInfo.masterSID);
            }

            RaidReadyMasterItem item = uiRoot.GetMasterItem(e.slotIndex);
            if (item != null)
            {
                item.SetMasterSID(e.slotInfo.masterSID);
            }
        }

        private void OnRoomPlayerReady(Event.RoomPlayerReady e)
        {
            // Finds the row by the guid given to it as its name in Start.
            RaidReadyMasterItem item = uiRoot.FindMasterItem(e.playerGUID);
            item.SetReady(e.ready);

            // Only the server checks that all players are ready and starts the game.
            if (RoomManager.Instance.IsServer() && RoomManager.Instance.IsAllReady())
            {
                RoomManager.Instance.StartGame();
            }
        }

        private void OnRoomDisconnectedFromServer(Event.RoomDisconnectedFromServer e)
        {
            SceneBase.ShowMessage(Localization.Get("UI.Raid.Stop.SuperPeer"), MessageBox.Type.OK, delegate (bool answer)
            {
                uiRoot.ChangeScene("Lobby", null);
            });
        }

        private void OnRoomPlayerExit(Event.RoomPlayerExit e)
        {
            var item = uiRoot.FindMasterItem(e.playerGUID);
            uiRoot.RemoveMasterItem(item);            

            if (RoomManager.Instance.IsAllDisconnected())
            {
                SceneBase.ShowMessage(Localization.Get("UI.Raid.Stop.AllExit"), MessageBox.Type.OK, delegate (bool answer)
                {
                    uiRoot.ChangeScene("Lobby", null);
                });

                // The Lobby change waits for the message to be answered, but handlers are removed
                // and the room is shut down straight away.
                EventManager.Remove(this);
                RoomManager.Instance.Shutdown();
            }            
        }

        private void OnTopBarBack(Event.BeforeSceneChangeByTopBar e)
        {
            // 방 나가기 처리
            EventManager.Remove(this);
            // The room is shut down before leaving for the Lobby.
            RoomManager.Instance.Shutdown();

            uiRoot.ChangeScene("Lobby", null);
        }

        private void OnClickChangeMaster(int index)
        {
            //마스터 선택을 변경하면 ready는 풀린다.
            RoomManager.Instance.SetPlayerReady(false);

            // Stays 0 unless the slot at index exists and belongs to the local player; for
            // example, index 5 with four slots gives 0. The value is passed both as the popup's
            // list and as its initial pick.
            int curMasterSID = 0;
            {
                var slotList = RoomManager.Instance.slotList;
                if (slotList != null && 0 <= index && index < slotList.Count && slotList[index].owner == RoomManager.Instance.LocalPlayerGUID)
                {
                    curMasterSID = slotList[index].masterSID;
                }
            }

            uiRoot.selectMasterPopup.Open(SelectMasterPopup.MasterSelectType.MultiPlay, new int[] { curMasterSID }, (data) =>
            {
                // The choice only goes to the room. The row's icon changes when the room answers
                // with RoomChangeMaster, which OnRoomChangeMaster handles.
                RoomManager.Instance.SelectMaster(index, data.dcChar.sid, data.dcChar.lv, data.dcChar.star_grade);
            }, curMasterSID);
        }

        private void OnClickStart()
        {
            RoomManager.Instance.SetPlayerReady(true);
        }
    }
}
