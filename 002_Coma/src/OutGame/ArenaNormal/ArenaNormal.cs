using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame.Event;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame.ArenaNormal
{
	/// <summary>
	/// Casual arena screen: finds opponents for the normal arena stage and lists them, the row's
	/// index choosing its reward; a fight goes through the arena lobby. The opponents come in the
	/// reply's user_list, as simple accounts.
	/// </summary>
	public class ArenaNormal : OutGameScene
	{
		[Tooltip("상대 목록 항목")]
		public UserListItem[] __UI_UserListItemArray;

		protected override void Start()
		{
			base.Start();

			EventManager.Send<SetCurrentScene>(new SetCurrentScene(this, "SelectGameMode", null), false);

			ExtraGameModeStage stage = ExtraGameModeStage.Find(e => e.modeType == (int)GameModeType.ARENA && e.gameModeSubType == (int)GameModeSubType.NORMAL);
			ArenaNormalGlobals.selectedStageID = stage.ID;
			// The rows are empty, their fight buttons off, until the opponents come.
			foreach (UserListItem item in this.__UI_UserListItemArray)
				item.SetData(null);
			ArenaNormalUILogic.Request_FindArenaNormalUser(stage.ID, delegate (JObject result)
			{
				// A fight costs the stage's points, as the mode selector counts them.
				bool canToBattle = Singleton<DataManager>.Instance.accountInfo.pvp_pts >= stage.pointNum;
				List<DC_SIMPLE_ACCOUNT> users = result["user_list"].ToObject<List<DC_SIMPLE_ACCOUNT>>();
				for (int i = 0; i < this.__UI_UserListItemArray.Length; i++)
				{
					this.__UI_UserListItemArray[i].SetData(i < users.Count ? users[i] : null, i, canToBattle);
				}
			});
		}
	}
}
