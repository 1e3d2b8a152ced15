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
	public class StageTests : IDisposable
	{
		// The managers are found or made anew in the world that holds them, before and after.
		static void ForgetManagers()
		{
			foreach (Type manager in new[] { typeof(GameManager), typeof(NetworkManager), typeof(DataManager), typeof(UIManager), typeof(LanManager), typeof(Coma.OutGame.RoomManager) })
				typeof(Singleton<>).MakeGenericType(manager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		string replies;

		public void Dispose()
		{
			ForgetManagers();
			if (replies != null)
				File.Delete(replies);
		}

		// The game-server stand-in answering these replies (JSON, ' for "), the client pointed at it with its pair key.
		GameServer.Server Serve(string json)
		{
			replies = Path.GetTempFileName();
			File.WriteAllText(replies, json.Replace('\'', '"'));
			GameServer.Server server = new GameServer.Server(replies) { Log = TextWriter.Null };
			NetworkManager.Instance.SetGameServer(null);
			NetworkManager.Instance.SetZoneServer(server.Address);
			NetworkManager.Instance.clientPairKey = "0123456789abcdef0123456789abcdef";
			return server;
		}

		// The result an end request carries, decrypted.
		static JObject Decrypted(JObject request)
		{
			return JObject.Parse(Crypto.AESDecrypt256((string)request["args"][0], NetworkManager.Instance.clientPairKey));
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

		// A battle scene as the engine loads it: a SceneManager root holding the mode "<id>:..." and its config.
		static T OpenStage<T, C>(Action<T> setUp = null, int id = 0) where T : Stage where C : StageConfig
		{
			Reset();
			// Actor prefabs hold the NetworkView that spawning sets; the HUD draws no health bars.
			Host.Building = go =>
			{
				if (go.GetComponent<Actor>() != null)
					go.AddComponent<NetworkView>();
				if (go.GetComponent<Character>() is Character c)
					c.miniHealthBar = false;
			};
			// The HUD scene is engine data: an empty one stands for it.
			GameObject hud = new GameObject("GameScene");
			hud.SetActive(false);
			GameScene.Instance = hud.AddComponent<GameScene>();
			GameObject root = new GameObject("Battle");
			root.SetActive(false);
			((Coma.Game.SceneManager)Host.AddComponent(root, typeof(Coma.Game.SceneManager))).attributes.id = id;
			GameObject mode = new GameObject(id + ":mode");
			mode.transform.parent = root.transform;
			T stage = (T)Host.AddComponent(mode, typeof(T));
			Camera camera = new GameObject("Play").AddComponent<Camera>();
			stage.modeAttributes = new Stage.ModeAttributes { intro = new Stage.ModeAttributes.Intro { introTime = 0f }, play = new Stage.ModeAttributes.Play { camera = camera } };
			Host.AddComponent(mode, typeof(C));
			setUp?.Invoke(stage);
			root.SetActive(true);
			Host.RunFrames(1);
			return stage;
		}

		// A fighter on the field, as the Game/<class> prefab builds it, with 100 life.
		static C Fighter<C>(Actor.Camp camp) where C : Character
		{
			C c = ResourceManager.InstantiatePrefab("Game/" + typeof(C).Name).GetComponent<C>();
			c.camp = camp;
			c.life = 100f;
			c.miniHealthBar = false;
			Field.instance.RegisterActor(c);
			return c;
		}

		// A part that a scene or prefab holds and its code reaches by path: made under the owner where missing, holding T.
		internal static T Part<T>(GameObject owner, string path) where T : Component
		{
			Transform at = owner.transform;
			foreach (string name in path.Split('/'))
				at = at.Find(name) ?? new GameObject(name) { transform = { parent = at } }.transform;
			return at.GetComponent<T>() ?? (T)Host.AddComponent(at.gameObject, typeof(T));
		}

		// A HUD part as its prefab holds it: its inspector references and the parts at the given paths.
		static T Hud<T>(params string[] labels) where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T hud = (T)Host.AddComponent(go, typeof(T));
			foreach (string path in labels)
				Part<UILabel>(go, path);
			go.SetActive(true);
			return hud;
		}

		static void Play()
		{
			EventManager.Send(new UIWasLoaded());
			Host.RunFrames(5);
		}

		static void Kill(Character killer, Character target)
		{
			target.life = 0f;
			EventManager.Send(new ActorDead(killer, target));
		}

		[Fact]
		public void NormalStageIsWonWhenItsClearConditionsFindNoEnemyLeft()
		{
			NormalStage stage = OpenStage<NormalStage, NormalStageConfig>();
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Character enemy = Fighter<Character>(Actor.Camp.Enemies);
			Character prop = Fighter<Character>(Actor.Camp.Enemies);
			prop.grade = Actor.Grade.Prop;
			Character second = Fighter<Character>(Actor.Camp.Enemies);
			Play();
			Assert.True(stage.IsState(Stage.State.Play));

			Kill(player, enemy);
			Assert.True(stage.IsState(Stage.State.Play));
			Kill(player, second);
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Win, stage.stageResult);
		}

		// Job 104: the play camera's track follows the controlled master, kept at the play camera's offset.
		[Fact]
		public void ThePlayCameraFollowsTheControlledMaster()
		{
			NormalStage stage = OpenStage<NormalStage, NormalStageConfig>();
			Camera view = Field.instance.director.gameObject.AddComponent<Camera>();
			stage.modeAttributes.play.camera.transform.position = new Vector3(0f, 10f, -10f);
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Field.instance.controller.target = player;
			Fighter<Character>(Actor.Camp.Enemies);
			Play();

			player.transform.position = new Vector3(20f, 0f, 0f);
			Host.RunFor(3f);
			Assert.True((new Vector3(20f, 10f, -10f) - view.transform.position).magnitude < 0.01f, view.transform.position.ToString());
		}

		[Fact]
		public void DefenseStageIsLostWhenEveryObjectiveTowerDies()
		{
			DefenseStage stage = OpenStage<DefenseStage, DefenseStageConfig>(e => e.waves = new List<DefenseStage.WaveInfo>());
			Fighter<Master>(Actor.Camp.Allies);
			Character enemy = Fighter<Character>(Actor.Camp.Enemies);
			Tower[] towers = new[] { Fighter<Tower>(Actor.Camp.Allies), Fighter<Tower>(Actor.Camp.Allies) };
			stage.objectives = new[] { new Stage.Objective { towers = towers } };
			Play();

			Kill(enemy, towers[0]);
			Assert.True(stage.IsState(Stage.State.Play));
			Kill(enemy, towers[1]);
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Lose, stage.stageResult);
		}

		[Fact]
		public void SurviveStageSpawnsUpToItsCapOnlyWhileSurviving()
		{
			SurviveStage stage = OpenStage<SurviveStage, SurviveStageConfig>(e =>
			{
				e.surviveAttributes = new SurviveStage.SurviveAttributes { objectives = new Stage.Objective[0], maxEnemies = 2 };
				FieldActors wave = e.gameObject.AddComponent<FieldActors>();
				wave.id = "wave";
				wave.autoSpawn = false;
				wave.elements = new[] { new FieldActors.Element { actor = new ActorPrefab { uri = "Assets/Resources/Game/Character.prefab" }, level = 1, group = 1 } };
				GameObject spawn = new GameObject("spawn");
				spawn.transform.parent = e.transform;
				spawn.AddComponent<SurviveSpawn>().actorsID = "wave";
			});
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Play();
			Host.RunFor(5f);
			Assert.Equal(2, Field.instance.enemies.Count);
			Kill(player, Field.instance.enemies[0]);
			Host.RunFor(2f);
			Assert.Equal(2, Field.instance.enemies.Count);

			stage.DoFinish(UIStageResult.Lose);
			Kill(player, Field.instance.enemies[0]);
			Host.RunFor(2f);
			Assert.Single(Field.instance.enemies);
		}

		[Fact]
		public void AHitCostsItsTargetLifeAndAHitMasterTurnsItsTeamsTowersOnTheAttacker()
		{
			OpenStage<NormalStage, NormalStageConfig>();
			Master ours = Fighter<Master>(Actor.Camp.Allies), theirs = Fighter<Master>(Actor.Camp.Enemies);
			theirs.ownerAUID = 2;
			theirs.grade = Actor.Grade.Master;
			Tower tower = Fighter<Tower>(Actor.Camp.Allies);
			Host.AddComponent(tower.gameObject, typeof(Coma.Game.AI.TowerAI));
			Fighter<Character>(Actor.Camp.Enemies);
			Play();
			float hitted = 0f;
			EventManager.Add<ActorHitted>(e => hitted = e.power.value);

			EventManager.Send(new ActorHit(theirs, null, ours, new Power { value = 30f }));
			Assert.Equal(70f, ours.life);
			Assert.Equal(30f, hitted);
			Assert.Same(theirs, tower.target);
		}

		[Fact]
		public void TreasureStageFeversOnLinkaHitsCapsItsPointsAndEndsAfterTheLinkaDies()
		{
			TreasureStage stage = OpenStage<TreasureStage, TreasureStageConfig>(e => { e.startCount = 0; e.feverMax = 2f; });
			var hud = Hud<Coma.Game.GUI.TreasureHunterUI>("score/Label", "PopupEnd/time");
			hud.countDown = 1;
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Demon linka = Fighter<Demon>(Actor.Camp.Enemies);
			linka.grade = Actor.Grade.Minion;
			AcquiredPoint point = ResourceManager.InstantiatePrefab("Game/AcquiredPoint").GetComponent<AcquiredPoint>();
			point.pointAttributes.point = 7;
			Play();
			Assert.True(stage.IsState(Stage.State.Play));

			EventManager.Send(new ActorHit(player, null, linka, new Power()));
			Assert.False(hud.__UI_GameObject_Fever.activeSelf);
			EventManager.Send(new ActorHit(player, null, linka, new Power()));
			Assert.True(hud.__UI_GameObject_Fever.activeSelf && hud.__UI_Slider_Fever2.gameObject.activeSelf);
			Host.RunFor(1f);
			Assert.Equal(0f, stage.fever);
			Assert.True(hud.__UI_Slider_Fever1.gameObject.activeSelf);

			EventManager.Send(new ItemTakenEvent(player, point));
			EventManager.Send(new ItemTakenEvent(player, point));
			Assert.Equal("10", hud.transform.Find("score/Label").GetComponent<UILabel>().text);

			UIStageResult? over = null;
			EventManager.Add<GameOver>(e => over = e.uiStageResult);
			Kill(player, linka);
			Assert.True(hud.transform.Find("PopupEnd").gameObject.activeSelf);
			Host.RunFor(2.5f);
			Assert.Equal(UIStageResult.Win, over);
		}

		[Fact]
		public void UnexpectedStageAddsItsMissionsValueForEachEnemyKilled()
		{
			OpenStage<UnexpectedStage, UnexpectedStageConfig>(id: 101);
			GameObject ui = new GameObject("UI");
			ui.SetActive(false);
			ui.AddComponent<UIRoot>();
			Host.AddComponent(ui, typeof(OtherScene));
			UILabel gold = Part<UILabel>(ui, "mode/GoldRoom/Label");
			GameObject candy = Part<Transform>(ui, "mode/CandyRoom").gameObject, masters = Part<Transform>(ui, "MasterList").gameObject;
			ui.SetActive(true);
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Character enemy = Fighter<Character>(Actor.Camp.Enemies);
			Fighter<Character>(Actor.Camp.Enemies);
			Play();
			Assert.Equal("0", gold.text);
			Assert.False(candy.activeSelf || masters.activeSelf);

			Kill(player, enemy);
			Assert.Equal("10", gold.text);
		}

		[Fact]
		public void RoadOfTestStageReportsACompletedRoundAndGoesOnToTheNextStep()
		{
			OpenStage<RoadOfTestStage, RoadOfTestStageConfig>();
			using var server = Serve("{'EndRoadOfTest': {'gr_reward_delta': [{'type': 3, 'amount': 50}]}}");
			Fighter<Master>(Actor.Camp.Allies);
			Fighter<Character>(Actor.Camp.Enemies);
			Play();
			string answered = null;
			EventManager.Add<ServerResponsed>(e => answered = e.message);
			int step = RoadOfTestGlobals.gameData.getTotalStep();

			EventManager.Send(new StringValue("roadoftest", "round_complete"));
			Host.RunFor(1f);
			Assert.Equal("EndRoadOfTest", (string)server.Received[0]["cmd"]);
			Assert.Equal((int)StageResultType.WIN, (int)Decrypted(server.Received[0])["result"]);
			Assert.Equal(step, (int)server.Received[0]["args"][1]);
			Assert.Equal("EndRoadOfTest", answered);

			EventManager.Send(new StringValue("roadoftest", "goto_next"));
			Assert.Equal(step + 1, RoadOfTestGlobals.gameData.getTotalStep());
		}

		[Fact]
		public void AbyssStageReportsEachWaveBeforeTheNextAndSendsInAReserveForADeadMaster()
		{
			AbyssStage stage = OpenStage<AbyssStage, AbyssStageConfig>(e =>
			{
				// A new run as the abyss nest screen sets it: three masters fight, the fourth waits.
				DataManager.Instance.masters = new List<DC_CHAR> { new DC_CHAR(0, 1001), new DC_CHAR(0, 1002), new DC_CHAR(0, 1003) };
				AbyssNestGlobals.selectedDifficultyIndex = 0;
				AbyssNestGlobals.setAbyssNestInfo(new JObject { ["d1_info"] = "{}", ["d2_info"] = "{}", ["d3_info"] = "{}", ["d4_info"] = "{}" });
				foreach (int i in new[] { 0, 1, 2, 3 })
					AbyssNestGlobals.selectedGameInfo.setMaster(i, 1001 + i % 3);
				e.waves = new List<DefenseStage.WaveInfo> { new DefenseStage.WaveInfo { spawnIndex = "0" }, new DefenseStage.WaveInfo { spawnIndex = "0" } };
				e.objectives = new Stage.Objective[0];
			});
			using var server = Serve("{'EndAbyssNest': {}}");
			Host.PrefabClasses["Game/Master/Master1001"] = "Master";
			Master fallen = Fighter<Master>(Actor.Camp.Allies);
			Host.AddComponent(fallen.gameObject, typeof(Coma.Game.AI.MasterAI));
			Fighter<Master>(Actor.Camp.Allies);
			Character enemy = Fighter<Character>(Actor.Camp.Enemies);
			Play();

			Host.RunFor(4f);
			Assert.Equal("EndAbyssNest", (string)server.Received[0]["cmd"]);
			Assert.Equal(0, (int)server.Received[0]["args"][1]);
			Assert.Equal(1, stage.progress.waveIndex);

			fallen.slotIndex = 1;
			Kill(enemy, fallen);
			Host.RunFrames(2);
			Assert.Equal(2, Field.instance.players.Count);
			Assert.Equal(1001, GameManager.Instance.masters[fallen.slotIndex].master_sid);
		}

		[Fact]
		public void ChaosStageOffersAPaidReviveWhenEveryMasterFallsAndPlaysOnAfterContinueChaosForest()
		{
			ChaosStage stage = OpenStage<ChaosStage, ChaosStageConfig>(e => e.startCount = 0, 5001);
			using var server = Serve("{'ContinueChaosForest': {'clear_reward': {'stage_id': 5001, 'stage_key': 'key-2'}}}");
			DataManager.Instance.clearReward = new ClearReward { stage_id = 5001, stage_key = "key-1" };
			DataManager.Instance.accountInfo.c_money = 500;
			ChaosForestUI hud = Hud<ChaosForestUI>("restartPopup/Area/Text", "restartPopup/Area/Cash");
			UIButton ok = Part<UIButton>(hud.restartPopup, "OKButton");
			Master player = Fighter<Master>(Actor.Camp.Allies);
			player.level = player.group = 1;
			Character enemy = Fighter<Character>(Actor.Camp.Enemies);
			Play();
			Assert.True(stage.IsState(Stage.State.Play));

			Kill(enemy, player);
			Host.RunFrames(2);
			Assert.True(hud.restartPopup.activeSelf);
			Assert.Equal("100", hud.restartPopup.transform.Find("Area/Cash").GetComponent<UILabel>().text);
			UICamera.Click(ok.gameObject);
			Host.RunFor(1f);
			Assert.Equal("ContinueChaosForest", (string)server.Received[0]["cmd"]);
			Assert.Equal("key-1", (string)Decrypted(server.Received[0])["stk"]);
			Assert.Equal("key-2", DataManager.Instance.clearReward.stage_key);
			Assert.False(hud.restartPopup.activeSelf);
			Assert.True(player.alive && stage.IsState(Stage.State.Play));
		}

		[Fact]
		public void PvpStageOpensTheLaneTowerByTowerCountsKillsAndIsWonWithTheEnemyNexus()
		{
			Pvp1Stage stage = OpenStage<Pvp1Stage, Pvp1StageConfig>();
			Master theirs = Fighter<Master>(Actor.Camp.Enemies);
			theirs.ownerAUID = 2;
			Master ours = Fighter<Master>(Actor.Camp.Allies);
			Tower gate = Fighter<Tower>(Actor.Camp.Enemies);
			Nexus nexus = Fighter<Nexus>(Actor.Camp.Enemies);
			// The allies' objectives: the towers they break, one lane of them.
			stage.aTeam.objectives = new[] { new Stage.Objective { towers = new Tower[] { gate, nexus } } };
			UpdateKillScore score = null;
			EventManager.Add<UpdateKillScore>(e => score = e);
			Play();
			Assert.True(gate.hitAccept && !nexus.hitAccept);

			Kill(ours, theirs);
			Assert.Equal((1, 0), (score.ateam, score.bteam));
			Kill(ours, gate);
			Assert.True(nexus.hitAccept);
			Kill(ours, nexus);
			Assert.True(stage.IsState(Stage.State.Finish));
			Assert.Equal(UIStageResult.Win, stage.stageResult);

			// A peer whose camp is not the server's sees the result the other way round.
			EventManager.Send(new SetStageResult(UIStageResult.Win, Actor.Camp.Enemies));
			Assert.Equal(UIStageResult.Lose, stage.stageResult);
		}

		[Fact]
		public void RaidStageIsWonWhenItsBossFallsAndLostWhenNoMasterIsLeft()
		{
			RaidStage stage = OpenStage<RaidStage, RaidStageConfig>();
			Master player = Fighter<Master>(Actor.Camp.Allies);
			Boss boss = Fighter<Boss>(Actor.Camp.Enemies);
			boss.grade = Actor.Grade.Boss;
			Character guard = Fighter<Character>(Actor.Camp.Enemies);
			Play();

			Kill(player, guard);
			Assert.True(stage.IsState(Stage.State.Play));
			Kill(player, boss);
			Assert.Equal(UIStageResult.Win, stage.stageResult);

			stage = OpenStage<RaidStage, RaidStageConfig>();
			player = Fighter<Master>(Actor.Camp.Allies);
			boss = Fighter<Boss>(Actor.Camp.Enemies);
			boss.grade = Actor.Grade.Boss;
			Play();
			Kill(boss, player);
			Assert.Equal(UIStageResult.Lose, stage.stageResult);
		}

		[Fact]
		public void ArenaStagePlacesTheMastersByFormationAndEndsWhenASideIsEmpty()
		{
			ArenaStage stage = OpenStage<ArenaStage, ArenaStageConfig>(e =>
				e.aTeam.elements = Enumerable.Range(0, 9).Select(i => new FieldDummies.Element { position = new Vector3(i, 0f, 0f) }).ToArray());
			// As StartGame leaves them: the player's account and first master in slot 0, the opponent's account.
			GameManager.Instance.SetAccount(0, DataManager.Instance.accountInfo, null, null, null);
			GameManager.Instance.SetMaster(0, new DC_CHAR(0, 1001), DataManager.Instance.items, 0);
			GameManager.Instance.SetAccount(1, new DC_ACCOUNT_INFO { uid = 2 }, null, null, null);
			Master theirs = Fighter<Master>(Actor.Camp.Enemies);
			theirs.ownerAUID = 2;
			Master ours = Fighter<Master>(Actor.Camp.Allies);
			ours.slotIndex = 0;
			Play();
			// The default formation puts master 1 at place 6.
			Assert.Equal(new Vector3(6f, 0f, 0f), ours.transform.localPosition);

			Kill(ours, theirs);
			Assert.Equal(UIStageResult.Win, stage.stageResult);
			Assert.Equal(1, stage.result.teamInfo[0].totalKill);
		}

		[Fact]
		public void OadStageLaysOutTheOpponentsMapDropsTheWallsOfEmptyAreasAndIsWonWithTheirMaster()
		{
			FieldActors[] groups = null;
			FieldItems walls = null;
			OadStage stage = OpenStage<OadStage, OadStageConfig>(e =>
			{
				// The opponent as OadBattleStart's reply gives it: a level 4 card 1 at place 0 of area 1, area 2 empty.
				JObject map = new JObject { ["areaList"] = new JArray(new JObject { ["areaId"] = 0, ["positionInfoList"] = new JArray(new JObject { ["positionIndex"] = 0, ["objectID"] = 1, ["objectType"] = (int)OadMapObjectType.Monster }) }) };
				DataManager.Instance.oad.opponentInfo.setGameStartResult(new JObject
				{
					["dc_account_oad_target"] = new JObject { ["auid"] = 2, ["oadCard"] = "[{'id': 1, 'level': 4}]" },
					["accountoadmap"] = map,
					["visit_info"] = new JObject { ["account_info"] = new JObject { ["uid"] = 2, ["lv"] = 7 } },
				});
				groups = new[] { "nexus", "area1", "area2" }.Select(id =>
				{
					FieldActors group = e.gameObject.AddComponent<FieldActors>();
					group.id = id;
					group.elements = new[] { new FieldActors.Element { actor = new ActorPrefab { uri = "Assets/Resources/Game/Demon.prefab" } } };
					return group;
				}).ToArray();
				walls = e.gameObject.AddComponent<FieldItems>();
				walls.elements = new[] { "area1", "area2" }.Select(id => new FieldItems.Element { fieldID = id, item = new ItemPrefab { uri = "Assets/Resources/Game/Wall.prefab" } }).ToArray();
			});
			Assert.Equal(7, groups[0].elements[0].level);
			Assert.Equal(("Assets/Resources/Game/Oad/Card1.prefab", 4), (groups[1].elements[0].actor.uri, groups[1].elements[0].level));
			Assert.Equal("", groups[2].elements[0].actor.uri);
			Assert.Equal(new[] { "Assets/Resources/Game/Wall.prefab", "" }, walls.elements.Select(w => w.item.uri));

			Host.PrefabClasses["Game/Oad/Card1"] = "Demon";
			Master player = Fighter<Master>(Actor.Camp.Allies), guard = Fighter<Master>(Actor.Camp.Enemies);
			guard.ownerAUID = 2;
			Play();
			Kill(player, guard);
			Assert.Equal(UIStageResult.Win, stage.stageResult);
		}

		[Fact]
		public void TrainingStagePlaysTheChosenMasterAtLevelOneWithFiveStarsAndLeavesTheAccountsRecord()
		{
			DC_CHAR owned = new DC_CHAR(0, 1002) { lv = 30, star_grade = 2 };
			TrainingStage stage = OpenStage<TrainingStage, TrainingStageConfig>(e =>
			{
				DataManager.Instance.masters.Add(owned);
				SceneBase.recvParam = new SceneParam { { "MasterSID", 1002 } };
				e.gameObject.AddComponent<FieldMasters>().elements = new[] { new FieldMasters.Element { actor = new MasterPrefab { uri = "" } } };
			});
			FieldMasters.Element slot = stage.GetComponent<FieldMasters>().elements[0];
			Assert.Equal(("Assets/Resources/Game/Master/Master1002.prefab", 1, 5), (slot.actor.uri, slot.level, slot.stars));
			Assert.Equal((1002, 1, 5), (GameManager.Instance.masters[0].master_sid, GameManager.Instance.masters[0].level, GameManager.Instance.masters[0].star_grade));
			Assert.Equal((30, 2), (owned.lv, owned.star_grade));
		}
	}
}
