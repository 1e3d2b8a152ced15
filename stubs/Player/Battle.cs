// Stands in for the Unity player: the battle maps and the fighters' prefabs, as their Unity scenes and prefabs hold them.
using System;
using System.Linq;
using System.Reflection;
using Coma.Data;
using Coma.Game;
using Coma.Game.GUI;
using CommonDataClass;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class Program
	{
		// The battle maps that the client loads: StageTable's mapName, and MasterInfo's training ground.
		static readonly string[] BattleMaps = { "Stage_101", "Stage_102", "Stage_103", "Stage_104", "Stage_105", "Stage_106", "Raid_01", "Arena_01", "Abyss_01",
			"ChaosForest_01", "RoadOfTest_01", "OadStage_01", "Daily_01", "Unexpected_01", "Treasure_01", "Training_01", "Pvp_01" };
		// The maps whose scene holds another stage class than its mode's: two story maps hold a survival and a defense,
		// and the LAN arena's map (stage 3003, which the Wi-Fi room starts) a lane PvP.
		static readonly (string map, string stage)[] MapStages = { ("Stage_105", "SurviveStage"), ("Stage_106", "DefenseStage"), ("Pvp_01", "Pvp1Stage") };
		// The stage class of a mode by the StageTable row's modeType (NormalStage for the others; NONE: the training
		// ground), and the HUD that GameScene holds for it.
		static readonly (GameModeType mode, string stage, string hud)[] StageClasses = { (GameModeType.RAID, "RaidStage", ""), (GameModeType.ARENA, "ArenaStage", "ArenaRankUI"),
			(GameModeType.ABYSS_NEST, "AbyssStage", "AbyssNestUI"), (GameModeType.CHAOS_FOREST, "ChaosStage", "ChaosForestUI"), (GameModeType.TREASURE_HUNTER, "TreasureStage", "TreasureHunterUI"),
			(GameModeType.ROAD_OF_TEST, "RoadOfTestStage", "RoadOfTestUI"), (GameModeType.UNEXPECTED_MISSION, "UnexpectedStage", ""), (GameModeType.OAD, "OadStage", ""), (GameModeType.NONE, "TrainingStage", "") };
		// The fighters' prefabs: path (a prefix ending in '*'), their actor class, and its logic and skill phases.
		static readonly (string path, string cls, string logic)[] Fighters = { ("Game/Master/Master*", "Master", "MasterAI ActorPhases"), ("Game/Minion/Minion*", "Demon", "MinionAI"), ("Game/Monster/*", "Demon", "DemonAI"),
			("Game/Boss/*", "Boss", "DemonAI"), ("Game/Oad/Card*", "Demon", "DemonAI"), ("Game/Oad/Nexus", "Nexus", "TowerAI"), ("Game/Tower/Tower*", "Tower", "TowerAI") };

		static void StartBattles()
		{
			foreach (string map in BattleMaps)
				Host.SceneClasses[map] = nameof(Coma.Game.SceneManager);
			foreach (var (path, cls, _) in Fighters)
				Host.PrefabClasses[path] = cls;
		}

		// A battle map: under its SceneManager, a mode "<stage ID>:<class>" for each StageTable row on the map (the
		// training ground's one mode is ID 0), holding its stage class and config, whose HUD is GameScene, and the places
		// of the masters (the opponent's too in the arena) and of the enemies: a creep, the raid's boss, or the OAD
		// opponent's nexus and areas with their walls. A fighter's prefab holds its actor class and logic.
		static void BuildBattle(GameObject go)
		{
			if (go.GetComponent<Actor>() is Actor actor)
				go.AddComponent<NetworkView>();
			if (go.GetComponent<Character>() is Character fighter)
			{
				foreach (string logic in Fighters.FirstOrDefault(f => f.cls == fighter.GetType().Name && go.name.StartsWith(f.path.Substring(f.path.LastIndexOf('/') + 1).TrimEnd('*'))).logic?.Split(' ') ?? new string[0])
					Host.AddComponent(go, Class(logic));
				fighter.miniHealthBar = false;
			}
			// A treasure piece is worth 6 points.
			if (go.GetComponent<AcquiredPoint>() is AcquiredPoint point)
				point.pointAttributes.point = 6;
			// The HUD: a button a master, and the mode's own part.
			if (go.GetComponent<GameScene>() != null)
			{
				for (int i = 0; i < 3; i++)
					Child<MasterButton>(Part(go.transform, "Ingame/MasterList", "").transform, i.ToString(), "UIToggle BoxCollider", "HealthGauge UISprite", "Portrait UISprite", "Dead UISprite", "Countdown UILabel");
				if (StageClasses.FirstOrDefault(s => s.stage == Object.FindObjectOfType<Coma.Game.SceneManager>()?.mode?.GetType().Name).hud is string hud and not "")
					Part(go.transform, hud, hud);
			}
			// The daily quest's list: three quest rows with their title, map, rewards, grade and start button.
			if (go.GetComponent<Coma.OutGame.DailyQuest>() != null)
				for (int i = 0; i < 3; i++)
					Child<UIButton>(Child<Transform>(Part(go.transform, "Select_Quests/grid", "UIGrid").transform, i.ToString(), "", "GradeStars GradeStars", "Text_Title UILabel",
						"MapFrame/Description UILabel", "MapFrame/Texture UITexture", "Reward/0", "Reward/1", "Reward/2"), "Button", "");
			if (go.GetComponent<Coma.Game.SceneManager>() is not Coma.Game.SceneManager scene)
				return;
			// The managers that it brings are prefabs, made only while none runs.
			object references = scene.references;
			foreach (FieldInfo f in references.GetType().GetFields())
			{
				Object.DestroyImmediate(((Component)f.GetValue(references)).gameObject);
				f.SetValue(references, ((GameObject)Resources.Load(f.FieldType.Name)).GetComponent(f.FieldType));
			}
			scene.references = (Coma.Game.SceneManager.References)references;
			foreach (var (id, type) in StageTable.table.Where(s => s.mapName == go.name).Select(s => (s.ID, (GameModeType)s.modeType)).DefaultIfEmpty((0, GameModeType.NONE)))
			{
				string cls = MapStages.FirstOrDefault(m => m.map == go.name).stage ?? StageClasses.FirstOrDefault(s => s.mode == type).stage ?? "NormalStage";
				GameObject mode = new GameObject(id + ":" + cls) { transform = { parent = go.transform } };
				Stage stage = (Stage)Host.AddComponent(mode, Class(cls));
				stage.sceneAttributes.UI = "GameScene";
				Host.AddComponent(mode, Class(cls + "Config"));
				mode.AddComponent<FieldMasters>().elements = Enumerable.Range(0, stage is TrainingStage ? 1 : stage is ArenaStage or PvpStage ? 6 : 3).Select(i => new FieldMasters.Element {
					position = new Vector3(i % 3, 0f, i / 3 * 6f), angle = i / 3 * 180f, camp = i < 3 ? Actor.Camp.Allies : Actor.Camp.Enemies, group = 1, logic = "MasterAI", actor = new MasterPrefab { uri = "" } }).ToArray();
				if (stage is ArenaStage arena)
					foreach (FieldDummies team in new[] { arena.aTeam, arena.bTeam })
						team.elements = Enumerable.Range(0, 9).Select(i => new FieldDummies.Element { position = new Vector3(i % 3, 0f, i / 3 + (team == arena.bTeam ? 4f : 0f)) }).ToArray();
				else if (stage is OadStage)
				{
					foreach (string area in new[] { "nexus", "area1", "area2", "area3" })
						Enemies(mode, area, area == "nexus" ? "Game/Oad/Nexus" : "", area == "nexus" ? 1 : 4);
					mode.AddComponent<FieldItems>().elements = new[] { "area1", "area2", "area3" }.Select(area => new FieldItems.Element { fieldID = area, item = new ItemPrefab { uri = "Assets/Resources/Game/Oad/Wall.prefab" } }).ToArray();
				}
				else if (stage is PvpStage pvp)
					// Each side's lane: the towers that the other side breaks, tower then nexus, and the minions its nexus sends.
					foreach (Actor.Camp camp in new[] { Actor.Camp.Allies, Actor.Camp.Enemies })
					{
						(camp == Actor.Camp.Allies ? pvp.bTeam : pvp.aTeam).objectives = new[] { new Stage.Objective { towers = new[] { "Tower", "Nexus" }.Select((cls, i) =>
							PlaceTower(mode, cls + camp, cls, camp, camp == Actor.Camp.Allies ? -2f - i : 8f + i)).ToArray() } };
						Enemies(mode, camp.ToString(), "Game/Minion/Minion1", 1).autoSpawn = false;
					}
				else if (type != GameModeType.NONE)
				{
					// The treasure hunt's enemy is its Linka; the survival's and the defense's come from their spawners.
					FieldActors enemies = Enemies(mode, "wave1", type == GameModeType.RAID ? "Game/Boss/Boss1" : stage.type is Stage.Type.Survive or Stage.Type.Defense ? "Game/Minion/Minion1" : "Game/Monster/Monster1", 1);
					enemies.elements[0].grade = type == GameModeType.RAID ? Actor.Grade.Boss : stage is TreasureStage ? Actor.Grade.Minion : Actor.Grade.Creep;
					enemies.autoSpawn = !(stage.type is Stage.Type.Survive or Stage.Type.Defense);
				}
				// The abyss's waves (each reported when its enemies are gone) and objectives.
				if (stage is AbyssStage abyss)
					abyss.waves.AddRange(Enumerable.Range(0, 2).Select(i => new DefenseStage.WaveInfo { spawnIndex = "0" }));
				// The survival's spawner, two enemies at a time; the defense's one wave, its two spawners, and the two towers
				// it guards.
				else if (stage is SurviveStage survive)
				{
					survive.surviveAttributes.maxEnemies = 2;
					Child<SurviveSpawn>(mode.transform, "spawn", "").actorsID = "wave1";
				}
				else if (stage is DefenseStage defense)
				{
					defense.waves.Add(new DefenseStage.WaveInfo { actor = "wave1", spawnIndex = "0" });
					Child<DefenseSpawn>(mode.transform, "spawn", "");
					Child<DefenseSpawn>(mode.transform, "spawn2", "").index = 1;
					defense.objectives = new[] { new Stage.Objective { towers = Enumerable.Range(0, 2).Select(i => PlaceTower(mode, "Tower" + i, "Tower", Actor.Camp.Allies, -2f - i)).ToArray() } };
				}
				// The treasure hunt's two treasure pieces.
				else if (stage is TreasureStage)
					mode.AddComponent<FieldItems>().elements = Enumerable.Range(0, 2).Select(i => new FieldItems.Element { position = new Vector3(i, 0f, 1f), item = new ItemPrefab { uri = "Assets/Resources/Game/Item/AcquiredPoint.prefab" } }).ToArray();
			}
		}

		// A tower of this class and side that the map holds, in front of or behind the masters, seeing 10 m around it.
		static Tower PlaceTower(GameObject mode, string name, string cls, Actor.Camp camp, float z)
		{
			Tower tower = (Tower)Host.AddComponent(Part(mode.transform, name, ""), Class(cls));
			(tower.camp, tower.level, tower.group, tower.transform.localPosition) = (camp, 1, 1, new Vector3(0f, 0f, z));
			tower.abilities.detect.visible.Set(10f);
			BuildBattle(tower.gameObject);
			return tower;
		}

		// A group of enemies' places in front of the masters, holding this prefab (none: an empty place).
		static FieldActors Enemies(GameObject mode, string id, string prefab, int count)
		{
			FieldActors enemies = mode.AddComponent<FieldActors>();
			enemies.id = id;
			enemies.elements = Enumerable.Range(0, count).Select(i => new FieldActors.Element { position = new Vector3(i, 0f, 3f), angle = 180f, level = 1, group = 1, logic = "DemonAI",
				actor = new ActorPrefab { uri = prefab == "" ? "" : "Assets/Resources/" + prefab + ".prefab" } }).ToArray();
			return enemies;
		}
	}
}
