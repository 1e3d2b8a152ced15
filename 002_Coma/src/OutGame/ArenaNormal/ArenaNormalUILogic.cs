/*
 * Requests a normal arena opponent for a stage. The response's account info is stored in
 * DataManager before the optional callback gets the full result, so the callback already sees the
 * updated account data.
 */
using Coma.Data;
using Coma.Network;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using System;

namespace Coma.OutGame.ArenaNormal
{
	public class ArenaNormalUILogic
	{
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

			Singleton<Coma.Network.NetworkManager>.Instance.Request(
				CMMCMsgType.FindArenaNormalUser,
				responseCallback,
				null,
				stageID
			);
		}
	}
}
