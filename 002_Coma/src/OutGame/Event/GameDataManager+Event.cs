/*
 * Client-side state for several timed server events, one class per event kind, all built on the
 * same pattern. setEventData turns a JSON dictionary of event settings into a list, dropping
 * events that have already ended by the server clock, and then calls refresh. refresh picks the
 * first listed event whose window contains the current server time; the current event changes only
 * when refresh or setEventData runs. setMyData parses the player's own progress JSON. isValid
 * requires both a current event and player data, and most reward checks also require the player
 * data's event_id to match the current event. KeepConnectEvent adds locally extrapolated play time
 * and a cached target minute, and RepeatableVIPPackageEvent splits time into cooltime-sized steps
 * so purchases reset at each step.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CommonDataClass;

namespace Coma.OutGame.Event
{
    /// <summary>
    /// 启服活动
    /// </summary>
    public class ServerOpenFundEvent
    {
        /// <summary>
        /// Settings that had not ended when setEventData last ran, kept in dictionary enumeration
        /// order; refresh searches this list.
        /// </summary>
        private List<DC_SERVER_OPEN_FUND_EVENT_SETTING> allEventList;
        /// <summary>
        /// First entry of allEventList whose half-open start/end window held the server time at the
        /// last refresh, or null when none matched.
        /// </summary>
        private DC_SERVER_OPEN_FUND_EVENT_SETTING currentEvent;
        /// <summary>
        /// Player progress; it is null until setMyData has run.
        /// </summary>
        private ServerOpenFundEventAccquireInfo myData;

        public ServerOpenFundEvent()
        {
            this.allEventList = new List<DC_SERVER_OPEN_FUND_EVENT_SETTING>();
            this.currentEvent = null;
            this.myData = null;
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_SERVER_OPEN_FUND_EVENT_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public ServerOpenFundEventAccquireInfo getMyData()
        {
            return this.myData;
        }

        /// <summary>
        /// Clearing before the null check means a null token leaves no current event rather than a
        /// stale one.
        /// </summary>
        public void setEventData(JToken jo)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            if (jo == null) return;

            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            // Only the dictionary values are used; the keys are discarded.
            Dictionary<string, DC_SERVER_OPEN_FUND_EVENT_SETTING> tData = jo.ToObject<Dictionary<string, DC_SERVER_OPEN_FUND_EVENT_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                // An event whose enddate equals the server time is kept here, but refresh will not
                // select it, because its window excludes the end instant.
                if (tmpData.enddate < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            // Find returns the first match, so with overlapping windows the earlier-listed event
            // wins. For example, with start 10:00, end 12:00 and server time 12:00, the event is
            // not current.
            this.currentEvent = this.allEventList.Find(x => currentTime >= x.startdate && currentTime < x.enddate);
        }

        public void setMyData(string serverOpenEventFund)
        {
            // JObject.Parse throws on null, empty or non-object text, so this method needs a JSON
            // object string.
            JObject jt = JObject.Parse(serverOpenEventFund);
            this.myData = jt.ToObject<ServerOpenFundEventAccquireInfo>();
        }

        /// <summary>
        /// The server-wide purchase count is written into the current setting only when the id
        /// matches; other ids are ignored. The value lasts until setEventData rebuilds the list.
        /// </summary>
        public void setBuyCount(long event_id, int buycount)
        {
            if (this.hasEvent &&
                this.currentEvent.event_id == event_id)
            {
                this.currentEvent.buycount = buycount;
            }
        }

        /// <summary>
        /// True when either a level-tier reward or a buyer-count-tier reward is reached but not yet
        /// recorded as received.
        /// </summary>
        public bool hasUnreceivedReward()
        {
            return this.checkRemainingRewardLevel() ||
                   this.checkRemainingRewardBuyerCount();
        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }

        public bool checkAccountLevelRewardReceived(int accountlv)
        {
            // Without a bought ticket this reports false, the same answer as "not received", so
            // callers cannot tell the two apart from this result alone.
            if (!this.ticketBought()) return false;
            return _checkAccountLevelRewardReceived(accountlv);
        }

        private bool _checkAccountLevelRewardReceived(int accountlv)
        {
            return this.existItem(this.myData.accquire_lv, accountlv);
        }

        public bool checkBuyerCountRewardReceived(int buycount)
        {
            // Unlike the level check, this needs only matching event ids, not a purchase.
            if (!this.checkAvailable()) return false;
            return _checkBuyerCountRewardReceived(buycount);
        }

        private bool _checkBuyerCountRewardReceived(int buycount)
        {
            return this.existItem(this.myData.buycount, buycount);
        }

        private bool existItem(List<int> list, int checkValue)
        {
            // A missing or empty list means nothing has been received.
            if (list == null || list.Count == 0)
                return false;
            return list.Exists(x => x == checkValue);
        }

        public bool ticketBought()
        {
            // The chain is isValid (event and data present), then matching event ids, then the
            // isrealbuy flag.
            if (!this.checkAvailable()) return false;
            
            return this.myData.isrealbuy;
        }

        public bool checkAvailable()
        {
            if (!this.isValid()) return false;

            return this.currentEvent.event_id == this.myData.event_id;
        }

        public bool checkRemainingRewardLevel()
        {
            // The detail JSON is parsed again on every call, and the loop returns at the first
            // qualifying tier. For example, at level 25 with tiers 10, 20 and 30 and accquire_lv
            // [10], tier 20 is reached and not received, so the result is true.
            if (this.ticketBought())
            {
                int currentLevel = Singleton<Coma.Data.DataManager>.Instance.accountInfo.lv;
                JArray _JArray = JArray.Parse(this.currentEvent.detail);
                for (int i = 0, size = _JArray.Count; i < size; i++)
                {
                    ServerOpenFundEventProperty tmp = _JArray[i].ToObject<ServerOpenFundEventProperty>();
                    if (currentLevel >= tmp.accountlv)
                    {
                        // The public check repeats ticketBought for each tier; it is already true
                        // inside this branch.
                        bool noDisplayNew = this.checkAccountLevelRewardReceived(tmp.accountlv);
                        if (!noDisplayNew) return true;
                    }
                }
            }
            return false;
        }

        public bool checkRemainingRewardBuyerCount()
        {
            // The reached tiers come from the purchase count held in currentEvent, which
            // setBuyCount updates. For example, with buycount 120, tiers 50 and 100, and the
            // player buycount list [50], tier 100 is unclaimed and the result is true.
            if (this.isValid())
            {
                int currentBuyCount = this.currentEvent.buycount;
                JArray _JArray = JArray.Parse(this.currentEvent.detail_buycount);
                for (int i = 0, size = _JArray.Count; i < size; i++)
                {
                    ServerOpenFundEventBuyCountProperty tmp = _JArray[i].ToObject<ServerOpenFundEventBuyCountProperty>();
                    if (currentBuyCount >= tmp.buycount)
                    {
                        bool noDisplayNew = this.checkBuyerCountRewardReceived(tmp.buycount);
                        if (!noDisplayNew) return true;
                    }
                }
            }
            return false;
        }
    }


    /// <summary>
    /// N连签活动
    /// </summary>
    public class NConnectEvent
    {
        /// <summary>
        /// Settings not yet past their end, where the end is startdate plus day days.
        /// </summary>
        private List<DC_SERVER_EVENT_NCONNECT_SETTING> allEventList;
        private DC_SERVER_EVENT_NCONNECT_SETTING currentEvent;
        /// <summary>
        /// Player progress; setMyData sets it to null for empty input.
        /// </summary>
        private NConnectEventAccquireInfo myData;

        public NConnectEvent()
        {
            this.allEventList = new List<DC_SERVER_EVENT_NCONNECT_SETTING>();
            this.currentEvent = null;
            this.myData = null;
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_SERVER_EVENT_NCONNECT_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public NConnectEventAccquireInfo getMyData()
        {
            return this.myData;
        }

        public void setEventData(JToken jo)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            if (jo == null) return;

            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            Dictionary<string, DC_SERVER_EVENT_NCONNECT_SETTING> tData = jo.ToObject<Dictionary<string, DC_SERVER_EVENT_NCONNECT_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                // This event type has no stored end date; the window ends startdate plus day days
                // later. For example, a start on the 1st at 00:00 with day 7 ends on the 8th at
                // 00:00.
                if (tmpData.startdate.AddDays(tmpData.day) < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            // The window uses the same derived end as the filter, start inclusive and end
            // exclusive; the first match wins.
            this.currentEvent = this.allEventList.Find(x => currentTime >= x.startdate && currentTime < x.startdate.AddDays(x.day));
        }

        public void setMyData(string serverNConnect)
        {
            // Null or empty input clears the player data, which makes isValid false.
            if (string.IsNullOrEmpty(serverNConnect))
            {
                this.myData = null;
            }
            else
            {
                JObject jt = JObject.Parse(serverNConnect);
                this.myData = jt.ToObject<NConnectEventAccquireInfo>();
            }
        }

        public bool hasUnreceivedReward()
        {
            // A pending reward is signalled only by a positive daycount on data for the current
            // event; claimed days are not inspected here.
            return this.isValid() &&
                   this.currentEvent.event_id == this.myData.event_id &&
                   this.myData.daycount > 0;
        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }
    }


    /// <summary>
    /// 持续在线活动
    /// </summary>
    public class KeepConnectEvent
    {
        private List<DC_SERVER_EVENT_KEEPCONNECT_SETTING> allEventList;
        private DC_SERVER_EVENT_KEEPCONNECT_SETTING currentEvent;
        private KeepConnectEventAcquireInfo myData;
        /// <summary>
        /// Device UTC time at which the player data last changed. Both sides of the later
        /// subtraction use the device clock, so any offset between device and server time cancels
        /// out.
        /// </summary>
        private DateTime keepConnectDataReceiveTime;
        /// <summary>
        /// Dirty flag for _progressMinute. setEventData sets it, refresh sets it when the selected
        /// event changes, and setMyData sets it when the received data differs.
        /// </summary>
        private bool needFindProgressMinute = true;
        private int _progressMinute;

        public KeepConnectEvent()
        {
            this.allEventList = new List<DC_SERVER_EVENT_KEEPCONNECT_SETTING>();
            this.currentEvent = null;
            this.myData = null;
            this.keepConnectDataReceiveTime = DateTime.UtcNow;
        }

        /// <summary>
        /// The result is computed lazily and cached until the dirty flag is set again, so the
        /// detail JSON is not parsed on every read.
        /// </summary>
        public int progressMinute
        {
            get
            {
                if (this.needFindProgressMinute)
                {
                    this._progressMinute = this.findProgressMinute();
                    this.needFindProgressMinute = false;
                }
                return this._progressMinute;
            }
        }


        private int elapsedTimeFromReceivedTimeOfKeepConnectData
        {
            get
            {
                // Whole seconds since the last meaningful data receipt; the fraction is truncated.
                return (int)DateTime.UtcNow.Subtract(this.keepConnectDataReceiveTime).TotalSeconds;
            }
        }

        /// <summary>
        /// Requires myData to be non-null. The server's accumulated seconds plus the seconds
        /// elapsed locally since receipt: for example, cumulativetime 600 received 90 seconds ago
        /// gives 690.
        /// </summary>
        public int accumulationSec
        {
            get
            {
                return (int)(this.myData.cumulativetime + this.elapsedTimeFromReceivedTimeOfKeepConnectData);
            }
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_SERVER_EVENT_KEEPCONNECT_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public KeepConnectEventAcquireInfo getMyData()
        {
            return this.myData;
        }

        public void setEventData(JToken jo)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            // The flag is set before the null return, so the cached minute is invalidated even
            // when all events are cleared.
            this.needFindProgressMinute = true;

            if (jo == null) return;


            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            Dictionary<string, DC_SERVER_EVENT_KEEPCONNECT_SETTING> tData = jo.ToObject<Dictionary<string, DC_SERVER_EVENT_KEEPCONNECT_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                if (tmpData.enddate < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            DC_SERVER_EVENT_KEEPCONNECT_SETTING findOne = this.allEventList.Find(x => currentTime >= x.startdate && currentTime < x.enddate);
            // A reference comparison; the cache is invalidated only when the selection actually
            // changes, so repeated refresh calls keep the cached minute.
            if (findOne != this.currentEvent)
            {
                this.currentEvent = findOne;
                this.needFindProgressMinute = true;
            }
        }

        public void setMyData(string serverKeepConnect)
        {
            KeepConnectEventAcquireInfo receivedData;
            if (string.IsNullOrEmpty(serverKeepConnect))
            {
                // Empty input becomes a default-constructed object rather than null, so the
                // comparison below still has values to compare.
                receivedData = new KeepConnectEventAcquireInfo();
            }
            else
            {
                JObject jt = JObject.Parse(serverKeepConnect);
                receivedData = jt.ToObject<KeepConnectEventAcquireInfo>();
            }

            // The receipt time resets only for first data, a different event, a different
            // cumulative time or a different number of claimed minutes. An identical resend keeps
            // the old receipt time, so accumulationSec keeps growing instead of dropping back to
            // cumulativetime.
            if (this.myData == null || 
                this.myData.event_id != receivedData.event_id ||
                this.myData.cumulativetime != receivedData.cumulativetime ||
                this.myData.getminutelist.Count != receivedData.getminutelist.Count) {
                this.keepConnectDataReceiveTime = DateTime.UtcNow;
                this.needFindProgressMinute = true;
            }
            this.myData = receivedData;
            

        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }

        /// <summary>
        /// Tiers are sorted by minute and the first unclaimed tier whose threshold of minute times
        /// 60 seconds is reached returns true. For example, with tiers 30, 10 and 60, claimed [10]
        /// and 1900 accumulated seconds, the sorted order is 10, 30, 60; tier 10 is claimed, and
        /// 30×60=1800≤1900 gives true.
        /// </summary>
        public bool hasUnreceivedReward()
        {
            if (this.isValid() &&
                this.currentEvent.event_id == this.myData.event_id)
            {
                List<KeepConnectEventProperty> detailList = JArray.Parse(this.currentEvent.detail).ToObject<List<KeepConnectEventProperty>>();
                if (detailList.Count > 0)
                {
                    detailList.Sort((x, y) => x.minute.CompareTo(y.minute));

                    for (int i = 0, size = detailList.Count; i < size; i++)
                    {
                        if (this.isRewardReceived(detailList[i].minute) == false &&
                            this.accumulationSec >= detailList[i].minute * 60)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Requires myData to be non-null. Event ids are not compared here; callers in this class
        /// compare them first.
        /// </summary>
        public bool isRewardReceived(int minute)
        {
            return this.myData.getminutelist.Exists(x => x == minute);
        }

        /// <summary>
        /// Returns the smallest unclaimed tier minute when the data matches the current event. It
        /// returns the first sorted tier when the data belongs to another event, and 0 when the
        /// state is invalid, there are no tiers, or every tier is claimed.
        /// </summary>
        private int findProgressMinute()
        {
            int result = 0;

            if (this.isValid())
            {
                List<KeepConnectEventProperty> detailList = JArray.Parse(this.currentEvent.detail).ToObject<List<KeepConnectEventProperty>>();
                if (detailList.Count > 0)
                {
                    detailList.Sort((x, y) => x.minute.CompareTo(y.minute));

                    if (this.currentEvent.event_id == this.myData.event_id)
                    {
                        for (int i = 0, size = detailList.Count; i < size; i++)
                        {
                            if (this.isRewardReceived(detailList[i].minute) == false)
                            {
                                result = detailList[i].minute;
                                break;
                            }
                        }

                    }
                    else
                    {
                        result = detailList[0].minute;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Converts the target tier to seconds of accumulated time, so 30 gives 1800. This is the
        /// total threshold, not the time remaining, and it is 0 when no tier is pending.
        /// </summary>
        public int getCooltimeForNext()
        {
            if (this.progressMinute > 0)
            {
                return this.progressMinute * 60;
            }
            return 0;
        }
    }



    /// <summary>
    /// 1회성 왕실패키지
    /// </summary>
    public class DisposableVIPPackageEvent
    {
        private List<DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING> allEventList;
        private DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING currentEvent;
        /// <summary>
        /// Parsed detail of the current event, rebuilt on each refresh and empty when there is no
        /// current event.
        /// </summary>
        private List<VipDisposablePackageEventProperty> detailList;
        private VipDisposableEventAcquireInfo myData;

        public DisposableVIPPackageEvent()
        {
            this.allEventList = new List<DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING>();
            this.currentEvent = null;
            this.detailList = new List<VipDisposablePackageEventProperty>();
            this.myData = null;
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public List<VipDisposablePackageEventProperty> getDetailList()
        {
            return this.detailList;
        }

        public VipDisposableEventAcquireInfo getMyData()
        {
            return this.myData;
        }

        public void setEventData(JToken jt)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            // The list returned earlier by getDetailList is cleared here, because the same object
            // is emptied before anything else happens.
            this.detailList.Clear();
            if (jt == null) return;

            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            Dictionary<string, DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING> tData = jt.ToObject<Dictionary<string, DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                if (tmpData.enddate < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            this.currentEvent = this.allEventList.Find(x => currentTime >= x.startdate && currentTime < x.enddate);

            // The old list object is emptied first; when an event is found it is then replaced by
            // a newly parsed list, so an earlier getDetailList reference stays empty.
            this.detailList.Clear();
            if (this.hasEvent)
            {
                this.detailList = JArray.Parse(this.currentEvent.detail).ToObject<List<VipDisposablePackageEventProperty>>();
            }
        }

        public void setMyData(string serverVipDisposable)
        {
            if (string.IsNullOrEmpty(serverVipDisposable))
            {
                this.myData = null;
            }
            else
            {
                JObject jt = JObject.Parse(serverVipDisposable);
                this.myData = jt.ToObject<VipDisposableEventAcquireInfo>();
            }
        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }

        /// <summary>
        /// True when any listed package is not recorded as bought. Because isRewardReceived is
        /// false without player data or with a different event id, every listed package then counts
        /// as buyable. With no current event the list is empty and the result is false.
        /// </summary>
        public bool canToBuy()
        {
            for (int i = 0, size = this.detailList.Count; i < size; i++)
            {
                if (this.isRewardReceived(this.detailList[i].packagename) == false)
                {
                    return true;
                }
            }

            return false;
        }

        public bool isRewardReceived(string packageName)
        {
            if (this.isValid() == false) return false;
            // Purchases only count when they were recorded for the current event.
            if (this.myData.event_id == this.currentEvent.event_id)
            {
                return this.myData.packagenames.Exists(x => x == packageName);
            }

            return false;
        }
    

    	public string getReward(string packageName)
    	{
            // Null when there is no event or player data, or when the package name is not in the
            // detail list; otherwise the reward comes from the first entry with that name.
            if (!isValid()) return null;

            VipDisposablePackageEventProperty findOne = this.detailList.Find(x => x.packagename == packageName);
            if (findOne == null) return null;

            return findOne.reward;
        }
    }


    /// <summary>
    /// N일 시간제 반복 1회 왕실패키지
    /// </summary>
    public class RepeatableVIPPackageEvent
    {
        private List<DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING> allEventList;
        private DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING currentEvent;
        /// <summary>
        /// Parsed detail of the current event, replaced on each refresh.
        /// </summary>
        private List<VipRepeatPackageEventProperty> detailList;
        private VipRepeatEventAcquireInfo myData;

        public RepeatableVIPPackageEvent()
        {
            this.allEventList = new List<DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING>();
            this.currentEvent = null;
            this.detailList = new List<VipRepeatPackageEventProperty>();
            this.myData = null;
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public List<VipRepeatPackageEventProperty> getDetailList()
        {
            return this.detailList;
        }

        public VipRepeatEventAcquireInfo getMyData()
        {
            return this.myData;
        }

        public void setEventData(JToken jt)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            this.detailList.Clear();
            if (jt == null) return;

            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            Dictionary<string, DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING> tData = jt.ToObject<Dictionary<string, DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                if (tmpData.enddate < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            this.currentEvent = this.allEventList.Find(x => currentTime >= x.startdate && currentTime < x.enddate);

            this.detailList.Clear();
            if (this.hasEvent)
            {
                this.detailList = JArray.Parse(this.currentEvent.detail).ToObject<List<VipRepeatPackageEventProperty>>();
            }
        }

        public void setMyData(string serverVipRepeat)
        {
            if (string.IsNullOrEmpty(serverVipRepeat))
            {
                this.myData = null;
            }
            else
            {
                JObject jt = JObject.Parse(serverVipRepeat);
                this.myData = jt.ToObject<VipRepeatEventAcquireInfo>();
            }
        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }

        public bool canToBuy()
        {
            for (int i = 0, size = this.detailList.Count; i < size; i++)
            {
                if (this.isRewardReceived(this.detailList[i].packagename) == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 단계(일정시간)에 획득한 리워드가 있는지
        /// </summary>
        public bool isRewardReceived(string packageName)
        {
            if (this.isValid() == false) return false;
            if (this.myData.event_id == this.currentEvent.event_id)
            {
                // Both the current time and the purchase time (acdatetime) are mapped to
                // cooltime-sized steps counted from startdate, and a purchase counts only within
                // the same step. For example, with cooltime 3600, start 00:00, now 05:30 (step 5)
                // and acdatetime 04:50 (step 4), the purchase has reset and the result is false.
                int curTimeStep = this.calculateTimeStep(this.currentEvent.startdate, Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow, this.currentEvent.cooltime);
                int myTimeStep = this.calculateTimeStep(this.currentEvent.startdate, this.myData.acdatetime, this.currentEvent.cooltime);

                if (curTimeStep == myTimeStep)
                {
                    return this.myData.packagenames.Exists(x => x == packageName);
                }
            }

            return false;
        }

        /// <summary>
        /// 다음 리셋 시간. 이벤트 시작 시간 기준.
        /// 단계(일정 시간)에 획득한 걸 리셋한다면 1분간 리셋이라면 00:00 00:01 00:02 ...
        /// </summary>
        public DateTime? getNextResetTime()
        {
            if (this.hasEvent)
            {
                int curTimeStep = this.calculateTimeStep(this.currentEvent.startdate, Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow, this.currentEvent.cooltime);
                // The next boundary is startdate plus cooltime times (step+1). For example, at
                // step 5 with cooltime 3600 the result is start + 21600 s, which is 06:00. With
                // cooltime 0 the step is 0 and the result is startdate itself.
                int timeSec = this.currentEvent.cooltime * (curTimeStep + 1);
                return this.currentEvent.startdate.AddSeconds(timeSec);
            }
            return null;
        }

        /// <summary>
        /// Integer division floors the elapsed seconds into whole steps. A cooltime of zero or less
        /// always gives step 0.
        /// </summary>
        private int calculateTimeStep(DateTime beginTime, DateTime endTime, int cooltimeSec)
        {
            if (cooltimeSec > 0)
            {
                TimeSpan span = endTime.Subtract(beginTime);
                // Times before beginTime are clamped to 0 elapsed seconds, so they fall in step 0
                // rather than a negative step.
                int diffSec = System.Math.Max(0, (int)span.TotalSeconds);
                return diffSec / cooltimeSec;
            }
            return 0;
        }

        /// <summary>
        /// 패키지의 리워드
        /// </summary>
        public string getReward(string packageName)
        {
            // Same lookup as in the one-time package class: null when invalid or the name is
            // unknown, otherwise the first matching entry's reward.
            if (!isValid()) return null;

            VipRepeatPackageEventProperty findOne = this.detailList.Find(x => x.packagename == packageName);
            if (findOne == null) return null;

            return findOne.reward;
        }
    }


    /// <summary>
    /// 특가행사. 디테일리스트에 키가 있고, 구매리스트에 키로 검색
    /// </summary>
    public class HotSaleEvent
    {
        private List<DC_EVENT_HOTSALE_SETTING> allEventList;
        private DC_EVENT_HOTSALE_SETTING currentEvent;
        /// <summary>
        /// Parsed detail of the current event; each entry carries a key and a per-user purchase
        /// limit.
        /// </summary>
        private List<HotSaleEventProperty> detailList;
        /// <summary>
        /// Player purchases, listed as key and count entries in buyrewardinfolist.
        /// </summary>
        private HotSaleAcquireInfo myData;

        public HotSaleEvent()
        {
            this.allEventList = new List<DC_EVENT_HOTSALE_SETTING>();
            this.currentEvent = null;
            this.detailList = new List<HotSaleEventProperty>();
            this.myData = null;
        }

        public bool hasEvent
        {
            get
            {
                return this.currentEvent != null;
            }
        }

        public DC_EVENT_HOTSALE_SETTING getEvent()
        {
            return this.currentEvent;
        }

        public List<HotSaleEventProperty> getDetailList()
        {
            return this.detailList;
        }

        public HotSaleAcquireInfo getMyData()
        {
            return this.myData;
        }

        public void setEventData(JToken jt)
        {
            this.allEventList.Clear();
            this.currentEvent = null;
            this.detailList.Clear();
            if (jt == null) return;
            
            DateTime lastTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            Dictionary<string, DC_EVENT_HOTSALE_SETTING> tData = jt.ToObject<Dictionary<string, DC_EVENT_HOTSALE_SETTING>>();
            foreach (var tmpData in tData.Values)
            {
                // This setting type uses startDate and endDate rather than the lowercase names of
                // the other events.
                if (tmpData.endDate < lastTime) continue;
                this.allEventList.Add(tmpData);
            }

            refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void refresh()
        {
            DateTime currentTime = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow;
            this.currentEvent = this.allEventList.Find(x => currentTime >= x.startDate && currentTime < x.endDate);

            this.detailList.Clear();
            if (this.hasEvent)
            {
                this.detailList = JArray.Parse(this.currentEvent.detail).ToObject<List<HotSaleEventProperty>>();
            }
        }

        public void setMyData(string serverHotSale)
        {
            if (string.IsNullOrEmpty(serverHotSale))
            {
                this.myData = null;
            }
            else
            {
                JObject jt = JObject.Parse(serverHotSale);
                this.myData = jt.ToObject<HotSaleAcquireInfo>();
            }
        }

        public bool isValid()
        {
            return (this.currentEvent != null) && (this.myData != null);
        }
        
        /// <summary>
        /// 모든 목록 구매했는지(큰 의미 없음)
        /// </summary>
        public bool canToBuy()
        {
            // Without an event or player data nothing is buyable.
            if (!this.isValid()) return false;

            // For each detail key, the item is buyable if it is missing from the bought list or if
            // a bought entry for it is below buyCountPerUser. For example, with key A at limit 3
            // and count 3, and key B unbought, B makes the result true.
            if (this.currentEvent.event_id == this.myData.event_id)
            {
                foreach (var detailProperty in this.detailList)
                {
                    // A detail key with no entry in the bought list counts as buyable.
                    bool found = false;
                    foreach (var boughtItem in this.myData.buyrewardinfolist)
                    {
                        if (boughtItem.key == detailProperty.key) found = true;
                        // If the same key appears more than once in the bought list, any one entry
                        // below the limit makes it buyable.
                        if (boughtItem.key == detailProperty.key &&
                            boughtItem.count < detailProperty.buyCountPerUser)
                        {
                            return true;
                        }
                    }
                    if (!found) return true;
                }

                // Every detail key has been bought up to its limit.
                return false;
            }

            // Player data for a different event means nothing has been bought in the current one
            // yet.
            return true;
        }
    }
}
