/*
 * Drives the friend screen. Each configured tab button is wired to a tab type, the Kakao tabs are
 * hidden unless Kakao is the active channel and login, and the first visible tab becomes the
 * starting one. Selecting a tab shows its content and sends that tab's server or SDK request, with
 * flags that stop a request from repeating. Only the Kakao flags are cleared again, by delayed
 * Invoke refreshes that OnDestroy cancels. Notification events update the alarm markers on the tab
 * buttons, and a friend battle event loads the friend's account and moves to the arena-ready
 * scene.
 */
using CommonDataClass;
using UnityEngine;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.Utility;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Friend
{
    using Action = System.Action;
    public class Friend : OutGameScene
    {
        /// <summary>
        /// None is the default value of selectedTabType before Awake picks a tab, so the first
        /// setSelectedTabType call never hits the same-tab early return unless it is passed None
        /// itself.
        /// </summary>
        public enum TabType
        {
            None,
            GameFriend,
            InviteSend,
            InviteReceive,
            GameFriendSearch,

            KakaoFriend,
            KakaoFriendInvite,
        }
        
        /// <summary>
        /// One entry per tab, filled in the inspector. Every tab method finds entries by scanning
        /// Array_TabData linearly, and tabButton needs a UIToggle because updateBySelectedTabType
        /// reads one from it.
        /// </summary>
        [System.Serializable]
        public struct TabData
        {
            [Tooltip("탭 타입")]
            public TabType tabType;
            
            [Tooltip("탭 버튼")]
            public UIButton tabButton;
        
            [Tooltip("탭 내용")]
            public GameObject tabContent;
        }
        
        /// <summary>
        /// Awake maps the first active child of Grid_TabButton back to a TabData by comparing
        /// UIButton references, so the grid's children are expected to be the same buttons listed
        /// in Array_TabData.
        /// </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("탭 데이터")]
            public TabData[] Array_TabData;
            
            [Tooltip("탭 버튼 그리드")]
            public UIGrid Grid_TabButton;
        }
        
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// The tab currently shown. It starts as None and is compared on every selection, so
        /// clicking the open tab again does nothing.
        /// </summary>
        TabType selectedTabType;
        /// <summary>
        /// Set once friend info has been requested, and nothing in this class clears it. The
        /// GameFriend, invite and search tabs therefore share a single request per screen instance.
        /// </summary>
        bool bRequestedFriendInfo;
        /// <summary>
        /// Guards the registered and invitable Kakao requests. Each flag is reset by its own
        /// refresh method once the Invoke delay runs out.
        /// </summary>
        bool bRequestedRegisterFriend;
        bool bRequestedUnregisterFriend;

        protected override void Awake()
        {
            base.Awake();
            
            // Both Kakao managers live in the static FriendGlobals, so their lists outlast earlier
            // visits. Clearing them here makes the first Kakao tab request start again from the
            // first page.
            FriendGlobals.kakaoFriendManager.registeredFriendManager.clear();
            FriendGlobals.kakaoFriendManager.unregisteredFriendManager.clear();

            for (int i = 0, n = uiElements.Array_TabData.Length; i < n; ++i)
            {
                // This copy is declared inside the loop body, so each lambda captures its own
                // entry rather than the last one.
                TabData tabData = uiElements.Array_TabData[i];
                EventDelegate.Set(tabData.tabButton.onClick,
                    () => { setSelectedTabType(tabData.tabType); }
                );
            }

            // With Kakao off, the two Kakao tab buttons are deactivated and the grid is told to
            // skip inactive children before Reposition, so the remaining buttons close up.
            if (FriendGlobals.kakaoFriendManager.isEnabled() == false)
            {
                for (int i = 0, n = uiElements.Array_TabData.Length; i < n; ++i)
                {
                    if (uiElements.Array_TabData[i].tabType == TabType.KakaoFriend ||
                        uiElements.Array_TabData[i].tabType == TabType.KakaoFriendInvite)
                    {
                        uiElements.Array_TabData[i].tabButton.gameObject.SetActive(false);
                    }
                }

                uiElements.Grid_TabButton.hideInactive = true;
                uiElements.Grid_TabButton.Reposition();
            }

            // The first active child in grid order decides the starting tab.
            UIButton activatedTabButton = null;
            for (int i = 0, n = uiElements.Grid_TabButton.transform.childCount; i < n; ++i)
            {
                if (uiElements.Grid_TabButton.transform.GetChild(i).gameObject.activeSelf)
                {
                    activatedTabButton = uiElements.Grid_TabButton.transform.GetChild(i).GetComponent<UIButton>();
                    break;
                }
            }

            // GameFriend is the fallback when no grid child is active or when the active one is
            // not listed in Array_TabData.
            TabType tabType = TabType.GameFriend;
            if (activatedTabButton != null)
            {
                for (int i = 0, n = uiElements.Array_TabData.Length; i < n; ++i)
                {
                    if (uiElements.Array_TabData[i].tabButton == activatedTabButton)
                    {
                        tabType = uiElements.Array_TabData[i].tabType;
                        break;
                    }
                }
            }

            // selectedTabType is still None at this point, so this call both shows the tab and
            // sends its first request.
            setSelectedTabType(tabType);
        }

        protected override void Start()
        {
            base.Start();
            
            EventManager.Send(new SetCurrentScene(this, "Lobby", null));
            EventManager.Add<Notification>(OnNotificationHandler);
            EventManager.Add<UILogicEvent.Friend_Battle>(OnBattle);
    
            // Syncs the alarm markers once at start; later changes arrive through
            // OnNotificationHandler.
            updateNotification();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Pending Kakao refreshes are cancelled by method name so they do not run after the
            // scene is destroyed. These strings must match the refresh method names exactly.
            CancelInvoke("refreshRegisteredKakaoFriend");
            CancelInvoke("refreshUnregisteredKakaoFriend");
        }
        
        /// <summary>
        /// This is the entry point for every tab click and for Awake. A repeated selection of the
        /// open tab is ignored, so neither the UI update nor the request is redone.
        /// </summary>
        void setSelectedTabType(TabType tabType)
        {
            if (tabType == this.selectedTabType)
            {
                return;
            }
            
            this.selectedTabType = tabType;
            
            updateBySelectedTabType();
            requestToServerBySelectedTabType();
        }

        /// <summary>
        /// Turns on the toggle and content of the selected tab and hides the content of every other
        /// tab; the other tabs' toggles are not changed here.
        /// </summary>
        void updateBySelectedTabType()
        {
            for (int i = 0, n = uiElements.Array_TabData.Length; i < n; ++i)
            {
                if (uiElements.Array_TabData[i].tabType == selectedTabType)
                {
                    uiElements.Array_TabData[i].tabButton.GetComponent<UIToggle>().value = true;
                    uiElements.Array_TabData[i].tabContent.SetActive(true);
                    continue;
                }
                uiElements.Array_TabData[i].tabContent.SetActive(false);
            }
        }
        
        /// <summary>
        /// Routes the selected tab to its request. GameFriend clears the friend notification first,
        /// the invite and search tabs share the friend info request, and each Kakao tab starts its
        /// own paged load; None does nothing.
        /// </summary>
        void requestToServerBySelectedTabType()
        {
            switch (selectedTabType)
            {
                case TabType.GameFriend:
                    requestClearFriendNotification();
                    break;
                case TabType.InviteSend:
                case TabType.InviteReceive:
                case TabType.GameFriendSearch:
                {
                    requestGetFriendInfo();
                    break;
                }
                case TabType.KakaoFriend:
                {
                    requestRegisteredKakaoFriend();
                    break;
                }
                case TabType.KakaoFriendInvite:
                {
                    requestUnregisteredKakaoFriendInvite();
                    break;
                }
            }
        }

        void requestClearFriendNotification()
        {
            // When new_frd is 1, the flag is acknowledged first and friend info is requested
            // inside the ack callback, so the fetch follows the acknowledgement. Otherwise the
            // fetch is sent straight away.
            if (DataManager.Instance.newcntInfo.new_frd == 1)
            {
                DataManager.Instance.AckNewCntInfo(CommonDataClass.AckNewCntInfoType.FRIEND,
                    () => { requestGetFriendInfo(); }
                );
            }
            else
            {
                requestGetFriendInfo();
            }
        }

        void requestGetFriendInfo()
        {
            if (bRequestedFriendInfo)
            {
                return;
            }
            
            bRequestedFriendInfo = true;
            
            FriendUILogic.Request_GetFriendInfo();
        }
        
        /// <summary>
        /// Loads the next page of registered Kakao friends and schedules a full reset. Unity's
        /// Invoke delay is in seconds, so 1200 is 20 minutes, the same as
        /// KAKAO_DATA_REFRESH_TIME_MIN.
        /// </summary>
        void requestRegisteredKakaoFriend()
        {
            if (bRequestedRegisterFriend)
            {
                return;
            }

            bRequestedRegisterFriend = true;
            
            FriendGlobals.kakaoFriendManager.registeredFriendManager.requestNextData();

            Invoke("refreshRegisteredKakaoFriend", 1200);
        }

        void requestUnregisteredKakaoFriendInvite()
        {
            if (bRequestedUnregisterFriend)
            {
                return;
            }

            bRequestedUnregisterFriend = true;
            
            // Invitation info is requested first, and the page of invitable friends is only
            // requested inside its callback.
            FriendUILogic.Request_KakaofriendInvitationInfo(
                () => FriendGlobals.kakaoFriendManager.unregisteredFriendManager.requestNextData()
            );

            Invoke("refreshUnregisteredKakaoFriend", 1200);
        }

        /// <summary>
        /// Discards the loaded registered list and re-arms the request. The list reloads at once
        /// only if its tab is still open; otherwise it reloads when that tab is next selected.
        /// </summary>
        void refreshRegisteredKakaoFriend()
        {
            FriendGlobals.kakaoFriendManager.registeredFriendManager.clear();
            bRequestedRegisterFriend = false;

            if (selectedTabType == TabType.KakaoFriend)
            {
                requestToServerBySelectedTabType();
            }
        }

        /// <summary>
        /// Same reset as the registered list, applied to the invitable friends and the
        /// KakaoFriendInvite tab.
        /// </summary>
        void refreshUnregisteredKakaoFriend()
        {
            FriendGlobals.kakaoFriendManager.unregisteredFriendManager.clear();
            bRequestedUnregisterFriend = false;

            if (selectedTabType == TabType.KakaoFriendInvite)
            {
                requestToServerBySelectedTabType();
            }
        }
        
        /// <summary>
        /// Shows the child named "alarm" under the GameFriend button when new_frd is 1, and under
        /// the InviteReceive button when new_frd_req is 1. Other tabs are left alone.
        /// </summary>
        void updateNotification()
        {
            for (int i = 0, n = uiElements.Array_TabData.Length; i < n; ++i)
            {
                TabData tabData = uiElements.Array_TabData[i];
                if (tabData.tabType == TabType.GameFriend)
                {
                    tabData.tabButton.transform.SetChildActive("alarm", DataManager.Instance.newcntInfo.new_frd == 1);
                }
                else if (tabData.tabType == TabType.InviteReceive)
                {
                    tabData.tabButton.transform.SetChildActive("alarm", DataManager.Instance.newcntInfo.new_frd_req == 1);
                }                
            }
        }


        /// <summary>
        /// Asks the server for the friend's account by uid; the reply's visit_info becomes the
        /// opponent passed to ArenaReady.
        /// </summary>
        void OnBattle(UILogicEvent.Friend_Battle e)
        {
            System.Action<JObject> callback = (JObject result) =>
            {
                // The stage is the extra game mode entry whose sub type is FRIEND. If no such
                // entry exists, the reply is dropped and the scene stays as it is.
                Data.ExtraGameModeStage stage =
                    Data.ExtraGameModeStage.Find(item => item.gameModeSubType == (int)CommonDataClass.GameModeSubType.FRIEND);

                if (stage == null)
                {
                    return;
                }
                
                ChangeScene("ArenaReady",

                    new SceneParam
                    {
                        {"StageID",   stage.ID },
                        {"Opponent", result["visit_info"]},
                        {"PrevScene", "Friend"},
                    }
                );
            };

            NetworkManager.Instance.Request(CMMCMsgType.VisitAccount, callback, null, e.friend_uid);
        }

        // Event Handler //

        void OnNotificationHandler(Notification data)
        {
            // Re-reads the new counters on every notification event, so the markers follow
            // whatever DataManager holds at that moment.
            updateNotification();
        }
    }
}
