/*
 * A popup that lists only the event types that currently exist and shows the content of the
 * selected type. Initialize subscribes to Event_Open. Start localizes the title, wires the scroll
 * view and close button, subscribes to list and selection change notifications, then builds the
 * menu. updateMenuData filters the inspector array by each event's hasEvent and keeps
 * EventGlobals.selectedEventMenuType on a visible entry. updateBySelectedEventMenuType toggles
 * content and redraws the rows. Opening refreshes event data, or requests the server-open-fund buy
 * count, before Show.
 */
using System;
using System.Collections.Generic;
using CommonDataClass;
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
            /** 이벤트 메인 */
            public class EventMain : PopupBase
            {
                /// <summary> 제목 </summary>
                [Tooltip("제목")]
                public UILabel __UI_Label_Title = null;

                /// <summary> 닫기 버튼 </summary>
                [Tooltip("닫기 버튼")]
                public UIButton __UI_Button_Close = null;

                /// <summary> 스크롤 목록 </summary>
                [Tooltip("스크롤 목록")]
                public SBBUIScrollView __UI_ScrollView = null;

                /// <summary> 메뉴 데이터 목록 </summary>
                [Tooltip("메뉴 데이터 목록")]
                public MenuData[] __UI_MenuDataArray = null;

                /// <summary>
                /// The visible subset of __UI_MenuDataArray in inspector order; onInitializeItem
                /// indexes into it, so its count must match the SetDataCount value.
                /// </summary>
                private List<MenuData> actualMenuDataList;

                /** 초기화 */
                public override void Initialize(bool isAdditiveUI = false)
                {
                    // Subscribed here because Unity runs Start only on an active object; this lets
                    // Event_Open reach the popup while it is still hidden.
                    EventManager.Add<Event_Open>(OnOpen);

                    // Briefly activating the object lets Unity run Awake on its components, after
                    // which it stays hidden until shown.
                    gameObject.SetActive(true);
                    gameObject.SetActive(false);
                }

                /** 시작 */
                protected override void Start()
                {
                    base.Start();

                    ZENMETORTextUtil.localize(__UI_Label_Title, "UI.Event.Main.Title");

                    // Set before the first updateMenuData so the scroll view can fill rows through
                    // this callback.
                    __UI_ScrollView.onInitializeItem = onInitializeItem;

                    EventDelegate.Add(__UI_Button_Close.onClick, delegate
                    {
                        Close();
                    });

                    // These listeners are added in Start, so list and selection changes are not
                    // tracked before the popup is first activated.
                    EventManager.Add<Event_EventListChanged>(OnEventListChanged);
                    EventManager.Add<Event_SelectedEventMenuTypeChanged>(OnSelectedEventMenuTypeChanged);

                    // updateMenuData may change selectedEventMenuType, so it must run before the
                    // layout reads it.
                    updateMenuData();
                    updateBySelectedEventMenuType();
                }

                /** 화면에 보이기 */
                private void _Show()
                {
                    /** 서버 오픈 자금에 이벤트가 있을 때만 구매 수량 갱신 */
                    if (EventGlobals.allEventData.serverOpenFundEvent.hasEvent == true)
                    {
                        // A null callback is passed; the else branch refreshes all event data
                        // locally instead, and Show follows directly after either branch.
                        EventUILogic.RequestEventGetServerOpenFundBuyCount(null);
                    }
                    else
                    {
                        EventGlobals.allEventData.refresh();
                    }
                    Show(null);
                }

                /** 메뉴 데이터 리스트 갱신 */
                private void updateMenuData()
                {
                    // A new list is built on each call; types missing from the switch, such as
                    // None, never appear.
                    actualMenuDataList = new List<MenuData>();
                    for (int i = 0, count = __UI_MenuDataArray.Length; i < count; ++i)
                    {
                        bool hasEvent = false;
                        switch (__UI_MenuDataArray[i].type)
                        {
                            case EventMenuType.LevelUp: { if (EventGlobals.allEventData.levelUpEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.Gunshot: { if (EventGlobals.allEventData.gunshotEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.Lottery: { if (EventGlobals.allEventData.lotteryEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.ServerOpenFund: { if (EventGlobals.allEventData.serverOpenFundEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.NConnect: { if (EventGlobals.allEventData.nConnectEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.KeepConnect: { if (EventGlobals.allEventData.keepConnectEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.VIPPackageDisposable: { if (EventGlobals.allEventData.disposableVIPPackageEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.VIPPackageRepeatable: { if (EventGlobals.allEventData.repeatableVIPPackageEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.HotSale: { if (EventGlobals.allEventData.hotSaleEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.CashConsume: { if (EventGlobals.allEventData.cashConsumeEvent.hasEvent == true) { hasEvent = true; } break; }
                            case EventMenuType.CashCharge: { if (EventGlobals.allEventData.cashChargeEvent.hasEvent == true) { hasEvent = true; } break; }
                        }

                        if (hasEvent == true)
                        {
                            actualMenuDataList.Add(__UI_MenuDataArray[i]);
                        }
                    }

                    // The scroll view is sized to the filtered list, not to the inspector array.
                    __UI_ScrollView.SetDataCount(actualMenuDataList.Count);

                    if (actualMenuDataList.Count > 0)
                    {
                        // The current selection is kept if still visible, otherwise it falls back
                        // to the first visible entry. Example: HotSale selected but ended, with
                        // visible [LevelUp, Lottery], gives LevelUp; an empty list gives None.
                        if (actualMenuDataList.Exists(x => x.type == EventGlobals.selectedEventMenuType) == false)
                        {
                            EventGlobals.selectedEventMenuType = actualMenuDataList[0].type;
                        }
                    }
                    else
                    {
                        EventGlobals.selectedEventMenuType = EventMenuType.None;
                    }
                }

                /** 선택된 메뉴 타입에 맞추어 레이아웃 갱신 */
                private void updateBySelectedEventMenuType()
                {
                    for (int i = 0, count = __UI_MenuDataArray.Length; i < count; ++i)
                    {
                        // Walks the full array, so content for hidden types is deactivated too.
                        __UI_MenuDataArray[i].content.SetActive(__UI_MenuDataArray[i].type == EventGlobals.selectedEventMenuType);
                    }

                    // Redraws the rows so their selection markers follow the new type.
                    __UI_ScrollView.Refresh(true);
                }

                /// <summary> 스크롤에서 아이템 생성/갱신 </summary>
                private void onInitializeItem(GameObject go, int index)
                {
                    // An index of -1 is passed as null so the row clears itself through reset.
                    go.GetComponent<EventMenuListItem>().setData(index == -1 ? null : actualMenuDataList[index]);
                }

                /** 알림 이벤트 */
                private void OnOpen(Event_Open e)
                {
                    _Show();
                }

                /** 알림 이벤트 */
                private void OnEventListChanged(Event_EventListChanged e)
                {
                    // Only the menu list is rebuilt here; the layout is updated when the
                    // selection-change notification arrives.
                    updateMenuData();
                }

                /** 알림 이벤트 */
                private void OnSelectedEventMenuTypeChanged(Event_SelectedEventMenuTypeChanged e)
                {
                    updateBySelectedEventMenuType();
                }
            }
        }
    }
}
