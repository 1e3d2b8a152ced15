/*
 * Runs the treasure hunt lobby scene and its result popup. On entry, the result popup opens when
 * the scene parameters carry a positive AcquiredPoint and is closed otherwise. Every second,
 * SetBasicInformation refreshes entry counts, opening hours, the maximum reward and the
 * recommended level. It also stores the playable flags that OnEnterClick checks before starting a
 * treasure hunter game, and OnStartSuccess then moves to the stage's map.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma;
using Coma.Data;
using Coma.Data.Server;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.Utility;

namespace Coma.OutGame {
	/// <summary>
	/// 보물찾기 결과 팝업 창.
	/// </summary>
	public class PopupTreasureHunter : PopupBase 
	{
		/// <summary>
		/// The point is shown with at least two digits, e.g. 7 becomes "x07".
		/// </summary>
		public void Open(int acquiredPoint)
		{
			transform.SetChildLabelText("Reward/Item/Label", string.Format("x{0}", acquiredPoint.ToString("00")));
			Show();
		}
	}

	/// <summary>
	/// 보물찾기 메인 씬
	/// </summary>
	public class TreasureHunter : OutGameScene 
	{
		public PopupTreasureHunter resultPopup;

		public UILabel reward;

		private bool availableTime;
		private bool alreadyPlayed;
		private bool canToPlay;

		/// <summary>
		/// Every output is assigned false here, and SetBasicInformation copies the three outputs
		/// into the scene's flags on each refresh.
		/// </summary>
		public static void CheckPlayable(out bool bAvailableTime, out bool bAlreadyPlayed, out bool bCanToPlay)
		{
			bAvailableTime = false;
			bAlreadyPlayed = false;
			bCanToPlay = false;
		}

		protected override void Awake()
		{
			base.Awake();

			int nAcquiredPoint = 0;

			if (SceneBase.recvParam != null)
			{
				if (SceneBase.recvParam.Contains("AcquiredPoint"))
				{
			        nAcquiredPoint = recvParam.Get<int>("AcquiredPoint");
				}
			}

		    // A missing parameter or a value of 0 leaves the popup closed.
		    if (nAcquiredPoint > 0)
		        resultPopup.Open(nAcquiredPoint);
		    else resultPopup.Close();
	    }

		/// <summary>
		/// Reports the current scene as SelectGameMode. SetBasicInformation runs right away and
		/// then once per second.
		/// </summary>
		protected override void Start()
		{
			base.Start();

            //운영자 요청으로 눈에 보이지 않는 보물찾기에는 게임 모드를 SelectGameMode(게임 선택 모드)로 보내 준다.
            EventManager.Send<SetCurrentScene>(new SetCurrentScene(this, "SelectGameMode"));
			
			// 0초마다 1초 간격을 호출
            InvokeRepeating("SetBasicInformation", 0.0f, 1.0f);
		}

		private void SetBasicInformation()
		{
			CheckPlayable(out availableTime, out alreadyPlayed, out canToPlay);

		    DC_ACCOUNT_INFO account = DataManager.Instance.accountInfo;
			
			// Allowed entries are one plus the VIP level's extra tickets. Used entries count only
			// when the event is open and already played. For example, 2 extra tickets and th_cnt 1
			// show 2 of 3.
			int count = 1;
			var vipTable = VipTable.Get(account.vip_lv);
			if (vipTable != null)
			{
				// 보물찾기 무료 입장횟수
				count += vipTable.ticketUPTreasureHunter;
			}

			int remainCount = 0;
			if (availableTime && alreadyPlayed)
			{
				 remainCount = account.th_cnt;
			}
			transform.localize("MainFrame/Btn/Label", "UI.Treasure.Enter", count - remainCount, count);

		    // Opening hours come from the extra game mode entry with modeType 7 and are shown as
		    // two windows of whole hours, e.g. 9 and 11 become "09:00 ~ 11:00". Both labels are
		    // cleared when the entry is missing.
		    var th = ExtraGameMode.Find(e => e.modeType == 7);
			if (th == null)
			{
				transform.SetChildLabelText("MainFrame/time/time1", string.Empty);
				transform.SetChildLabelText("MainFrame/time/time2", string.Empty);
			}
			else
			{
                transform.SetChildLabelText("MainFrame/time/time1", string.Format("{0:D2}:00 ~ {1:D2}:00", th.startTime01, th.endTime01));
				transform.SetChildLabelText("MainFrame/time/time2", string.Format("{0:D2}:00 ~ {1:D2}:00", th.startTime02, th.endTime02));
			}
            transform.SetChildLabelText("MainFrame/time/debug", Singleton<NetworkManager>.Instance.AccountLocalTime.ToString());

			// 최대 획득 보물 조각
			reward.text = string.Format("0 ~ {0}", GlobalValueTable.Get((int)GlobalValueType.TREASURE_MAX).valueNum.ToString("#"));

			if (availableTime == true)
			{
				transform.localize("MainFrame/InfoArea/Start/Label", "UI.Treasure.Opened");
			}
			else
			{
				transform.localize("MainFrame/InfoArea/Start/Label", "UI.Treasure.NotOpened");
			}

			// 게임 난이도
			var stage = StageTable.Find(s => s.modeType == (int)GameModeType.TREASURE_HUNTER);
			if (stage == null)
			{
				transform.localize("MainFrame/HunterBack/RecommendLevel", (string)null);
			}
			else
			{
				transform.localize("MainFrame/HunterBack/RecommendLevel", "Chapter.RecommendLevel", stage.recommendLevel);
			}
		}

		/// <summary>
		/// Runs once the game start succeeds and passes the stage ID to the stage's map scene.
		/// </summary>
		private void OnStartSuccess(JObject result)
		{
			var stage = StageTable.Find(e => e.modeType == (int)GameModeType.TREASURE_HUNTER);
			if (stage != null)
			{
				ChangeGameScene(true, stage.mapName, new SceneParam
				{ 
					{ "StageID",	stage.ID }
				});
			}
		}

		/// <summary>
		/// Refuses to start outside opening time or when no play is left, showing a message.
		/// Otherwise it resets the clear reward for this mode and starts the stage with the
		/// account's three team slots.
		/// </summary>
		public void OnEnterClick()
		{
			if (availableTime == false)
			{
				// 이벤트 기간이 아님.
				ShowMessage(Localization.Get("UI.Treasure.NotOpened"), MessageBox.Type.OK);
				return;
			}

			if (canToPlay == false)
			{
				// 이보가 플레이 되어 있는 상태..
				ShowMessage(Localization.Get("UI.Treasure.AlreadyPlayed"), MessageBox.Type.OK);
				return;
			}

			var stage = StageTable.Find(x => x.modeType == (int)GameModeType.TREASURE_HUNTER);
			if (stage != null)
			{
				DataManager.Instance.clearReward = new ClearReward();
				DataManager.Instance.clearReward.gameModeType = (int)GameModeType.TREASURE_HUNTER;

				var acct = DataManager.Instance.accountInfo;
				Singleton<GameManager>.Instance.StartGame(GameModeType.TREASURE_HUNTER, GameModeSubType.NORMAL, true, OnStartSuccess, null, stage.ID, acct.team_slot1, acct.team_slot2, acct.team_slot3);
			}
		}
	}
}
