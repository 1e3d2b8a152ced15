/*
 * Starts a normal arena match by requesting the target account's visit info, then moves to arena
 * ready with the shared selectedStageID on response.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Coma.OutGame.ArenaNormal
{
	public class ArenaNormalGlobals
	{
		public static void StartArenaNormal(long targetUserID)
		{
			Action<JObject> callback = delegate (JObject visit_info)
			{
				ArenaRank.ArenaRankGlobals.gotoArenaReady(ArenaNormalGlobals.selectedStageID, visit_info, "ArenaNormal");
			};

			Coma.OutGame.ArenaRank.ArenaRankUILogic.Request_VisitAccount(targetUserID, callback);
		}

		public static int selectedStageID = 0;
	}
}
