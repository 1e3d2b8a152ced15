/*
 * Popup that shows attendance reward results one at a time from a queue. Each
 * Attendance_RewardResultOpen event is appended to rewardList, and showNext pulls from it only
 * while no popup is shown. Close schedules closeEnd 0.4 seconds later, which clears shown and
 * pulls the next entry. For each entry, a type-specific method sets the labels, looks up the
 * matching table row and, if one is found, calls setRewards. setRewards opens the popup and fills
 * up to five slots by pairing table rewards with the server's drop items.
 */
using System.Collections.Generic;
using UnityEngine;

using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.UI.Component;

namespace Coma.OutGame.Attendance {
	public class RewardResult : PopupBase {
        /// <summary>
        /// Fixed slot count; Initialize requires both grids to have at least this many children, in
        /// matching order.
        /// </summary>
        const int REWARD_COUNT_MAX = 5;

        [Tooltip( "제목" )]
        public UILabel __UI_Label_Title;
        [Tooltip( "보상 아이템 그리드" )]
        public UIGrid __UI_RewardSlotEffectGrid;
        [Tooltip( "보상 아이템 그리드" )]
        public UIGrid __UI_RewardSlotGrid;
        [Tooltip( "설명" )]
        public UILabel __UI_Label_Info;
        [Tooltip( "버튼" )]
        public UIButton __UI_Button_Close;

        GameObject[] rewardSlotEffectArray;
        RewardSlot[] rewardSlotArray;

        /// <summary>
        /// Pending popups in arrival order; entries are taken and removed from the front.
        /// </summary>
        List< Attendance_RewardResultOpen > rewardList;

        /// <summary>
        /// Set from Show until closeEnd; while it is set, incoming events only queue.
        /// </summary>
        bool shown;

        public override void Initialize( bool isAdditiveUI = false ) {
            rewardList = new List< Attendance_RewardResultOpen >();

            rewardSlotEffectArray = new GameObject[ REWARD_COUNT_MAX ];
            rewardSlotArray = new RewardSlot[ REWARD_COUNT_MAX ];
            
            for( int i = 0; i < REWARD_COUNT_MAX; ++i ) {
                rewardSlotEffectArray[i] = __UI_RewardSlotEffectGrid.transform.GetChild(i).gameObject;
                rewardSlotArray[i] = __UI_RewardSlotGrid.transform.GetChild(i).GetComponent< RewardSlot >();
            }

            EventDelegate.Add( __UI_Button_Close.onClick, OnCloseButton );

			EventManager.Add< Attendance_RewardResultOpen >( OnRewardResultOpen );

            // 초기 숨김 처리
            gameObject.SetActive( true );
            gameObject.SetActive( false );

            reset();
		}

        public override void Show( PopupBase.Callback callback = null ) {
            shown = true;

            // The caller's callback is dropped; base.Show always receives null.
            base.Show( null );
        }

        public override void Close() {
            base.Close();

            // closeEnd is invoked by name after 0.4 seconds, so the next queued popup opens only
            // after that delay.
            Invoke( "closeEnd", 0.4f );
        }

        void OnCloseButton() {
            Close();
        }

        private void reset() {
            __UI_Label_Info.localize();

            for( int i = 0; i < REWARD_COUNT_MAX; ++i ) {
                rewardSlotArray[ i ].Reset();
                rewardSlotArray[ i ].gameObject.SetActive( false );
                rewardSlotEffectArray[ i ].SetActive( false );
            }
        }

        void closeEnd() {
            shown = false;

            showNext();
        }

        void showNext() {
            if( shown ) return;

            reset();
            
            showNextData();
        }

        void showNextData() {
            bool can_show = false;

            // Pops entries until one is displayed. An entry whose show method finds no table row,
            // or whose type has no case, is discarded, and the loop moves on to the next entry.
            while( rewardList.Count > 0 ) {
                Attendance_RewardResultOpen rewardTable = rewardList[ 0 ];
                rewardList.RemoveAt( 0 );

                switch( rewardTable.rewardType ) {
                    case RewardType.Month:          if( showMonth( rewardTable.rewardList ) ) can_show = true; break;
                    case RewardType.Continue:       if( showContinue( rewardTable.rewardList ) ) can_show = true; break;
                    case RewardType.Accumulation:   if( showAccumulation( rewardTable.rewardList ) ) can_show = true; break;
                    case RewardType.Charge:         if( showCharge( rewardTable.rewardList ) ) can_show = true; break;
                }

                if( can_show == true ) break;
            }
        }

        bool showMonth( List< RewardDropItem > list ) {
            __UI_Label_Title.localize( "UI.Attendance.RewardResult.Month.Title" );
            __UI_Label_Info.localize( "UI.Attendance.RewardResult.Month.Info", AttendanceGlobals.attendanceInfo.mon_cnt );

            // The row is matched on day equal to the current mon_cnt. The VIP copy applies only
            // when the row's VIP level is above 0 and the account's vip_lv reaches it: row level 3
            // with account level 4 qualifies, and row level 0 never does.
            AttendanceTable rewardTable = AttendanceTable.Find( x => x.day == AttendanceGlobals.attendanceInfo.mon_cnt );

            if( rewardTable != null ) {
                bool is_vip_reward = ( rewardTable.vIPLevel > 0 && DataManager.Instance.accountInfo.vip_lv >= rewardTable.vIPLevel );

                setRewards( rewardTable.rewardID, list, is_vip_reward );

                return true;
            }

            return false;
        }

        bool showContinue( List< RewardDropItem > list ) {
            __UI_Label_Title.localize( "UI.Attendance.RewardResult.Continue.Title" );
            __UI_Label_Info.localize( "UI.Attendance.RewardResult.Continue.Info", AttendanceGlobals.attendanceInfo.cont_cnt );

            // Row is fetched by the current consecutive count, cont_cnt.
            AttendanceConsecutivelyTable rewardTable = AttendanceConsecutivelyTable.Get( AttendanceGlobals.attendanceInfo.cont_cnt );

            if( rewardTable != null ) {
                setRewards( rewardTable.rewardID, list );

                return true;
            }

            return false;
        }

        bool showAccumulation( List< RewardDropItem > list ) {
            __UI_Label_Title.localize( "UI.Attendance.Main.Accumulation.Title" );
            __UI_Label_Info.localize( "UI.Attendance.RewardResult.Accumulation.Info", AttendanceGlobals.attendanceInfo.accum_cnt );

            // Row is matched on accumulateDay equal to accum_cnt.
            AttendanceAccumulateTable rewardTable = AttendanceAccumulateTable.Find( x => x.accumulateDay == AttendanceGlobals.attendanceInfo.accum_cnt );

            if( rewardTable != null ) {
                setRewards( rewardTable.rewardID, list );

                return true;
            }

            return false;
        }

        bool showCharge( List< RewardDropItem > list ) {
            __UI_Label_Title.localize( "UI.Attendance.RewardResult.Charge.Title" );
            __UI_Label_Info.localize( "UI.Attendance.RewardResult.Charge.Info", AttendanceGlobals.attendanceCharge_month, AttendanceGlobals.attendanceCharge_day );

            // Row must match both the stored charge month and the stored charge day.
            AttendanceChargeTable rewardTable = AttendanceChargeTable.Find( x => x.month == AttendanceGlobals.attendanceCharge_month && x.day == AttendanceGlobals.attendanceCharge_day );

            if( rewardTable != null ) {
                setRewards( rewardTable.rewardID, list );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs one table reward with an optional server drop item; when the drop item is present,
        /// setRewards displays it instead of the table data.
        /// </summary>
        class RewardData {
            public UIRewardData uiRewardData;
            public RewardDropItem rewardDropItem;
        }

        void setRewards( int rewardID, List< RewardDropItem > list, bool isVIP = false ) {
            // Show runs before the slots are filled, which sets shown so that events arriving
            // meanwhile only queue.
            Show();

            List< RewardData > rewardDataList = getRewardData( rewardID, list, isVIP );

            int lineMax = 0;

            int dataLength = rewardDataList.Count;
            // Entries beyond five are not displayed. Slots past the data count are reset and
            // hidden together with their effect objects.
            for( int i = 0; i < REWARD_COUNT_MAX; ++i ) {
                RewardSlot slot = rewardSlotArray[ i ];
                GameObject effect = rewardSlotEffectArray[ i ];

                if( i < dataLength ) {
                    RewardData rewardData = rewardDataList[ i ];

                    if( rewardData.rewardDropItem != null ) {
                        slot.SetReward( rewardData.rewardDropItem );
                    }
                    else {
                        slot.SetReward( rewardData.uiRewardData );
                    }

                    slot.gameObject.SetActive( true );

                    effect.SetActive( true );
                    // The effect tweens are replayed so that each newly filled slot animates
                    // again.
                    effect.transform.ReplayTweeners();

                    lineMax++;
                }
                else {
                    slot.Reset();

                    slot.gameObject.SetActive( false );
                    effect.SetActive( false );
                }
            }

            // maxPerLine is set to the number of filled slots so they sit on one row; 3 rewards
            // give maxPerLine 3, and zero falls back to 5.
            __UI_RewardSlotGrid.maxPerLine = lineMax > 0 ? lineMax : REWARD_COUNT_MAX;
            __UI_RewardSlotGrid.Reposition();

            __UI_RewardSlotEffectGrid.maxPerLine = lineMax > 0 ? lineMax : REWARD_COUNT_MAX;
            __UI_RewardSlotEffectGrid.Reposition();
        }

        List< RewardData > getRewardData( int rewardID, List< RewardDropItem > list, bool isVIP ) {
            List< RewardData > result = new List< RewardData >();

            // Each table reward of type ITEM_DROPID takes the front item of the server list, which
            // this method removes from the caller's list. Other reward types, or an ITEM_DROPID
            // when the list is empty, keep only the table data.
            List< UIRewardData > rewardList = SBBUIUtil.getReward( rewardID );
            int length = rewardList.Count;
            for( int i = 0; i < length; ++i ) {
                UIRewardData itemReward = rewardList[ i ];

                RewardData rewardData = new RewardData();
                rewardData.uiRewardData = itemReward;

                //보상 아이템. 서버에서 지급한 드랍 아이템을 가져온다.
                if( itemReward.type == GameResourceType.ITEM_DROPID && list.Count > 0) {
                    RewardDropItem reward = list[ 0 ];
                    list.RemoveAt( 0 );

                    rewardData.rewardDropItem = reward;
                }

                result.Add( rewardData );

                //VIP
                if( isVIP ) {
                    // The same RewardData is added a second time, so each VIP reward fills two
                    // slots; 3 table rewards become 6 entries, of which setRewards shows 5.
                    result.Add( rewardData );
                }
            }

            return result;
        }

        void OnRewardResultOpen( Attendance_RewardResultOpen e ) {
            // The event is always queued first; showNext then displays it at once only if no popup
            // is open.
            rewardList.Add( e );

            showNext();
        }
	}
}
