/*
 * Tracks level-up reward events. setEventData keeps the settings that have not ended, refresh
 * picks those active at the current server time sorted by level, and setMyData stores the levels
 * already claimed. hasUnreceivedReward compares these against the account's level.
 */
using Coma.Data;
using Coma.Network;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.Event
{
	public class LevelUpEvent
	{
		private List<DC_EVENT_LEVELUP_SETTING> allEventList;
		/// <summary>
		/// The active events sorted by level. refresh assigns a new list each time.
		/// </summary>
		private List<DC_EVENT_LEVELUP_SETTING> currentEventList;
		private List<EventInfoLevelup> myData;

		public LevelUpEvent()
		{
			allEventList = new List<DC_EVENT_LEVELUP_SETTING>();
			currentEventList = new List<DC_EVENT_LEVELUP_SETTING> ();
			myData = new List<EventInfoLevelup>();
		}

		public bool hasEvent {
			get { return eventCount > 0; }
		}

		public int eventCount {
			get {
				if (currentEventList == null)
					return 0;
				
				return currentEventList.Count;
			}
		}

		public DC_EVENT_LEVELUP_SETTING getEventData(int index) {
			if (currentEventList == null)
				return null;

			// An index out of range returns null instead of throwing.
			if (index < 0 || index > currentEventList.Count - 1)
				return null;
			
			return currentEventList[index];
		}
		
		public void setEventData(JToken jt) {
			allEventList.Clear ();
			currentEventList.Clear ();
			
			if (jt == null)
				return;
			
			DateTime currentTime = Singleton<NetworkManager>.Instance.ServerUtcNow;
			Dictionary<string, DC_EVENT_LEVELUP_SETTING> eventDic = jt.ToObject<Dictionary<string, DC_EVENT_LEVELUP_SETTING>>();
			foreach (var value in eventDic.Values) {
				// Events that have ended are dropped, but future ones are kept so a later refresh
				// can activate them.
				if (value.endDate < currentTime)
					continue;
				
				allEventList.Add (value);
			}
			
			refresh ();
		}

		public void refresh()
		{
			DateTime currentTime = Singleton<NetworkManager>.Instance.ServerUtcNow;

			// The start time is inclusive and the end time exclusive.
			currentEventList = allEventList.FindAll (x => {
				return currentTime >= x.startDate && currentTime < x.endDate;
			});
			
			if (hasEvent) {
				currentEventList.Sort ((x, y) => {
					return x.level.CompareTo (y.level);
				});
			}
		}

		public void setMyData (JToken jt) {
			myData.Clear ();

			if (jt == null)
				return;

			myData = jt.ToObject<List<EventInfoLevelup>>();
		}

		public bool isCompleted(int level) {
			return myData.Exists (x => x.level == level);
		}

		/// <summary>
		/// For example, at account level 10, with active events at levels 5, 10 and 15 and level 5
		/// claimed, the level 10 event qualifies, so the result is true.
		/// </summary>
		public bool hasUnreceivedReward()
		{
			int level = DataManager.Instance.accountInfo.lv;
			for(int i = 0, imax = currentEventList.Count; i < imax; i++) {
				if (level >= currentEventList[i].level && 
				    !isCompleted (currentEventList[i].level)) {
					return true;
				}
			}

			return false;
		}
	}
}
