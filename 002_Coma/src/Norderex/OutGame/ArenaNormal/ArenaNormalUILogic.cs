using Norderex.Data;
using Norderex.Network;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using System;

namespace Norderex.OutGame.ArenaNormal
{
	public class ArenaNormalUILogic
	{
		/// <summary>
		/// Account info from the response is stored before the caller's callback runs, so the
		/// callback sees updated account data; the callback may be null.
		/// </summary>
		public static void Request_FindArenaNormalUser(int stageID, Action<JObject> callback = null)
		{
			Action<JObject> responseCallback = delegate (JObject result)
			{
				Singleton<DataManager>.Instance.SetAccountInfo(result["my_account_info"]);

				if (callback != null)
				{
					callback(result);
				}
            };

			Singleton<Norderex.Network.NetworkManager>.Instance.Request(
				CMMCMsgType.FindArenaNormalUser,
				responseCallback,
				null,
				stageID
			);
		}
	}
}
