/*
 * Static helpers for the attendance server requests. Each method builds a success handler and
 * sends one request through NetworkManager. On reply, the handler stores the returned
 * attendance_info, grants any dropped rewards through DataManager, and queues result popups by
 * sending Attendance_RewardResultOpen events through openReward. The optional callback runs only
 * inside that success handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Coma.Game.GUI;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.Data;
using Coma.Data.Server;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Attendance {
	using Action = System.Action;
	public class AttendanceUILogic {
        public static void Request_CheckAttendance( Action callback = null ) {
            Action< JObject > networkSuccess = delegate ( JObject result ) {
				AttendanceGlobals.setAttendanceInfo( result[ "attendance_info" ] );

                if( callback != null ) callback();
            };
		
            NetworkManager.Instance.Request( CMMCMsgType.CheckAttendance, networkSuccess, null );
        }

        public static void Request_GetAttendanceReward( bool continueValue = false, Action callback = null ) {
            Action< JObject > networkSuccess = delegate( JObject result ) {
				// The info is stored before any popup is queued, because RewardResult reads
				// mon_cnt, cont_cnt and accum_cnt from AttendanceGlobals when it picks the
				// matching table row.
				AttendanceGlobals.setAttendanceInfo( result[ "attendance_info" ] );

                // All three drop lists are granted. Only the month and continue lists always get a
                // popup, and they are queued in that order; the accumulation popup is added last,
                // and only when hasRewardAccumulation is true.
                DataManager.Instance.AcquireReward( result[ "reward_drop_item_1" ] as JArray );
                DataManager.Instance.AcquireReward( result[ "reward_drop_item_2" ] as JArray );
                DataManager.Instance.AcquireReward( result[ "reward_drop_item_3" ] as JArray );

                openReward( result[ "reward_drop_item_1" ], RewardType.Month );
                openReward( result[ "reward_drop_item_2" ], RewardType.Continue );

                if( AttendanceGlobals.hasRewardAccumulation() ) {
                    openReward( result[ "reward_drop_item_3" ], RewardType.Accumulation );
                }

				if( callback != null ) callback();
            };

            // The bool is sent as 1 or 0 in the extra request argument.
            NetworkManager.Instance.Request( CMMCMsgType.GetAttendanceReward, networkSuccess, null, continueValue ? 1 : 0 );
		}

        public static void Request_GetAdvanceAttendanceReward( Action callback = null ) {
            Action< JObject > networkSuccess = delegate( JObject result ) {
				AttendanceGlobals.setAttendanceInfo( result[ "attendance_info" ] );

                DataManager.Instance.AcquireReward( result[ "reward_drop_item" ] as JArray );
                openReward( result[ "reward_drop_item" ], RewardType.Month );
                
				if( callback != null ) callback();
            };

            NetworkManager.Instance.Request( CMMCMsgType.GetAdvanceAttendanceReward, networkSuccess, null );
		}

        public static void Request_GetCashChargeAttendanceReward( int day, Action callback = null ) {
            Action< JObject > networkSuccess = delegate( JObject result ) {
				AttendanceGlobals.setAttendanceInfo( result[ "attendance_info" ] );

                DataManager.Instance.AcquireReward( result[ "reward_drop_item" ] as JArray );
                openReward( result[ "reward_drop_item" ], RewardType.Charge );

				if( callback != null ) callback();
            };

            // The requested day is forwarded as the extra request argument.
            NetworkManager.Instance.Request( CMMCMsgType.GetCashChargeAttendanceReward, networkSuccess, null, day );
		}

        /// <summary>
        /// Returns without sending when the key is absent from the reply. Otherwise the token is
        /// converted to a RewardDropItem list and sent with its reward type, which RewardResult
        /// uses to choose the title and the table lookup.
        /// </summary>
        static void openReward( JToken jt, RewardType rewardType ) {
            if( jt == null ) return;

            EventManager.Send< Attendance_RewardResultOpen >( new Attendance_RewardResultOpen( jt.ToObject< List< RewardDropItem > >(), rewardType ), false );
        }
    }
}
