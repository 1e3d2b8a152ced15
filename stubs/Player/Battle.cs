// Stands in for the Unity player: the battle maps and the fighters' prefabs, as their Unity scenes and prefabs hold them.
using System;
using System.Linq;
using Coma.Data;
using Coma.Game;
using CommonDataClass;
using UnityEngine;

namespace Player
{
	public static partial class Program
	{
		// The battle maps that the client loads: StageTable's mapName, and MasterInfo's training ground.
		static readonly string[] BattleMaps = { "Stage_101", "Stage_102", "Stage_103", "Stage_104", "Stage_105", "Stage_106", "Raid_01", "Arena_01", "Abyss_01",
			"ChaosForest_01", "RoadOfTest_01", "OadStage_01", "Daily_01", "Training_01" };
		// The stage class of a mode, by the StageTable row's modeType; NormalStage for the others.
		static readonly (GameModeType mode, string stage)[] StageClasses = { (GameModeType.RAID, "RaidStage"), (GameModeType.ARENA, "ArenaStage"),
			(GameModeType.ABYSS_NEST, "AbyssStage"), (GameModeType.CHAOS_FOREST, "ChaosStage"), (GameModeType.TREASURE_HUNTER, "TreasureStage"),
			(GameModeType.ROAD_OF_TEST, "RoadOfTestStage"), (GameModeType.OAD, "OadStage") };
		// The fighters' prefabs: path (a prefix ending in '*'), their actor class and its logic.
		static readonly (string path, string cls, string logic)[] Fighters = { ("Game/Master/Master*", "Master", "MasterAI"), ("Game/Monster/*", "Demon", "DemonAI"),
			("Game/Boss/*", "Boss", "DemonAI") };

		static void StartBattles()
		{
			foreach (string map in BattleMaps)
				Host.SceneClasses[map] = nameof(Coma.Game.SceneManager);
			foreach (var (path, cls, _) in Fighters)
				Host.PrefabClasses[path] = cls;
		}

		// A battle map: under its SceneManager, a mode "<stage ID>:<class>" for each StageTable row on the map (the
		// training ground's one mode is ID 0), holding its stage class and config, whose HUD is GameScene; the masters'
		// places and the enemies' (a creep, or the raid's boss).
		static void BuildBattle(GameObject go)
		{
			if (go.GetComponent<Actor>() is Actor actor)
			{
				go.AddComponent<NetworkView>();
				Host.AddComponent(go, Class(Fighters.First(f => f.cls == actor.GetType().Name).logic));
				if (actor is Character c)
					c.miniHealthBar = false;
			}
			if (go.GetComponent<Coma.Game.SceneManager>() == null)
				return;
			var rows = StageTable.table.Where(s => s.mapName == go.name).Select(s => (s.ID, (GameModeType)s.modeType)).DefaultIfEmpty((0, GameModeType.NONE));
			foreach (var (id, type) in rows)
			{
				string cls = type == GameModeType.NONE ? "TrainingStage" : StageClasses.FirstOrDefault(s => s.mode == type).stage ?? "NormalStage";
				GameObject mode = new GameObject(id + ":" + cls) { transform = { parent = go.transform } };
				Stage stage = (Stage)Host.AddComponent(mode, Class(cls));
				stage.sceneAttributes.UI = "GameScene";
				Host.AddComponent(mode, Class(cls + "Config"));
				FieldMasters masters = mode.AddComponent<FieldMasters>();
				masters.elements = Enumerable.Range(0, 3).Select(i => new FieldMasters.Element { position = new Vector3(i, 0f, 0f), logic = "MasterAI", actor = new MasterPrefab { uri = "" } }).ToArray();
				FieldActors enemies = mode.AddComponent<FieldActors>();
				enemies.id = "wave1";
				enemies.elements = new[] { new FieldActors.Element { position = new Vector3(0f, 0f, 1.5f), angle = 180f, level = 1, group = 1, logic = "DemonAI",
					grade = type == GameModeType.RAID ? Actor.Grade.Boss : Actor.Grade.Creep, actor = new ActorPrefab { uri = type == GameModeType.RAID ? "Assets/Resources/Game/Boss/Boss1.prefab" : "Assets/Resources/Game/Monster/Monster1.prefab" } } };
			}
		}
	}
}
