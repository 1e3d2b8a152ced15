/*
 * Spawns one side of a defense wave. Each StartWave event is stored, and a coroutine walks its
 * comma-separated spawn indices. For every entry equal to -1 or to this spawner's index, it
 * requests every actor of the wave's group in order and pauses the wave interval after each one.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Coma.Game
{
	public class DefenseSpawn : MonoBehaviour
	{
		public Actor.Camp			camp				= Actor.Camp.Enemies;			// 적군
		public int					index;
		public float				spawnDistance;

		Event.StartWave				waveInfo			= null;

		void Awake()
		{
			EventManager.Add<Event.StartWave> (OnStartWave);
		}

		void OnDestroy()
		{
			EventManager.Remove (this);
		}

		private void OnStartWave(Event.StartWave data)
		{
			waveInfo = data;
			StartCoroutine(SpawnMinions());
		}

		System.Collections.IEnumerator SpawnMinions()
		{
			yield return 0;

			var tokens = waveInfo.spawnIndex.Split(',');

			for (int i = 0; i < tokens.Length; ++i)
			{
				var token = System.Convert.ToInt32 (tokens[i]);
				// Example: with index 1 and spawnIndex "0,1,-1", the entries 1 and -1 match, so
				// this spawner runs the whole group twice.
				if (token == -1 || token == index)
				{
					var fieldActors = FieldElements.Get<FieldActors> (waveInfo.actorGroup);
					if (fieldActors != null)
					{
						for (int e = 0; e < fieldActors.elements.Length; ++e)
						{
							FieldActors.Element element = fieldActors.elements [e];

							// Each minion appears spawnDistance units along the spawner's forward
							// axis, facing that same way.
							Singleton<LanManager>.Instance.RequestSpawnActor(new SpawnDefenseMinion()
							{
								prefabPath = element.actor.path,
								position = transform.position + transform.forward * spawnDistance,
								rotation = Quaternion.LookRotation(transform.forward),
								camp = camp,
								grade = Actor.Grade.Minion,
								level = element.level,
								group = element.group,
								stars = element.stars,
								logic = element.logic
							});

							yield return new WaitForSeconds (waveInfo.interval);
						}
					}
				}
			}

			yield return 0;
		}
	}
}
