/*
 * Keeps a camp topped up for survival play. Play looks up the actor group, the field and that
 * camp's character list, then a coroutine cycles through the group forever, requesting one minion
 * per element and pausing interval seconds between requests. It stalls while the camp already has
 * maxActors characters and stops on Stop or when the game finishes.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game
{
	public class SurviveSpawn : MonoBehaviour
	{
		public Actor.Camp			camp			= Actor.Camp.Enemies;			// 적군
		public float				interval = 1f;
		public string				actorsID;
		public float				distance;

		FieldActors					spawns;
		Field						field;
		System.Collections.Generic.List<Character>		actors;
		int							maxActors;


		void Awake()
		{
			EventManager.Add<Event.GameFinished>(this.OnGameFinished);
		}

		void OnDestroy()
		{
			EventManager.Remove (this);
		}

		public void Play(int maxActors)
		{
			this.spawns = FieldElements.Get<FieldActors> (this.actorsID);
			this.field = Field.instance;
			this.actors = this.field != null ? this.field.characters[camp.ToInt()] : null;
			this.maxActors = maxActors;

			StartCoroutine (this.Execute ());
		}

		public void Stop()
		{
			StopAllCoroutines ();
		}

		System.Collections.IEnumerator Execute()
		{
			// A missing group, field or camp list ends the coroutine at once, so nothing spawns.
			if (this.spawns == null || this.field == null || this.actors == null)
			{
				yield break;
			}

			for (; ; )
			{
				for (int e = 0; e < this.spawns.elements.Length; ++e)
				{
					FieldActors.Element element = this.spawns.elements[e];
					if (element == null)
					{
						continue;
					}

					// The count covers every character of the camp, not only those from this
					// spawner, e.g. with maxActors 10 and 10 alive it re-checks each frame.
					while (this.actors.Count >= this.maxActors)
					{
						yield return 0;
					}

					Singleton<LanManager>.Instance.RequestSpawnActor(new SpawnDefenseMinion()
					{
						prefabPath = element.actor.path,
						position = transform.position + transform.forward * distance,
						rotation = Quaternion.LookRotation(transform.forward),
						camp = camp,
						grade = Actor.Grade.Minion,
						level = element.level,
						group = element.group,
						stars = element.stars,
						logic = element.logic
					});

					yield return new WaitForSeconds (this.interval);
				}

				yield return 0;
			}
		}

		void OnGameFinished(Game.Event.GameFinished data)
		{
			Stop ();
		}
	}
}
