/*
 * Runs the scene where masters are sent out to friends. On start it registers event handlers,
 * loads friend info and then the slot data. Once that load has finished, it claims rewards from
 * any slot whose send time has passed. Every later slot-list update checks for claimable slots
 * again. A flag keeps a second claim from being sent while one is still waiting for its reply. The
 * scene also opens the reward popup and the master picker, and it clears unsent slot choices when
 * it is destroyed.
 */
using UnityEngine;
using Coma;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Friend;
using System.Collections.Generic;
using Coma.Utility;

namespace Coma.OutGame.WarriorPerform
{
	using Action = System.Action;
	public class WarriorPerform : OutGameScene
	{
	    [Tooltip("마스터 선택 프리팹")]
	    public GameObject selectMasterPrefab;

        [Tooltip("제목")]
        public UILabel __UI_Label_Title;

        SelectMasterPopup selectMasterPopup;
        
		// Use this for initialization
        protected override void Start()
        {
            base.Start();

            // 텍스트
            ZENMETORTextUtil.localize(__UI_Label_Title, "UI.WarriorPerform.Title");

			// 현재 스크린 설정
            EventManager.Send(new SetCurrentScene(this, "SelectGameMode", null));

            // 이벤트 리스너 등록
            EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
            EventManager.Add<WarriorPerform_UpdateSendList>(OnUpdateSendList);
            EventManager.Add<WarriorPerform_WarriorPerformNotificationOpen>(OnOpenWarriorPerformNotification);
            EventManager.Add<WarriorPerform_MasterSelectOpen>(OnOpenMasterSelect);
            
			// 친구 정보가 없을 수 있으므로 먼저 로드한다
            FriendUILogic.Request_GetFriendInfo (()=> {
                WarriorPerformUILogic.Request_GetWarriorPerform(()=> {
                
                    // The flag starts true, so the update events raised during this first load
                    // skip the reward check. After the load it is cleared and the check runs once
                    // by hand.
                    ignoreGetWarriorPerformReward = false;
                    checkWarriorPerformDone();
                });
            });
        }

        /// <summary>
        /// This flag is shared by Start, checkWarriorPerformDone and the reward-request callback.
        /// While it is true, every reward check returns at once.
        /// </summary>
        bool ignoreGetWarriorPerformReward = true;

        protected override void OnDestroy() {
            base.OnDestroy();
            // Unsent slots lose their friend and master choice when the scene goes away. Slots
            // that have already been sent keep their data.
            WarriorPerformGlobals.CleanUpTemporaryData();
        }

        void checkWarriorPerformDone() {
            // 씬 전환 되었으면 아예 무시하도록 한다.
            if (ignoreGetWarriorPerformReward)
                return;

            if (WarriorPerformGlobals.checkWarriorPerformDone()) {
                // Set before the request so update events raised while it is in flight cannot
                // send a second claim; released only when the request succeeds.
                ignoreGetWarriorPerformReward = true;
                WarriorPerformUILogic.Request_WarriorPerformGetReward(()=> { ignoreGetWarriorPerformReward = false; });
            }
        }

        void OnUpdateAccountInfo(UpdateAccountInfo e) {
            // A VIP level change can lock or unlock the VIP slot, so only that slot's status is
            // worked out again.
            WarriorPerformGlobals.updateAfterAccountInfoChanged();
        }

        private void OnUpdateSendList(WarriorPerform_UpdateSendList e)
        {
            checkWarriorPerformDone();
        }

        private void OnOpenWarriorPerformNotification(WarriorPerform_WarriorPerformNotificationOpen e)
        {
            // Once the popup scene has loaded, this handler unregisters itself and re-sends the
            // same event. Listeners in the loaded scene then get the data, and the re-send does
            // not start another load.
            additiveSceneLoader.LoadScene("WarriorPerformNotification", () => {
                EventManager.Remove<WarriorPerform_WarriorPerformNotificationOpen>(OnOpenWarriorPerformNotification);
                EventManager.Send(e);
            });
        }
        
        private void OnOpenMasterSelect(WarriorPerform_MasterSelectOpen e)
        {
            // The popup is made once from the prefab and used again on later opens.
            if(selectMasterPopup == null)
                selectMasterPopup = NGUITools.AddChild(gameObject, selectMasterPrefab).GetComponent<SelectMasterPopup>();
            selectMasterPopup.Open(SelectMasterPopup.MasterSelectType.WarriorPerform, null, (SelectMasterItemData data) => {
				// 마스터 정보 갱신
				WarriorPerformGlobals.SetSendMaster(WarriorPerformGlobals.sendListIndex, data.dcChar.sid);
				// The master is written into the slot at sendListIndex. The update event then
				// refreshes listeners and runs the reward check again.
				EventManager.Send(new WarriorPerform_UpdateSendList());
            }, 0);
        }
    }
}
