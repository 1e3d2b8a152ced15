using Coma.Data;
using Coma.Network;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.Event
{
	public class GunshotEvent
	{
		private List<DC_EVENT_GUNSHOOT_SETTING> allEventList;
		private DC_EVENT_GUNSHOOT_SETTING currentEvent;
		private EventGunshoot myData;
		private bool cooltimeCompleted = false;

		public GunshotEvent()
		{
			allEventList = new List<DC_EVENT_GUNSHOOT_SETTING>();
			currentEvent = null;
			myData = null;
		}

		public bool hasEvent {
			get { return currentEvent != null; }
		}

		public DC_EVENT_GUNSHOOT_SETTING getEvent () {
			return currentEvent;
		}

		public EventGunshoot getMyData () {
			return myData;
		}
		
		/// <summary>
		/// Ended events are dropped; future ones are kept so refresh can find them later.
		/// </summary>
		public void setEventData(JToken jo) {
			allEventList.Clear ();
			currentEvent = null;
			cooltimeCompleted = false;
			
			if (jo == null)
				return;
			
			DateTime currentTime = Singleton<NetworkManager>.Instance.ServerUtcNow;
			Dictionary<string, DC_EVENT_GUNSHOOT_SETTING> eventDic = jo.ToObject<Dictionary<string, DC_EVENT_GUNSHOOT_SETTING>>();
			foreach (var value in eventDic.Values) {
				if (value.endDate < currentTime)
					continue;
				
				allEventList.Add (value);
			}
			
			refresh ();
		}

		public void refresh()
		{
			DateTime currentTime = Singleton<NetworkManager>.Instance.ServerUtcNow;
			// Only the first event in the window is used if several overlap.
			currentEvent = allEventList.Find (x => {
				return currentTime >= x.startDate && currentTime < x.endDate;
			});
		}

		public void setMyData (JToken jt) {
			cooltimeCompleted = false;
			
			// Missing progress becomes an empty record so isValid still holds and counts start
			// from zero.
			if (jt == null) {
				myData = new EventGunshoot();
			}
			else {
				myData = jt.ToObject<EventGunshoot>();
			}
		}

		public bool isValid () {
			return currentEvent != null && myData != null;
		}

		public bool canToPlay() {
			return isValid () &&
				getRemainingPlayCount () > 0 &&
				!(calculateRemainingCooltime () > 0);
		}
		
		public int getPlayCount() {
			// 이벤트 Key가 다를 경우, 아직 플레이를 한 번도 한것이 없거나 일별 초수에 포함되지 않았다면 플레이 횟수는 0
			if (isValid () &&
			    currentEvent.key == myData.key &&
			    myData.lastplaytime.IsInToday ())
				return myData.todayplay;
			
			return 0;
		}

		/// <summary>
		/// Total plays across days for this event key; shot cost grows with it.
		/// </summary>
		private int getTotalPlayCount() {
			// 이벤트 Key가 다를 경우, 아직 플레이를 한 번도 한것이 없을 경우는 플레이 횟수는 0
			if (isValid () &&
			    currentEvent.key == myData.key)
				return myData.totalplay;

			return 0; 
		}
		
		public int getRemainingPlayCount() {
			if (isValid ()) {
				// 이벤트 Key가 다를 경우, 아직 플레이를 한 번도 한것이 없거나 일별 초수에 포함되지 않았다면 남은 횟수는 이벤트에 명시된 값
				if (currentEvent.key == myData.key &&
				    myData.lastplaytime.IsInToday ())
					return currentEvent.todayplay - getPlayCount ();
				
				return currentEvent.todayplay;
			}
			
			return 0;
		}
		
		public int calculateRemainingCooltime()
		{
			if (!isValid ())
				return 0;

			if (cooltimeCompleted == true)
				return 0;
			
			// 이벤트 Key가 다를 경우, 아직 플레이를 한 번도 한것이 없거나 일별 초수에 포함되지 않았다면 쿨타임은 0
			if (currentEvent.key == myData.key &&
			    myData.lastplaytime.IsInToday ()) {
				int elapsedTime = (int)(Singleton<NetworkManager>.Instance.ServerUtcNow.Subtract (myData.lastplaytime).TotalSeconds);
				// A negative elapsed time, with the last play ahead of server time, counts as
				// finished.
				if (elapsedTime >= currentEvent.cooltime || elapsedTime < 0) {
					cooltimeCompleted = true;
					return 0;
				}

				// E.g. cooldown 600 and 150 seconds elapsed gives 450.
				return currentEvent.cooltime - elapsedTime;
			}
			
			cooltimeCompleted = true;
			return 0;
		}

		/// <summary>
		/// 다음에 할 수 있게 되는 시간 (쿨타임이 남은 경우에만 의미 있는 값이 반환, 횟수 부족이나 이벤트 유효하지 않는 경우는 모두 0)
		/// </summary>
		public int getCooltimeForNext()
		{
			if (getRemainingPlayCount () > 0)
				return calculateRemainingCooltime ();
			
			return 0;
		}

		public int getTotalPeri () {
			// 이벤트 Key가 다를 경우, 아직 플레이를 한 번도 한것이 없을 경우는 누산 보상 획득량은 0
			if (isValid () &&
			    currentEvent.key == myData.key)
				return myData.totalperi;

			return 0; 
		}

		/// <summary>
		/// Cost grows with total plays, not today's plays, so it does not drop at the daily reset.
		/// </summary>
		public int getCurrentShotCost () {
			if (!isValid ())
				return 0;

			return calculateShotCost (currentEvent.firstshootcost,
			                          currentEvent.increaseshootcost,
			                          getTotalPlayCount ());
		}

		public int getReward (int index) {
			if (!isValid ())
				return 0;

			return calculateReward (getCurrentShotCost (),
			                        currentEvent.rewardpercent,
			                        index);
		}

		/// <summary>
		/// E.g. first cost 100, increase 20, 3 plays gives 160.
		/// </summary>
		public int calculateShotCost (int firstShotCost, int increaseShotcost, int totalPlayCount) {
			return firstShotCost + increaseShotcost * totalPlayCount;
		}

		/// <summary>
		/// Reward adds the percent once per step of index+1, e.g. cost 160, 10 percent, index 2
		/// gives 160 + 48 = 208; the fraction is truncated.
		/// </summary>
		public int calculateReward (int shotCost, int rewardPercent, int index) {
			return (int)(shotCost + shotCost * rewardPercent / 100f * (index + 1));
		}
	}
}
