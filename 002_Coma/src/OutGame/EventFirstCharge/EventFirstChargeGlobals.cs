/*
 * Holds the shared first-charge event state in one static EventFirstChargeData. setData keeps the
 * settings whose end date has not yet passed, and setMyData stores the player's acquire info. Both
 * call refresh, which picks the setting whose time window contains the current server time.
 * isCompleted and hasUnreceivedReward then compare the player's info against that current event.
 */
using CommonDataClass;
using Coma.Data.Server;
using Coma.Network;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Coma.OutGame.EventFirstCharge
{
	public class EventFirstChargeGlobals
	{
		public static EventFirstChargeData data = new EventFirstChargeData();
	}
	
	public class EventFirstChargeData
	{
		private List<DC_SERVER_EVENT_FIRST_CHARGE_SETTING> allEventList;
		
		private DC_SERVER_EVENT_FIRST_CHARGE_SETTING currentEvent;
		
		private FirstChargeEventAcquireInfo myData;

		public EventFirstChargeData()
		{
			allEventList = new List<DC_SERVER_EVENT_FIRST_CHARGE_SETTING>();
			
			currentEvent = null;
			
			myData = null;
		}

        public  bool							hasEvent											{ get { return currentEvent != null; } }

        public DC_SERVER_EVENT_FIRST_CHARGE_SETTING getEvent()
		{
			return currentEvent;
		}

		public FirstChargeEventAcquireInfo getMyData()
		{
			return myData;
		}

		public void setData(JToken jt)
		{
			allEventList.Clear();
			currentEvent = null;

			if(jt == null)
				return;

			DateTime currentTime = NetworkManager.Instance.ServerUtcNow;
			Dictionary<string, DC_SERVER_EVENT_FIRST_CHARGE_SETTING> settingList = jt.ToObject<Dictionary<string, DC_SERVER_EVENT_FIRST_CHARGE_SETTING>>();
			foreach(DC_SERVER_EVENT_FIRST_CHARGE_SETTING setting in settingList.Values)
			{
				// The keys of the received dictionary are ignored. A setting that ended before now
				// is dropped, while one starting later is kept and becomes current only when
				// refresh runs inside its window.
				if(setting.enddate < currentTime)
					continue;

				allEventList.Add(setting);
			}

			refresh();
		}

		public void refresh()
		{
			DateTime currentTime = NetworkManager.Instance.ServerUtcNow;
			// startdate is inclusive and enddate exclusive; if windows overlap, the first in list
			// order wins.
			currentEvent = allEventList.Find(x => currentTime >= x.startdate && currentTime < x.enddate);
		}
		
		public void setMyData(string serverFirstCharge)
		{
			// The JSON string is parsed as an object, so the player's data must be a JSON object
			// string.
			myData = JObject.Parse(serverFirstCharge).ToObject<FirstChargeEventAcquireInfo>();

			refresh();
		}
		
		public bool isValid()
		{
			return currentEvent != null && myData != null;
		}
		
		public bool isCompleted()
		{
			// Both checks need matching event ids. Type FIRST_CHARGE_REWARD makes isCompleted
			// true, FIRST_CHARGE makes hasUnreceivedReward true, and any other type gives false
			// for both.
			return isValid() && currentEvent.event_id == myData.event_id && myData.type == EventFirstChargType.FIRST_CHARGE_REWARD;
		}

		public bool hasUnreceivedReward()
		{
			return isValid() && currentEvent.event_id == myData.event_id && myData.type == EventFirstChargType.FIRST_CHARGE;
		}
	}
}
