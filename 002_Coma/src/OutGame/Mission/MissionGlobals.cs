/*
 * Keeps a global flag that records whether any mission has a reward waiting to be claimed, and
 * queues newly completed mission IDs for MissionNotification.
 */
using System.Collections.Generic;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mission
{
    public class MissionGlobals
    {
        public static bool hasRewardsInCompletedMission { get; private set; } = false;

        /// <summary>
        /// Sends Mission_Notification only when the flag changes, so repeated calls with the same
        /// state raise no event. A null mission_info returns before anything else, so any completed
        /// IDs passed with it are not queued.
        /// </summary>
        public static void setMissionData(JToken mission_info, JToken complete_mission_id)
        {
            if (mission_info == null)
                return;

            bool hasCompletedMission = false;
            var list = mission_info.ToObject<Dictionary<string, int>>();

            if (list != null)
            {
                foreach (var pair in list)
                {
                    // Stops at the first mission whose count equals Completed, because one is
                    // enough to set the flag.
                    if (pair.Value == (int)MissionCountType.Completed)
                    {
                        hasCompletedMission = true;
                        break;
                    }
                }
            }

            // A null token gives a null array and an empty array skips the loop; each element is
            // read as an int mission ID.
            var completedMissionIDList = ((JArray)complete_mission_id);

            if (completedMissionIDList != null && completedMissionIDList.Count > 0)
            {
                for (int i = 0; i < completedMissionIDList.Count; ++i)
                {
                    MissionNotification.completedQueue.Enqueue((int)completedMissionIDList[i]);
                }
            }

            if (hasCompletedMission != hasRewardsInCompletedMission)
            {
                hasRewardsInCompletedMission = hasCompletedMission;
                EventManager.Send(new Mission_Notification());
            }
        }
    }
}
