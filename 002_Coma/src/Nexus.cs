/*
 * Tower that spawns waves of minions for its camp. On Play, only a server or offline game
 * schedules StartSpawn after spawnDelay. The SpawnMinions coroutine waits until the PvpStage
 * allows spawning and finds the FieldActors whose id matches the camp. It then requests one spawn
 * per minion element per objective line, pausing spawnInterval between elements. Each finished
 * wave schedules the next one after spawnCycle. The end state or a GameOver event stops the cycle.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		public class Nexus : Tower
		{
			// 넥서스 속성
			[Serializable]
			public class NexusAttributes
			{
				public float spawnDelay = 2f;			// 스폰 지연 시간
				public float spawnDistance = 3f;		// 스폰 거리
				public float spawnCycle = 12f;			// 미니언 생성 주기
				public float spawnInterval = 1f;		// 미니언 생성 간격
			}

			// 넥서스 속성
			public	NexusAttributes	nexusAttributes;


			// 준비
			protected override void Awake()
			{
				base.Awake();
				EventManager.Add<Event.GameOver>(OnGameOver);
			}

			public override void Play()
			{
				base.Play();

				// 최초 미니언 생성까지 딜레이를 갖는다.
				if (Singleton<LanManager>.Instance.IsServerOrOffline())
				{
					Invoke("StartSpawn", nexusAttributes.spawnDelay);
				}
			}

			void StartSpawn()
			{
				StartCoroutine("SpawnMinions");
			}

			IEnumerator SpawnMinions()
			{
				PvpStage mode = FindObjectOfType<PvpStage>();
				if (mode == null)
					yield break;
	
				// Yields one frame at a time until the stage allows minion spawning.
				while (mode.progress.minionSpawnable == false)
					yield return 0;

				// 해당 넥서스 팩션의 엘리먼트를 찾는다.
				FieldActors minions = null;
				FieldActors[] actors = mode.GetComponents<FieldActors>();
				if (actors == null)
					yield break;
				for (int index = 0; index < actors.Length; ++index)
				{
					// The FieldActors id must equal the camp's enum name, so a camp of Allies
					// needs the id "Allies".
					if (actors[index].id.Equals(camp.ToString()) == true)
					{
						minions = actors[index];
						break;
					}
				}
				if (minions == null)
					yield break;

				Stage.Objective[] objectives = mode.GetObjectives(camp);
				if (objectives == null)
					yield break;

				//
				// 미니언을 생성한다.
				//
				for (int index = 0; index < minions.elements.Length; ++index)
				{
					FieldActors.Element minion = minions.elements[index];

					// 전체 이동 라인을 다룬다.
					for (int line = 0; line < objectives.Length; ++line)
					{
						Vector3 direction = transform.forward;
						if (objectives.Length == 2)
						{
							direction = transform.right * (line == 0 ? -1.0f : 1.0f);
						}

						// Example: a spawnDistance of 3 places each minion 3 units from the nexus
						// along its direction, facing that way.
						Singleton<LanManager>.Instance.RequestSpawnActor(new SpawnNexusMinion {
							prefabPath			= minion.actor.path,
							position			= position + direction * nexusAttributes.spawnDistance,
							rotation			= Quaternion.LookRotation(direction),
							camp				= camp,
							grade				= Actor.Grade.Minion,
							fieldID				= minion.fieldID,
							level				= minion.level,
							group				= minion.group,
							stars				= minion.stars,
							logic				= minion.logic,
							line				= line,
						});
					}

					// 쿠키런 방식
					yield return new WaitForSeconds(nexusAttributes.spawnInterval);
				}

				// Scheduled once the wave ends, so the cycle is timed from the last element, not
				// from the wave start.
				Invoke("StartSpawn", nexusAttributes.spawnCycle);
				yield return 0;
			}

			// 종료 상태 업데이트
			protected override void UpdateEndState(FsmStatus status)
			{
				base.UpdateEndState(status);
				switch (status.condition)
				{
				case FsmCondition.Enter:
					CancelInvoke();
					break;
				}
			}

			void OnGameOver(Event.GameOver data)
			{
				// Stops a wave in progress as well as any pending StartSpawn; the end state
				// cancels only pending invokes.
				StopCoroutine("SpawnMinions");
				CancelInvoke();
			}
		}
	}

}
