using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Coma.Data;
using Coma.Game;
using Coma.Game.Event;
using Coma.Network;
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

		public void Dispose() => ForgetManagers();

		internal static void Reset()
		{
			Host.Reset();
			EventManager.Clear();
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

		// A battle scene as the engine loads it: a SceneManager root holding the mode "0:..." and its config.
		static T OpenStage<T, C>(Action<T> setUp = null) where T : Stage where C : StageConfig
		{
			Reset();
			// The HUD scene is engine data: an empty one stands for it.
			GameObject hud = new GameObject("GameScene");
			hud.SetActive(false);
			Coma.Game.GUI.GameScene.Instance = hud.AddComponent<Coma.Game.GUI.GameScene>();
			GameObject root = new GameObject("Battle");
			root.SetActive(false);
			root.AddComponent<Coma.Game.SceneManager>();
			GameObject mode = new GameObject("0:mode");
			mode.transform.parent = root.transform;
			T stage = mode.AddComponent<T>();
			Camera camera = new GameObject("Play").AddComponent<Camera>();
			stage.modeAttributes = new Stage.ModeAttributes { intro = new Stage.ModeAttributes.Intro { introTime = 0f }, play = new Stage.ModeAttributes.Play { camera = camera } };
			C config = mode.AddComponent<C>();
			config.field = new StageConfig.Field();
			config.master = new StageConfig.Master();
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
		public void StartGameSendsItsModesStartOpensTheStageAndGameOverSendsTheResult()
		{
			string replies = Path.GetTempFileName();
			File.WriteAllText(replies, "{'StartStage': {'clear_reward': {'stage_id': 101, 'stage_key': 'key-101'}}, 'EndStage': {}}".Replace('\'', '"'));
			using (var server = new GameServer.Server(replies) { Log = TextWriter.Null })
			{
				Reset();
				NetworkManager.Instance.SetGameServer(null);
				NetworkManager.Instance.SetZoneServer(server.Address);
				NetworkManager.Instance.clientPairKey = "0123456789abcdef0123456789abcdef";
				ResourceManager.InstantiatePrefab("UIManager");
				Host.SceneClasses["Menu"] = "OutGameScene";
				Host.SceneClasses["Stage_101"] = "SceneManager";
				Host.LoadScene("Menu");
				Host.RunFrames(1);

				GameManager.Instance.StartGame(GameModeType.STORY, GameModeSubType.NONE, true, null, null, 101);
				Host.RunFor(3f);
				Assert.Equal("StartStage", (string)server.Received[0]["cmd"]);
				Assert.Equal(new JArray(101), server.Received[0]["args"]);
				Assert.Equal("Stage_101", Application.loadedLevelName);

				EventManager.Send(new GameOver(UIStageResult.Win));
				Host.RunFrames(5);
				JObject end = server.Received[1];
				Assert.Equal("EndStage", (string)end["cmd"]);
				JObject result = JObject.Parse(Crypto.AESDecrypt256((string)end["args"][0], NetworkManager.Instance.clientPairKey));
				Assert.Equal("key-101", (string)result["stk"]);
				Assert.Equal((int)StageResultType.WIN_1STAR, (int)result["result"]);
			}
			File.Delete(replies);
		}
	}
}
