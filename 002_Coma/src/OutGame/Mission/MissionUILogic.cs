/*
 * Wraps the two mission server requests and turns their replies into UI events that the mission
 * screen listens for.
 */
using System;
using Newtonsoft.Json.Linq;
using Coma.Network;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mission
{
    using Action = System.Action;
    public class MissionUILogic
    {
        public static void Request_GetMissionList(Action callback = null)
        {
            Action<JObject> onResult = (result) =>
            {
                // The screen is updated through the event before the optional callback runs.
                EventManager.Send(new UILogicEvent.Mission_ResponseGetMissionList(result["mission_info"]));

                if (callback != null)
                    callback();
            };

            NetworkManager.Instance.Request(CMMCMsgType.GetMissionList, onResult);
        }

        public static void Request_GetMissionReward(int missionID)
        {
            Action<JObject> onResult = (result) =>
            {
                // Adds the reward items to local data first, then refreshes the list with the
                // server's updated counts, and only then opens the reward display.
                DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray);

                EventManager.Send(new UILogicEvent.Mission_ResponseGetMissionList(result["mission_info"]));
                EventManager.Send(new UILogicEvent.Mission_RewardResultOpen(missionID, result["reward_drop_item"]));
            };

            NetworkManager.Instance.Request(CMMCMsgType.GetMissionReward, onResult, null, missionID);
        }
    }
}
