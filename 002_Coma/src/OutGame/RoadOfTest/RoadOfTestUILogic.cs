/*
 * Requests road-of-test info from the server. On success it stores the result's
 * "road_of_test_info" field in RoadOfTestGlobals.uiData, then calls the optional callback if one
 * was given.
 */
using Coma.Network;
using Newtonsoft.Json.Linq;


namespace Coma.OutGame.RoadOfTest
{
    public class RoadOfTestUILogic
    {
        public static void Request_GetRoadOfTestInfo(System.Action callback = null)
        {
            System.Action<JObject> onSuccess = (JObject result) =>
            {
                RoadOfTestGlobals.uiData.setRoadOfTestInfo(result["road_of_test_info"]);

                if (callback != null)
                    callback();
            };

            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetRoadOfTestInfo, onSuccess);
        }
    }
}
