using System;
using Coma.Network;
using Coma.OutGame.Event;
using Newtonsoft.Json.Linq;

namespace Coma
{
    /// <summary>
    /// The studio's own login and server list: the server groups come from the game server, and
    /// a guest signs in with this device's identity.
    /// </summary>
    public class BrataBexSDK : Singleton<BrataBexSDK>
    {
        /// <summary>
        /// Passes on the reply's server_group_info and recommended_server_group_num.
        /// </summary>
        public static void RequestServerListImpl(Action<JObject> callback)
        {
            NetworkManager.Instance.RequestWithoutAccessToken(CMMCMsgType.GetServerGroupList, callback);
        }

        public void LoginGuest()
        {
            NetworkManager.Instance.RequestWithoutAccessToken(CMMCMsgType.BrataBexLogin, result =>
            {
                EventManager.Send(new PublisherAuthenticated() { userid = (string)result["userid"] });
            }, null, NetworkManager.Instance.DeviceInfo);
        }
    }
}
