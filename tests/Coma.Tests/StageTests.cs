using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.AbyssNest;
using Coma.OutGame.RoadOfTest;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Master = Coma.Game.Master;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class StageTests
	{
		// The managers are found or made anew in the world that holds them, before and after.
		static void ForgetManagers()
		{
			foreach (Type manager in new[] { typeof(GameManager), typeof(NetworkManager), typeof(DataManager), typeof(UIManager), typeof(LanManager), typeof(Coma.OutGame.RoomManager) })
				typeof(Singleton<>).MakeGenericType(manager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		internal static void Reset()
		{
			Host.Reset();
			EventManager.Clear();
			SceneBase.recvParam = null;
			ForgetManagers();
			// What a new run starts with: no saved login, no publisher SDK, no event settings or records.
			SaveData.info = new UserInfo();
			typeof(PublisherSDK).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Coma.OutGame.Event.EventGlobals.allEventData = new Coma.OutGame.Event.AllEventData();
			Coma.OutGame.EventNDay.EventNDayGlobals.data = new Coma.OutGame.EventNDay.EventNDayData();
			Coma.OutGame.EventFirstCharge.EventFirstChargeGlobals.data = new Coma.OutGame.EventFirstCharge.EventFirstChargeData();
			GameTable.Instance.Reset();
			GameTable.Instance.Load();
		}

		// A death as the field reports it.
		internal static void Kill(Character killer, Character target)
		{
			target.life = 0f;
			EventManager.Send(new ActorDead(killer, target));
		}

		// A story stage played from its pop-up (101, or a later one once the one before is cleared): the map's master and
		// its first enemy on the field.
		static (Session, Stage, Master, Character) StoryStage(int id = 101)
		{
			Session s = StoryTests.Story("{sid: " + id + ", clr_state: 0}", id == 101 ? "" : ", max_stage: '{\\'1\\':" + (id - 1) + "}'", id);
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			Player.Program.Command("wait 3");
			return (s, UnityEngine.Object.FindObjectOfType<Stage>(), Field.instance.players[0], Field.instance.enemies.FirstOrDefault());
		}

		[Fact]
		public void NormalStageIsWonWhenItsClearConditionsFindNoEnemyLeft()
		{
			var (s, stage, player, enemy) = StoryStage();
			using var session = s;
			Assert.True(stage.IsState(Stage.State.Play));
			// The HUD has a button for the map's one master.
			Assert.True(Host.Find("GameScene/Ingame/MasterList/MasterButton0").activeSelf && !Host.Find("GameScene/Ingame/MasterList/MasterButton1").activeSelf);
			Kill(player, enemy);
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Win, stage.stageResult);
			Player.Program.Command("wait 8");
			Assert.Equal((int)StageResultType.WIN_1STAR, (int)StoryTests.Result(s, "EndStage")["result"]);
		}

		// The play camera's track follows the controlled master, kept at the play camera's offset.
		[Fact]
		public void ThePlayCameraFollowsTheControlledMaster()
		{
			var (s, stage, player, _) = StoryStage();
			using var session = s;
			Vector3 offset = Field.instance.director.transform.position - player.transform.position;
			player.transform.position = new Vector3(20f, 0f, 0f);
			Host.RunFor(3f);
			Assert.True((new Vector3(20f, 0f, 0f) + offset - Field.instance.director.transform.position).magnitude < 0.01f, Field.instance.director.transform.position.ToString());
		}

		[Fact]
		public void AHitCostsItsTargetLifeAndIsToldAsHitted()
		{
			var (s, _, player, enemy) = StoryStage();
			using var session = s;
			float hitted = 0f, life = player.life;
			EventManager.Add<ActorHitted>(e => hitted = e.power.value);
			EventManager.Send(new ActorHit(enemy, null, player, new Power { value = 30f }));
			Assert.Equal(life - 30f, player.life);
			Assert.Equal(30f, hitted);
		}

		// Story stage 105's map holds a survival, whose spawner keeps two enemies on the field while it lasts and
		// sends no more once the player quits.
		[Fact]
		public void SurviveStageSpawnsUpToItsCapOnlyWhileSurviving()
		{
			var (s, _, player, _) = StoryStage(105);
			using var session = s;
			Assert.Equal(2, Field.instance.enemies.Count);
			Kill(player, Field.instance.enemies[0]);
			Host.RunFor(2f);
			Assert.Equal(2, Field.instance.enemies.Count);
			Player.Program.Command("click GameScene/OnQuit");
			Kill(player, Field.instance.enemies[0]);
			Host.RunFor(2f);
			Assert.Single(Field.instance.enemies);
		}

		// Story stage 106's map holds a defense, whose wave comes from its spawner; it is lost when every tower
		// that it guards falls.
		[Fact]
		public void DefenseStageIsLostWhenEveryObjectiveTowerDies()
		{
			var (s, stage, _, _) = StoryStage(106);
			using var session = s;
			Host.RunFor(2f);
			Character minion = Field.instance.enemies.Single();
			Tower[] towers = ((DefenseStage)stage).objectives[0].towers;
			Kill(minion, towers[0]);
			Assert.True(stage.IsState(Stage.State.Play));
			Kill(minion, towers[1]);
			Assert.True(stage.IsState(Stage.State.Finish));
			Player.Program.Command("wait 8");
			Assert.Equal((int)StageResultType.LOSE, (int)StoryTests.Result(s, "EndStage")["result"]);
		}

		// Story stage 106's defense, its one wave sent from the spawners that spawnIndex names, its passes 5 s apart; two
		// seconds into the wave.
		static (Session, DefenseStage, Master) DefenseWave(string spawnIndex)
		{
			Session s = StoryTests.Story("{sid: 106, clr_state: 0}", ", max_stage: '{\\'1\\':105}'", 106);
			Player.Program.Command("click SelectChapter/PopupStage/__UI_Button_Play");
			DefenseStage stage = UnityEngine.Object.FindObjectOfType<DefenseStage>();
			stage.waves[0].spawnIndex = spawnIndex;
			stage.waves[0].spawnInterval = 5f;
			Player.Program.Command("wait 3");
			Host.RunFor(2f);
			return (s, stage, Field.instance.players[0]);
		}

		// A defense's last wave that sends its minions some seconds apart is won only once every minion that it sends is
		// dead, not when the field is empty between two of them.
		[Fact]
		public void DefenseStageIsWonOnlyOnceItsLastWaveHasSentAndLostEveryMinion()
		{
			var (s, stage, player) = DefenseWave("0,0");
			using var session = s;
			Kill(player, Field.instance.enemies.Single());
			Assert.True(stage.IsState(Stage.State.Play));
			Host.RunFor(5f);
			Kill(player, Field.instance.enemies.Single());
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Win, stage.stageResult);
		}

		// A wave that every spawner sends (-1) counts each spawner's pass: two spawners sending two minions each, seconds
		// apart, are not beaten by the first two.
		[Fact]
		public void DefenseWaveOfEverySpawnerIsWonOnlyOnceEachHasSentItsMinions()
		{
			var (s, stage, player) = DefenseWave("-1,-1");
			using var session = s;
			Assert.Equal(2, Field.instance.enemies.Count);
			Field.instance.enemies.ToList().ForEach(e => Kill(player, e));
			Assert.True(stage.IsState(Stage.State.Play));
			Host.RunFor(5f);
			Assert.Equal(2, Field.instance.enemies.Count);
			Field.instance.enemies.ToList().ForEach(e => Kill(player, e));
			Assert.Equal(UIStageResult.Win, stage.stageResult);
		}

		// The LAN arena's map (stage 3003) holds a lane PvP, started here as its Wi-Fi room starts it (the room's
		// invite needs a native plugin): a hit on a master turns its side's towers on the attacker; the lane opens tower by
		// tower, kills count, and the enemy nexus wins it; a peer whose camp is not the server's sees the result the other
		// way round.
		[Fact]
		public void PvpStageOpensTheLaneTowerByTowerCountsKillsAndIsWonWithTheEnemyNexus()
		{
			using var s = new Session(r => { StoryTests.Team(r); r["StartArenaWifi"] = new JObject(); });
			GameManager room = GameManager.Instance;
			room.Clear();
			room.SetDefaultData(new List<int> { 1001 });
			room.SetOpponent(JObject.Parse("{account_info: {uid: 7, n_name: 'Brann', lv: 9, buff: '{}'}, char_list: [{sid: 1002, lv: 1, star_grade: 2}]}"));
			room.StartGame(GameModeType.ARENA, GameModeSubType.WIFI, false, null, null, 7, 3003, 0, 1001, 0, 0);
			Player.Program.Command("wait 5");
			Pvp1Stage stage = UnityEngine.Object.FindObjectOfType<Pvp1Stage>();
			Master ours = Field.instance.players.Single(), theirs = Field.instance.masters.Single(m => m.camp == Actor.Camp.Enemies);
			Tower gate = stage.aTeam.objectives[0].towers[0], nexus = stage.aTeam.objectives[0].towers[1];
			UpdateKillScore score = null;
			EventManager.Add<UpdateKillScore>(e => score = e);
			Assert.True(gate.hitAccept && !nexus.hitAccept);
			EventManager.Send(new ActorHit(theirs, null, ours, new Power { value = 30f }));
			Assert.Same(theirs, stage.bTeam.objectives[0].towers[0].target);

			Kill(ours, theirs);
			Assert.Equal((1, 0), (score.ateam, score.bteam));
			Kill(ours, gate);
			Assert.True(nexus.hitAccept);
			Kill(ours, nexus);
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Win, stage.stageResult);
			EventManager.Send(new SetStageResult(UIStageResult.Win, Actor.Camp.Enemies));
			Assert.Equal(UIStageResult.Lose, stage.stageResult);
		}

		// The training ground, from a master's detail: the chosen master plays at level 1 with five stars, and
		// the account's record stays; quitting goes back to the master.
		[Fact]
		public void TrainingStagePlaysTheChosenMasterAtLevelOneWithFiveStarsAndLeavesTheAccountsRecord()
		{
			using var s = new Session(r => StoryTests.Team(r));
			foreach (string command in new[] { "click Lobby/OnMastersButton", "click MasterInfo/MasterList/scrollview/Master.Name.1001", "click MasterInfo/OnTrainingGround", "wait 3" })
				Player.Program.Command(command);
			Assert.Equal("Training_01", Application.loadedLevelName);
			Assert.True(UnityEngine.Object.FindObjectOfType<TrainingStage>().IsState(Stage.State.Play));
			Assert.Equal((1001, 1, 5), (GameManager.Instance.masters[0].master_sid, Field.instance.players[0].level, Field.instance.players[0].stars));
			Assert.Equal((2, 1), (DataManager.Instance.FindMaster(1001).lv, DataManager.Instance.FindMaster(1001).star_grade));
			Player.Program.Command("click GameScene/OnQuit");
			Player.Program.Command("wait 2");
			Assert.Equal("MasterInfo", Application.loadedLevelName);
		}
	}
}
