/*
 * Holds the shared state of the three send slots as static data. It merges server slot info into
 * this state and works out each slot's lock and send status. It also decides when a sent master's
 * time is up. The server data comes in through setWarriorPerformInfo, which calls setSendData for
 * each slot, then updateStatus, then sends an update event. The UI writes local friend and master
 * picks through the setters. CleanUpTemporaryData drops those picks for unsent slots. Time checks
 * compare server UTC against the send time plus an hour count read from GlobalValueTable.
 */
using UnityEngine;
using Coma.OutGame;
using Coma.Data;
using Coma.OutGame.Friend;
using Coma.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;
using Coma.Data.Server;
using System;
using CommonDataClass;

namespace Coma.OutGame.WarriorPerform
{
    public class WarriorPerformGlobals
    {
   
		public const int TYPE_INTERVAL_HOUR_1 = 1;
		public const int TYPE_INTERVAL_HOUR_2 = 2;
		public const int TYPE_INTERVAL_HOUR_3 = 3;
		
		/// <summary>
		/// Slot 0 is never locked. Slot 1 is locked while its masterID is -1. Slot 2 is unlocked
		/// only when the VIP table entry for the account's level has slotUPWarriorPerform above
		/// zero.
		/// </summary>
		public const int SLOT_INDEX_CASH = 1;
		public const int SLOT_INDEX_VIP = 2;

		public static int sendListIndex = 0;
		public static long selectedFriendID = -1;

        /// <summary>
        /// Index i matches server fields f(i+1), slot(i+1), s(i+1)_type and s(i+1)_time.
        /// </summary>
        static SendData[] sendDataList = new SendData[3] { new SendData(), new SendData(), new SendData() };

        public static void CleanUpTemporaryData () {
            for (int i=0, count=sendDataList.Length; i<count; ++i) {
                // This only touches slots still waiting to be sent, so slots that are out or
                // returning are left alone.
                if (sendDataList[i].status == WarriorPerformSlotStatus.BeforeSend) {
                    sendDataList[i].friendID = 0;
                    sendDataList[i].masterID = 0;
                }
            }
        }
        
		//-----------------------------------------------------------
		public static int GetSendDataCount()
		{
			return sendDataList.Length;
		}

		//-----------------------------------------------------------
		public static SendData GetSendDataAt(int index)
		{
			return sendDataList[index];
		}

		//-----------------------------------------------------------
		public static WarriorPerformSlotStatus GetStatusAt(int index)
		{
			return sendDataList[index].status;
		}

		//-----------------------------------------------------------
		public static void SetSendFriend(int index, long friendID = 0)
		{
			sendDataList[index].friendID = friendID;
		}

		//-----------------------------------------------------------
		public static void SetSendMaster(int index, int masterID = 0)
		{
			sendDataList[index].masterID = masterID;
		}

		//-----------------------------------------------------------
		public static void setWarriorPerformInfo(DC_WARRIOR_PERFORM_INFO wpi, bool overwriteAll)
		{
			if (wpi == null)
				return;
		
			setSendData(0, wpi.f1_uid, wpi.slot1, wpi.s1_type, wpi.s1_time, overwriteAll);
			setSendData(1, wpi.f2_uid, wpi.slot2, wpi.s2_type, wpi.s2_time, overwriteAll);
			setSendData(2, wpi.f3_uid, wpi.slot3, wpi.s3_type, wpi.s3_time, overwriteAll);

			updateVIPSlot();
			
            // 갱신
            EventManager.Send(new WarriorPerform_UpdateSendList());
		}
		
		//-----------------------------------------------------------
		static void setSendData(int index, long friendID, int masterID, int type, DateTime sendTime, bool overwriteAll)
		{
			SendData sendData = sendDataList[index];
			
			// 잠금상태인 경우면 무조건 덮어쓴다
			if (sendData.masterID == -1) {
				overwriteAll = true;
			}
			
			// When not overwriting, a server masterID of 0 leaves the slot as it is. This keeps a
			// master chosen locally for a slot that has not been sent yet.
			if (!overwriteAll && masterID == 0)
				return;
			
			sendData.friendID = friendID;
			sendData.masterID = masterID;
			sendData.type = type;
			sendData.sendTime = sendTime;
			
			// 상태체크
			updateStatus(index);
		}
		
		//-----------------------------------------------------------
		static void updateStatus(int index)
		{
			SendData sendData = sendDataList[index];
			
			bool isLock = true;
			if (index == SLOT_INDEX_CASH) {
				if (sendData.masterID != -1) {
					isLock = false;
				}
			}
			else if (index == SLOT_INDEX_VIP) {
				VipTable vipTable = VipTable.Get(DataManager.Instance.accountInfo.vip_lv);
				if (vipTable != null && 0 < vipTable.slotUPWarriorPerform) {
					isLock = false;
				}
			}
			else {
				isLock = false;
			}
			
			if (isLock) {
				sendData.status = WarriorPerformSlotStatus.Locked;
			}
			else {
				WarriorPerformSlotStatus status = WarriorPerformSlotStatus.BeforeSend;
				// The slot counts as sent only when both type and friendID are positive. In every
				// other case it stays BeforeSend.
				if (0 < sendData.type && 0 < sendData.friendID) {
					if (0 < sendData.masterID) {
						status = WarriorPerformSlotStatus.AfterSendAndBeforeCancel;
					}
					else if (isTimeOver(sendData.sendTime, sendData.type)) {
                        sendData.friendID = 0;
					}
					else {
						status = WarriorPerformSlotStatus.AfterSendAndAfterCancel;
					}
				}
                sendData.status = status;
			}
		}

		//-----------------------------------------------------------
		static bool isTimeOver(DateTime sendTime, int type)
		{
			int hour = getHour(type);
			// Example: sendTime is 10:00 UTC and the table gives 2 hours for the type. The time
			// counts as over from 12:00 server UTC onward. If the type is unknown, the hour count
			// is 0 and the time is over as soon as sendTime is reached.
			return (NetworkManager.Instance.ServerUtcNow >= sendTime.AddHours(hour));
		}

		//-----------------------------------------------------------
		static void updateVIPSlot()
		{
			updateStatus(SLOT_INDEX_VIP);
		}
		public static void updateAfterAccountInfoChanged() {
			updateVIPSlot ();
			EventManager.Send(new WarriorPerform_UpdateSendList());
		}


		//-------------------------------------------------------
		public static bool isValidTypeIntervalHour(int type)
		{
			// These cases compare against the GlobalValueType values themselves, not against the
			// hour types 1 to 3.
			switch (type) {
				case (int)GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR:
				case (int)GlobalValueType.WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR:
				case (int)GlobalValueType.WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR:
					return true;
			}
			return false;
		}

		//-------------------------------------------------------
		public static int convertHourEnumToInt(GlobalValueType type)
		{
			switch (type) {
				case GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR:
					return 1;
				case GlobalValueType.WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR:
					return 2;
				case GlobalValueType.WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR:
					return 3;
			}
			return -1;
		}
		
		//-------------------------------------------------------
		public static GlobalValueType convertHourIntToEnum(int type)
		{
			switch (type) {
				case 1:
					return GlobalValueType.WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR;
				case 2:
					return GlobalValueType.WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR;
				case 3:
					return GlobalValueType.WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR;
			}
			// An unknown type gives enum value 0. getHour treats that as a 0-hour interval.
			return (GlobalValueType)0;
		}

		//-------------------------------------------------------
		public static int getHour(int type)
		{
			var enumType = convertHourIntToEnum(type);
			if (enumType == 0)
				return 0;
				
			// The hour count comes from the table row keyed by the enum value and is cut to an
			// int.
			return (int)GlobalValueTable.Get((int)enumType).valueNum;
		}
		/// <summary>
		/// Returns true as soon as any slot is still out with its master (AfterSendAndBeforeCancel)
		/// and past its interval. WarriorPerform uses this to decide whether to request the reward.
		/// </summary>
		public static bool checkWarriorPerformDone() {

			bool isWarriorPerformDone = false;
			for (int i = 0, count = GetSendDataCount(); i < count; ++i) {
				SendData sendData = GetSendDataAt(i);
				if (sendData.status == WarriorPerformSlotStatus.AfterSendAndBeforeCancel &&
					isTimeOver(sendData.sendTime, sendData.type)) {
					// 우정포인트를 수령하지 않은 상태로 시간이 경과한 경우
					isWarriorPerformDone = true;
					break;
				}
			}
			return isWarriorPerformDone;
		}
    }
}
