/*
 * Requests this mode's info from the server. On success it stores the abyss_nest_info token in
 * AbyssNestGlobals and then runs the optional callback.
 */
using Coma.Data;
using Coma.Network;
using Newtonsoft.Json.Linq;
using System;

namespace Coma.OutGame.AbyssNest {
    using Action = System.Action;
    public class AbyssNestUILogic
    {
        public static void Request_GetAbyssNestInfo(Action callback = null)
		{
			Action<JObject> onSuccess = (JObject result) => {
				AbyssNestGlobals.setAbyssNestInfo(result["abyss_nest_info"]);

				if(callback != null) {
					callback();
				}
			};
			
			NetworkManager.Instance.Request(CMMCMsgType.GetAbyssNestInfo, onSuccess, null);
		}
    }
}
