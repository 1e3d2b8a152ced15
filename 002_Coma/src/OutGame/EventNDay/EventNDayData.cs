/*
 * Holds the server-open event settings, the server open time and the player's completion list, and
 * answers questions about them for the popup and its list items. setData replaces the settings and
 * announces the change, which makes the popup rebuild. setMyData replaces the completion list.
 * Every query reads the sign of the stored IDs, and the end date and deadline are derived from the
 * open time's preceding reset plus the highest configured day.
 */
using System;
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.EventNDay
{
    using Network;
    using Data;

    public class EventNDayData
    {

        #region - Constructor

        public EventNDayData()
        {
            server_open_nday_settings = new List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>();

            completedIDList = new List<long>();
        }

        #endregion


        #region - Fields

        public List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> server_open_nday_settings;

        public DateTime server_open_time;

        /// <summary>
        /// IDs parsed from the player's progress string. A positive ID means the event is completed
        /// with its reward still waiting; a negative ID means the reward was received. All the
        /// queries below rely on this sign rule.
        /// </summary>
        private List<long> completedIDList;

        #endregion


        #region - Public Methods

        public void setData(JToken server_open_nday_settings, JToken server_open_time)
        {
            if (server_open_nday_settings == null)
            {
                this.server_open_nday_settings.Clear();
            }
            else
            {
                List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> result = new List<DC_SERVER_OPEN_NDAY_EVENT_SETTING>();

                // The settings arrive as an object keyed by strings. Only the values are kept, and
                // the list is replaced rather than merged.
                var dic = server_open_nday_settings.ToObject<Dictionary<string, DC_SERVER_OPEN_NDAY_EVENT_SETTING>>();
                foreach (var item in dic.Values)
                {
                    result.Add(item);
                }

                this.server_open_nday_settings = result;
            }

            if (server_open_time == null)
            {
                // DateTime(0) is the minimum date, used when no open time is sent.
                this.server_open_time = new DateTime(0);
            }
            else
            {
                this.server_open_time = server_open_time.ToObject<DateTime>();
            }

            // The popup answers this event with a full rebuild.
            EventManager.Send(new UILogicEvent.EventNDay_DateUpdate());

        }

        public void setMyData(string serverOpenEventCompleteIDS)
        {
            completedIDList.Clear();

            if (!string.IsNullOrEmpty(serverOpenEventCompleteIDS))
            {
                // For example, "5,-7" stores event 5 as completed with its reward waiting and
                // event 7 as received. Convert.ToInt64 throws on a non-numeric entry.
                string[] arr = serverOpenEventCompleteIDS.Split(',');
                for (int i = 0, iend = arr.Length; i < iend; ++i)
                {
                    completedIDList.Add(Convert.ToInt64(arr[i]));
                }
            }
        }

        public bool existReward(List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> list)
        {
            if (list == null || list.Count == 0)
            {
                return false;
            }

            // Only the positive ID is looked up, so true means at least one event in the list has
            // a reward waiting. An empty or null list gives false.
            for (int i = list.Count, j = 0; j < i; ++j)
            {
                long event_id = list[j].event_id;
                if (completedIDList.Exists(x => x == event_id))
                {
                    return true;
                }
            }

            return false;
        }

        public bool checkHasRewardInDayAndType(int day, int conditionType)
        {
            List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> ev = server_open_nday_settings.FindAll(x => x.day == day && x.conditionType == conditionType);
            return existReward(ev);
        }

        public bool checkHasRewardInDay(int day)
        {
            List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> ev = server_open_nday_settings.FindAll(x => x.day == day);
            return existReward(ev);
        }

        public bool checkCompletedAllInDay(int day)
        {
            List<DC_SERVER_OPEN_NDAY_EVENT_SETTING> ev = server_open_nday_settings.FindAll(x => x.day == day);
            if (ev == null || ev.Count == 0)
            {
                return false;
            }

            for (int i = ev.Count, j = 0; j < i; ++j)
            {
                // The negated ID is looked up, so every event of the day must have its reward
                // received. An event that is only completed makes the result false, and so does a
                // day with no events.
                long event_id = -ev[j].event_id;
                if (!completedIDList.Exists(x => x == event_id))
                {
                    return false;
                }
            }

            return true;
        }

        public bool isCompleted(long eventID)
        {
            // Matches either sign, so this is true for both waiting and received rewards.
            return completedIDList.Exists(x => Math.Abs(x) == eventID);
        }

        public bool isRewardReceived(long eventID)
        {
            int i = completedIDList.FindIndex(x => Math.Abs(x) == eventID);
            if (i != -1 && completedIDList[i] < 0)
            {
                return true;
            }

            return false;
        }

        public bool hasUnreceivedReward()
        {
            return completedIDList.Exists(x => x > 0);
        }

        /// <summary>
        /// True until the reward deadline, which is the event end plus the table's rewardable days.
        /// It is false when there is no end date.
        /// </summary>
        public bool checkToUse()
        {
            var date = getEventEndDate();
            if (date == null)
            {
                return false;
            }

            int rewardableDays = (int)GlobalValueTable.Get(1000).valueNum;
            DateTime toDate = date.Value.AddDays(rewardableDays);

            return NetworkManager.Instance.AccountLocalTime <= toDate;
        }

        public DateTime? getEventEndDate()
        {
            if (server_open_nday_settings == null || server_open_nday_settings.Count == 0)
            {
                return null;
            }

            int lastDay = 0;
            server_open_nday_settings.ForEach(x =>
            {
                if (x.day > lastDay)
                {
                    lastDay = x.day;
                }
            });

            // Settings whose days are all 0 or less count as having no end date.
            if (lastDay <= 0)
            {
                return null;
            }

            DateTime fromDateTime =
                Coma.Utility.SBBUIUtil.getPreviousServerResetTime(server_open_time, true);

            return fromDateTime.AddDays(lastDay);
        }

        #endregion

    }
}
