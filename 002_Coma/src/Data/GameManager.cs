using System;
using System.Collections.Generic;
using UnityEngine;

using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Coma.Data.Server;
using Coma.Game;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.Network;
using Coma.OutGame.RoadOfTest;

namespace Coma.Data
{
	/// <summary>
	/// Starts and ends a battle. StartGame sends the start request of its mode, and on the reply
	/// changes to the stage's scene; GameOver sends the end request with the result, and its reply
	/// opens the result. Between the two it keeps the accounts and masters that take part: slots
	/// 0-2 are the local side, 3-5 the opponent's.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
		[Serializable]
		public class Settings
		{
			/// <summary>
			/// How a skill's range is drawn on the ground (ActorShape).
			/// </summary>
			[Serializable]
			public class Range
			{
				public float fanHeight = 0.1f;
				public float fanSideHeight = 0.11f;
				public float fanSideWidth = 0.2f;
				public int fanSegmentDensity = 36;
				public float fanViewScale = 1f;
				public float fanSideViewScale = 1f;
				public Vector2 fanCenterUV = new Vector2(0.5f, 0f);
				public Vector2 fanLeftUV = new Vector2(0f, 1f);
				public Vector2 fanRightUV = new Vector2(1f, 1f);
				public Vector2 fanSideLeftTopUV = new Vector2(0f, 1f);
				public Vector2 fanSideRightBottomUV = new Vector2(1f, 0f);
				public Material fanMaterial;
				public Material fanSideMaterial;
				public float stickHeight = 0.1f;
				public float stickViewScale = 1f;
				public Vector2 stickLeftTopUV = new Vector2(0f, 1f);
				public Vector2 stickRightBottomUV = new Vector2(1f, 0f);
				public Material stickMaterial;
			}

			public Range range = new Range();
		}

		/// <summary>
		/// An account taking part, with what its masters' abilities are counted from.
		/// </summary>
		public class Account
		{
			public long uid;
			public int lv;
			public string n_name;
			public DC_CORE core;
			public List<DC_RUNE> runes;
			public List<int> properties;
			public List<DC_CHAR> relations;
			public List<BuffTable> guildBuff;
			public string formation;
			public DC_RANKING_WAR_INFO rankingWarInfo;

			/// <summary>
			/// The slot the account's arena formation puts at this place.
			/// </summary>
			public int getSlotIndexByFormationID(OutGame.ArenaRank.ArenaRankGlobals.FormationID id)
			{
				return OutGame.ArenaRank.ArenaRankGlobals.getSlotIndexByFormationID(formation, id);
			}
		}

		/// <summary>
		/// A master taking part: its record, the items it wears and its owner.
		/// </summary>
		public class Master
		{
			public int master_sid;
			public int level;
			public int star_grade;
			public int skin_sid;
			public List<DC_ITEM> items;
			public Account owner;

			DC_CHAR data;

			public Master(DC_CHAR data, List<DC_ITEM> items, Account owner)
			{
				this.data = data;
				this.items = items;
				this.owner = owner;
				master_sid = data.sid;
				level = data.lv;
				star_grade = data.star_grade;
				skin_sid = data.c_skin;
			}

			public DC_CHAR GetMaster()
			{
				return data;
			}

			public Coma.Data.Master GetData()
			{
				return Coma.Data.Master.Get(master_sid);
			}
		}

		public Settings settings = new Settings();

		public List<Account> accounts = new List<Account>() { null, null };
		public List<Master> masters = new List<Master>();

		public int stage_id { get; set; }
		public GameModeType modeType { get; private set; }
		public GameModeSubType modeSubType { get; private set; }
		public SceneBase uiScene { get; private set; }

		object[] args;
		bool playing;
		bool testMode;

		/// <summary>
		/// The mode of the battle scene that is open.
		/// </summary>
		public Mode mode
		{
			get
			{
				Game.SceneManager sceneManager = FindObjectOfType<Game.SceneManager>();
				return sceneManager != null ? sceneManager.mode : null;
			}
		}

		protected override bool Awake()
		{
			if (!base.Awake())
				return false;

			EventManager.Add<GameOver>(OnGameOver);
			EventManager.Add<AbyssNest_RequestWaveEndReward>(OnAbyssNestRequestWaveEndReward);
			return true;
		}

		public void SetUIScene(SceneBase scene)
		{
			uiScene = scene;
		}

		public void Clear()
		{
			stage_id = 0;
			accounts = new List<Account>() { null, null };
			masters = new List<Master>();
		}

		#region Accounts and masters

		/// <summary>
		/// The local account and the given masters, in slot order; an ID of 0 leaves its slot empty.
		/// </summary>
		public void SetDefaultData(List<int> masterSIDs)
		{
			DataManager dm = DataManager.Instance;
			SetAccount(0, dm.accountInfo, dm.cores.Find(e => e.sid == dm.accountInfo.equip_core), dm.accountInfo.FindEquipedRunes(dm.runes), dm.masters);
			accounts[0].guildBuff = dm.guild.getCurrentBuffList();
			accounts[0].formation = dm.rankingWarInfo != null ? dm.rankingWarInfo.formation : null;

			for (int i = 0; i < masterSIDs.Count; ++i)
			{
				SetMaster(i, dm.FindMaster(masterSIDs[i]), dm.items, dm.accountInfo.uid);
			}
		}

		public void SetAccount(int index, DC_ACCOUNT_INFO info, DC_CORE core, List<DC_RUNE> runes, List<DC_CHAR> relations)
		{
			while (accounts.Count <= index)
				accounts.Add(null);

			accounts[index] = new Account()
			{
				uid = info.uid,
				lv = info.lv,
				n_name = info.n_name,
				core = core,
				runes = runes,
				// One digit a slot, as the account's property string holds them.
				properties = new List<int>(Array.ConvertAll((info.property ?? string.Empty).ToCharArray(), x => x - '0')),
				relations = relations,
			};
		}

		public void SetAccount(int index, DC_VISIT_ACCOUNT visit)
		{
			SetAccount(index, visit.accountInfo.ToObject<DC_ACCOUNT_INFO>(), visit.core, visit.runes, visit.relations);
			accounts[index].guildBuff = visit.getCurrentBuffList();
			accounts[index].rankingWarInfo = visit.jo["ranking_war_info"] != null ? visit.rankingWarInfo : null;
			accounts[index].formation = accounts[index].rankingWarInfo != null ? accounts[index].rankingWarInfo.formation : null;
		}

		public void SetMaster(int slot, DC_CHAR master, List<DC_ITEM> items, long ownerUID)
		{
			while (masters.Count <= slot)
				masters.Add(null);

			masters[slot] = master == null ? null : new Master(master, master.FindEquipedItems(items), accounts.Find(e => e != null && e.uid == ownerUID));
		}

		/// <summary>
		/// The opponent's account and its first three masters in slots 3-5.
		/// </summary>
		public void SetOpponent(DC_VISIT_ACCOUNT visit)
		{
			SetAccount(1, visit);

			List<DC_CHAR> list = visit.masters;
			List<DC_ITEM> items = visit.items;
			for (int i = 0; i < 3; ++i)
			{
				SetMaster(3 + i, i < list.Count ? list[i] : null, items, visit.auid);
			}
		}

		public void SetOpponent(JObject visit)
		{
			SetOpponent(new DC_VISIT_ACCOUNT(visit));
		}

		public JObject GetOpponent()
		{
			return JObject.FromObject(accounts[1]);
		}

		public Master getMasterAt(int slot)
		{
			return slot < masters.Count ? masters[slot] : null;
		}

		public List<Master> GetMyMasters()
		{
			long uid = DataManager.Instance.accountInfo.uid;
			return masters.FindAll(e => e != null && e.owner != null && e.owner.uid == uid);
		}

		#endregion

		#region Start

		/// <summary>
		/// Sends the mode's start request with args; on the reply onSuccess runs and the stage's
		/// scene opens. With defaultTeam the local account's team slots take part.
		/// </summary>
		public void StartGame(GameModeType type, GameModeSubType subType, bool defaultTeam, Action<JObject> onSuccess, System.Action onFail, params object[] args)
		{
			if (defaultTeam)
			{
				DC_ACCOUNT_INFO info = DataManager.Instance.accountInfo;
				Clear();
				SetDefaultData(new List<int>() { info.team_slot1, info.team_slot2, info.team_slot3 });
			}

			modeType = type;
			modeSubType = subType;
			this.args = args;
			testMode = false;
			stage_id = GetStageID();

			Request(true, onSuccess, onFail);
		}

		/// <summary>
		/// Starts the last game again, with the same masters and arguments.
		/// </summary>
		public void RestartStage(Action<JObject> onSuccess, System.Action onFail)
		{
			Request(false, onSuccess, onFail);
		}

		/// <summary>
		/// The OAD trial: the stage opens without asking the server, and its end reports nothing.
		/// </summary>
		public void oad_startTestMode()
		{
			modeType = GameModeType.OAD;
			modeSubType = GameModeSubType.NONE;
			testMode = true;
			playing = true;
			ChangeToStage(true);
		}

		/// <summary>
		/// Clears a stage cleared before with three stars repeatCount times at once; the reply opens
		/// the sweep result.
		/// </summary>
		public void startStageSweep(int stageID, int repeatCount, System.Action onSuccess)
		{
			modeType = GameModeType.STORY;
			NetworkManager.Instance.Request(CMMCMsgType.GetStageResult, result =>
			{
				EventManager.Send(new OpenGameResult(MakeResult(stageID, StageResultType.WIN_3STAR, result, null)));
				if (onSuccess != null)
					onSuccess();
			}, null, stageID, repeatCount);
		}

		/// <summary>
		/// Where the stage ID sits among each mode's arguments.
		/// </summary>
		int GetStageID()
		{
			switch (modeType)
			{
			case GameModeType.UNEXPECTED_MISSION:
				return UnexpectedMission.Get(Convert.ToInt32(args[0])).mapID;
			case GameModeType.OAD:
				return stage_id;
			case GameModeType.ARENA:
				switch (modeSubType)
				{
				case GameModeSubType.FRIEND:
					return Convert.ToInt32(args[0]);
				case GameModeSubType.RANKING:
					return Convert.ToInt32(args[3]);
				default:
					return Convert.ToInt32(args[1]);
				}
			default:
				return Convert.ToInt32(args[0]);
			}
		}

		/// <summary>
		/// The start request of the mode, then its end request.
		/// </summary>
		CMMCMsgType[] GetRequestCodes()
		{
			switch (modeType)
			{
			case GameModeType.RAID:
				return modeSubType == GameModeSubType.WIFI
					? new[] { CMMCMsgType.StartRaidWifi, CMMCMsgType.EndRaidWifi }
					: new[] { CMMCMsgType.StartRaidNormal, CMMCMsgType.EndRaidNormal };
			case GameModeType.ARENA:
				switch (modeSubType)
				{
				case GameModeSubType.RANKING:
					return new[] { CMMCMsgType.StartArenaRank, CMMCMsgType.EndArenaRank };
				case GameModeSubType.WIFI:
					return new[] { CMMCMsgType.StartArenaWifi, CMMCMsgType.EndArenaWifi };
				default:
					return new[] { CMMCMsgType.StartArenaNormal, CMMCMsgType.EndArenaNormal };
				}
			case GameModeType.ABYSS_NEST:
				return new[] { CMMCMsgType.StartAbyssNest, CMMCMsgType.EndAbyssNest };
			case GameModeType.CHAOS_FOREST:
				return new[] { CMMCMsgType.StartChaosForest, CMMCMsgType.EndChaosForest };
			case GameModeType.TREASURE_HUNTER:
				return new[] { CMMCMsgType.StartTreasureHunter, CMMCMsgType.EndTreasureHunter };
			case GameModeType.ROAD_OF_TEST:
				return new[] { CMMCMsgType.StartRoadOfTest, CMMCMsgType.EndRoadOfTest };
			case GameModeType.OAD:
				return new[] { CMMCMsgType.OadBattleStart, CMMCMsgType.OadBattleEnd };
			default:
				return new[] { CMMCMsgType.StartStage, CMMCMsgType.EndStage };
			}
		}

		void Request(bool fromOutGame, Action<JObject> onSuccess, System.Action onFail)
		{
			NetworkManager.Instance.Request(GetRequestCodes()[0], result =>
			{
				// The reply's clear_reward holds the stage key that the end request sends back.
				if (result["clear_reward"] != null)
					DataManager.Instance.clearReward = result["clear_reward"].ToObject<ClearReward>();

				playing = true;
				if (onSuccess != null)
					onSuccess(result);

				ChangeToStage(fromOutGame);
			}, onFail, args);
		}

		void ChangeToStage(bool fromOutGame)
		{
			StageTable stage = StageTable.Get(stage_id);
			if (stage != null && uiScene != null)
			{
				uiScene.ChangeGameScene(fromOutGame, stage.mapName, new SceneParam() { { "StageID", stage.ID } });
			}
		}

		#endregion

		#region End

		/// <summary>
		/// The result as the end requests carry it: the stage key of the start reply, the result
		/// and the play time, AES-encrypted with the client pair key.
		/// </summary>
		string EncryptResult(StageResultType result, int time)
		{
			if (NetworkManager.Instance.clientPairKey == null)
				return string.Empty;

			StageResult stageResult = new StageResult();
			stageResult.stk = DataManager.Instance.clearReward != null ? DataManager.Instance.clearReward.stage_key : null;
			stageResult.result = (int)result;
			stageResult.time = time;
			return Crypto.AESEncrypt256(JsonConvert.SerializeObject(stageResult, Formatting.None), NetworkManager.Instance.clientPairKey);
		}

		/// <summary>
		/// A road of test step is cleared: it is reported, and its rewards are added to the run.
		/// </summary>
		public void roadOfTest_endStep(System.Action onSuccess)
		{
			GameData data = RoadOfTestGlobals.gameData;
			NetworkManager.Instance.Request(CMMCMsgType.EndRoadOfTest, result =>
			{
				data.addRewards(result);
				onSuccess();
			}, null, EncryptResult(StageResultType.WIN, data.getPlayTime()), data.getTotalStep());
		}

		/// <summary>
		/// An abyss nest wave is cleared: it is reported as the road of test's steps are, and the
		/// stage goes on to the next wave on the reply.
		/// </summary>
		private void OnAbyssNestRequestWaveEndReward(AbyssNest_RequestWaveEndReward data)
		{
			int time = GameScene.Instance != null ? (int)GameScene.Instance.elapsedTime : 0;
			NetworkManager.Instance.Request(CMMCMsgType.EndAbyssNest, result =>
			{
				EventManager.Send(new AbyssNest_WaveEndRewardReceived());
			}, null, EncryptResult(StageResultType.WIN, time), data.round);
		}

		/// <summary>
		/// A win is graded by the stage's cleared quests, one star each, and gets at least one.
		/// </summary>
		StageResultType GetStageResult(UIStageResult uiResult)
		{
			switch (uiResult)
			{
			case UIStageResult.Win:
				Stage stage = mode as Stage;
				int stars = stage != null ? stage.QuestList.FindAll(e => e.cleared).Count : 0;
				return StageResultType.WIN + Mathf.Clamp(stars, 1, 3);
			case UIStageResult.Draw:
				return StageResultType.DRAW;
			default:
				return StageResultType.LOSE;
			}
		}

		private void OnGameOver(GameOver data)
		{
			if (!playing)
				return;
			playing = false;

			StageResultType stageResult = GetStageResult(data.uiStageResult);
			int stageID = stage_id;
			if (testMode)
			{
				OpenResult(data.uiStageResult, MakeResult(stageID, stageResult, null, null), null);
				return;
			}

			// Levels and money as they were, for the result's before and after.
			DC_ACCOUNT_INFO info = DataManager.Instance.accountInfo;
			ResultData.AccountInfo before = new ResultData.AccountInfo(info.n_name, info.lv, 0, info.exp, 0, info.g_money, 0);
			DC_STAGE_INFO stageInfo = StageInfoOf(modeType).GetStageInfo(stageID);
			bool cleared = stageInfo != null && stageInfo.clr_state > 0;
			int time = GameScene.Instance != null ? (int)GameScene.Instance.elapsedTime : 0;

			NetworkManager.Instance.Request(GetRequestCodes()[1], result =>
			{
				if (result["clear_reward"] != null)
					DataManager.Instance.clearReward = result["clear_reward"].ToObject<ClearReward>();

				if (modeType == GameModeType.ROAD_OF_TEST)
					RoadOfTestGlobals.gameData.addRewards(result);
				if (result["ranking_war_info"] != null)
					DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
				// The drops reach the account; the masters they unlock are shown after the result's own effects.
				DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray, true);

				ResultData resultData = MakeResult(stageID, stageResult, result, before);
				if (resultData is ArenaResultData arena)
				{
					arena.uiStageResult = data.uiStageResult;
					arena.playTime = time;
				}
				resultData.firstClear = !cleared && resultData.IsStageComplete();
				OpenResult(data.uiStageResult, resultData, result);
			}, null, EncryptResult(stageResult, time));
		}

		static StageInfo StageInfoOf(GameModeType type)
		{
			return type == GameModeType.CHAOS_FOREST ? (StageInfo)SaveData.chaosForest : SaveData.story;
		}

		/// <summary>
		/// The result screen's data: the rewards of the reply, the account's and the masters'
		/// levels before it and after it.
		/// </summary>
		ResultData MakeResult(int stageID, StageResultType stageResult, JObject result, ResultData.AccountInfo? before)
		{
			ResultData data = mode is PvpStage ? (mode as PvpStage).result : mode is ArenaStage ? (mode as ArenaStage).result : new ResultData();
			data.stageID = stageID;
			data.gameModeType = modeType;
			data.stageResult = stageResult;
			if (result == null)
				return data;

			if (result["stage_info"] != null)
				StageInfoOf(modeType).SetStageInfo(result["stage_info"].ToObject<DC_STAGE_INFO>());

			DC_ACCOUNT_INFO info = DataManager.Instance.accountInfo;
			ResultData.AccountInfo prev = before ?? new ResultData.AccountInfo(info.n_name, info.lv, 0, info.exp, 0, info.g_money, 0);
			data.accountInfo = new ResultData.AccountInfo(info.n_name, prev.levelPrev, info.lv, prev.expPrev, info.exp, prev.moneyPrev, info.g_money);

			if (result["char_list"] != null)
			{
				foreach (CharGameResource resource in result["char_list"].ToObject<List<CharGameResource>>())
				{
					DC_CHAR master = DataManager.Instance.FindMaster(resource.sid);
					if (master == null)
						continue;

					data.masterInfos.Add(new ResultData.MasterInfo(resource.sid, master.lv, resource.lv, master.exp, resource.exp));
					master.lv = resource.lv;
					master.exp = resource.exp;
				}
			}

			List<RewardData> rewards;
			List<RewardDropItem> items;
			Utility.SBBUIUtil.parseRewardsData(result, out rewards, out items);
			if (rewards != null)
				rewards.ForEach(e => data.rewardInfos.Add(new ResultData.RewardInfo(e.resourceType, e.resourceNum, e.resourceNum)));
			if (items != null)
				items.ForEach(e => data.rewardInfos.Add(new ResultData.RewardInfo(GameResourceType.ITEM, e.item_sid, e.item_amt)));

			if (result["unexpected_mission"] != null)
				data.unexpectedMission = (int)result["unexpected_mission"];

			return data;
		}

		/// <summary>
		/// The chaos forest shows its own popups; an arena goes to the arena result scene; every
		/// other mode opens the result over the battle.
		/// </summary>
		void OpenResult(UIStageResult uiResult, ResultData data, JObject result)
		{
			EventManager.Send(new GameResult(uiResult));

			switch (modeType)
			{
			case GameModeType.CHAOS_FOREST:
				break;
			case GameModeType.ARENA:
				SceneParam param = new SceneParam() { { "ArenaResult", data }, { "stageID", data.stageID }, { "gameModeSubType", modeSubType },
					{ "myRankingWarInfo", DataManager.Instance.rankingWarInfo }, { "oppRankingWarInfo", accounts[1] != null ? accounts[1].rankingWarInfo : null } };
				if (result != null && result["gr_reward_delta"] != null)
					param.Add("gr_reward_delta", result["gr_reward_delta"]);
				if (uiScene != null)
					uiScene.ChangeScene("ArenaResult", param);
				break;
			default:
				EventManager.Send(new OpenGameResult(data));
				break;
			}
		}

		#endregion
	}
}
