/*
 * Sends one ranking request for a given type and stores the reply in ContentRankingGlobals before
 * calling the caller's callback. The player's rank and score are always stored. The ranked list is
 * stored only when the reply carries compressed data, and is cleared otherwise.
 */
using CommonDataClass;
using Coma.Data;
using Coma.Network;
using Coma.UI;
using Coma.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.ContentRanking
{
	using Action = System.Action;
	/// <summary> UI controller for Contents ranking </summary>
	public class ContentRankingUILogicUILogic
	{
		/// <summary> 컨텐츠 순위 리스트 요청 </summary>
		public static void RequestGetContentsRankingList(ContentRankingGlobals.ContentRankingType contentRankingType, Action callback = null)
		{
			// 컨텐츠 순위 타입에 따른 메시지 타입
			CMMCMsgType msgType = CMMCMsgType.GetContentsRankingList;

            // response handler
            Action<Newtonsoft.Json.Linq.JObject> responseHandler = result =>
			{
                // Stored even when no list comes back, so MyRanking can still show a rank and
                // score.
                ContentRankingGlobals.setMyData(contentRankingType, Convert.ToInt32(result["rank"]), Convert.ToInt32(result["score"]));

                // Without this field the cached list is set to null, so hasData returns false and
                // the screen shows zero rows.
                if(result["compressed_data"] != null)
                {
                    string compressedData = Coma.Data.Crypto.Decompress(result["compressed_data"].ToString());
                    Newtonsoft.Json.Linq.JObject resultData = Newtonsoft.Json.Linq.JObject.Parse(compressedData);

                    // setData orders the accounts by ranking_auid_list and drops any id with no
                    // matching account.
                    ContentRankingGlobals.setData(contentRankingType, resultData["ranking_auid_list"].ToObject<List<long>>(), resultData["simple_account_list"].ToObject<List<DC_SIMPLE_ACCOUNT>>());
                }
                else
                {
                    ContentRankingGlobals.removeData(contentRankingType);
                }
                
                // call outer callback
                if (callback != null)
					callback();
			};

			// The type goes as its enum value, for example Adventure is sent as 2.
			Singleton<NetworkManager>.Instance.Request(msgType, responseHandler, null, (int)contentRankingType);
		}
	}
}
