/*
 * Spawns creeps for the host: on game start, and again after each death of an actor carrying this
 * spawner's fieldID, it schedules a spawn request built from its own transform and settings. Only
 * a server or offline session schedules spawns, so clients never request them.
 */
using UnityEngine;

namespace Coma.Game
{
	public class CreepSpawn : MonoBehaviour
	{
		public ActorPrefab			creepPrefab;

		public int					level;
		public int					stars;
		public int					group;
		public Actor.Camp			camp;
		public string				fieldID;
		public float				delay				= 10;					// #21184 요청으로 최초스폰 10초뒤로 설정
		public float				spawnCycle			= 120;

		void Awake ()
		{
			EventManager.Add<Event.GameStart>(OnGameStart);
			EventManager.Add<Event.ActorDead>(OnActorDead);
		}

		void Start ()
		{
		}

		void OnDestroy ()
		{
			EventManager.Remove (this);
		}

		void Spawn ()
		{
			// An empty prefab path means no creep is configured, so no request is sent.
			if (creepPrefab.path.Length == 0)
			{
				return;
			}

			Singleton<LanManager>.Instance.RequestSpawnActor(new SpawnCreep()
			 {
				 prefabPath = creepPrefab.path,
				 position = transform.position,
				 rotation = transform.rotation,
				camp = camp,
				grade = Actor.Grade.Creep,
				level = level,
				group = group,
				stars = stars,
				fieldID = fieldID
			 });
		}


		void OnGameStart(Event.GameStart data)
		{
			if (Singleton<LanManager>.Instance.IsServerOrOffline ())
			{
				Invoke ("Spawn", this.delay);
			}
		}

		void OnActorDead(Event.ActorDead data)
		{
			// Respawn follows only deaths whose instance fieldID equals this spawner's fieldID, so
			// each spawner waits on its own creeps.
			if (data.target.instance.fieldID.Equals (fieldID))
			{
				if (Singleton<LanManager>.Instance.IsServerOrOffline ())
				{
					Invoke ("Spawn", this.spawnCycle);
				}
			}
		}
	}
}
