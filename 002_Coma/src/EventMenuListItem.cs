/*
 * Shows one row of the event popup's menu. setData fills the icon, localized name and selection
 * marker from a MenuData, or resets the row on null. Clicking the row writes its type to
 * EventGlobals.selectedEventMenuType. The notification marker asks the matching event object
 * whether something is pending, through hasUnreceivedReward, canToPlay or canToBuy depending on
 * the type.
 */
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using UnityEngine;

namespace Coma
{
    namespace OutGame
    {
        namespace Event
        {
            /** 이벤트 메뉴 아이템 */
            public class EventMenuListItem : MonoBehaviour
            {
                /// <summary> 이벤트 알림 표시 </summary>
                [Tooltip("이벤트 알림 표시")]
                public GameObject __UI_GameObject_Notification = null;

                /// <summary> 선택 표시 </summary>
                [Tooltip("선택 표시")]
                public GameObject __UI_GameObject_Selection = null;

                /// <summary> 아이콘 </summary>
                [Tooltip("아이콘")]
                public UISprite __UI_Sprite_Icon = null;

                /// <summary> 이름 </summary>
                [Tooltip("이름")]
                public UILabel __UI_Label_Name = null;

                /// <summary>
                /// Null until setData receives data and again after reset; while null, a click
                /// changes nothing.
                /// </summary>
                private MenuData menuData;

                protected void Awake()
                {
                    // Requires a UIButton on the same GameObject; without one, GetComponent
                    // returns null and reading onClick throws.
                    EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, delegate
                    {
                        if (menuData != null)
                        {
                            EventGlobals.selectedEventMenuType = menuData.type;
                        }
                    });
                }

                /** 데이터를 통한 설정 */
                public void setData(MenuData menuData)
                {
                    if (menuData == null)
                    {
                        reset();
                        return;
                    }

                    this.menuData = menuData;

                    __UI_Sprite_Icon.spriteName = menuData.icon;

                    // The key comes from the enum name. Example: HotSale gives
                    // "UI.Event.EventType.HotSale".
                    string localization_key = string.Format("UI.Event.EventType.{0}", menuData.type.ToString());
                    if (menuData.type == EventMenuType.NConnect)
                    {
                        // The NConnect name takes a day argument; 0 is used when no nConnect event
                        // is current.
                        int day = EventGlobals.allEventData.nConnectEvent.hasEvent == true ? EventGlobals.allEventData.nConnectEvent.getEvent().day : 0;
                        ZENMETORTextUtil.localize(__UI_Label_Name, localization_key, day);
                    }
                    else
                    {
                        ZENMETORTextUtil.localize(__UI_Label_Name, localization_key);
                    }

                    // Cleared first so a reused row never keeps a marker from its previous data.
                    __UI_GameObject_Selection.SetActive(false);
                    if (EventGlobals.selectedEventMenuType == menuData.type)
                    {
                        __UI_GameObject_Selection.SetActive(true);
                    }

                    // Must follow the assignment of menuData, because the notification check
                    // switches on it.
                    updateNotificationIcon();
                }

                /** 초기화 */
                private void reset()
                {
                    menuData = null;
                    __UI_Sprite_Icon.spriteName = null;
                    // The cast picks the string overload of localize, so the label is set from a
                    // null key.
                    ZENMETORTextUtil.localize(__UI_Label_Name, (string)null);
                    __UI_GameObject_Selection.SetActive(false);
                    __UI_GameObject_Notification.SetActive(false);
                }

                /** 알림 아이콘 갱신 */
                private void updateNotificationIcon()
                {
                    bool shouldNotify = false;
                    // Types outside this switch leave the notification hidden.
                    switch (menuData.type)
                    {
                        case EventMenuType.LevelUp: { if (EventGlobals.allEventData.levelUpEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                        case EventMenuType.Gunshot: { if (EventGlobals.allEventData.gunshotEvent.canToPlay() == true) { shouldNotify = true; } break; }
                        case EventMenuType.Lottery: { if (EventGlobals.allEventData.lotteryEvent.canToPlay() == true) { shouldNotify = true; } break; }
                        case EventMenuType.ServerOpenFund: { if (EventGlobals.allEventData.serverOpenFundEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                        case EventMenuType.NConnect: { if (EventGlobals.allEventData.nConnectEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                        case EventMenuType.KeepConnect: { if (EventGlobals.allEventData.keepConnectEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                        case EventMenuType.VIPPackageDisposable: { if (EventGlobals.allEventData.disposableVIPPackageEvent.canToBuy() == true) { shouldNotify = true; } break; }
                        case EventMenuType.VIPPackageRepeatable: { if (EventGlobals.allEventData.repeatableVIPPackageEvent.canToBuy() == true) { shouldNotify = true; } break; }
                        case EventMenuType.HotSale: { if (EventGlobals.allEventData.hotSaleEvent.canToBuy() == true) { shouldNotify = true; } break; }
                        case EventMenuType.CashConsume: { if (EventGlobals.allEventData.cashConsumeEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                        case EventMenuType.CashCharge: { if (EventGlobals.allEventData.cashChargeEvent.hasUnreceivedReward() == true) { shouldNotify = true; } break; }
                    }

                    __UI_GameObject_Notification.SetActive(shouldNotify);
                }
            }
        }
    }
}
