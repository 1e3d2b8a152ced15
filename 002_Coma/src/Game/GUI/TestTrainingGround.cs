/*
 * Debug scene that fills two popup lists with actor prefabs from Resources and, when a selection
 * changes, replaces the single controlled actor with a fresh instance. Start adds the prefabs to
 * prefabs and prefabsEnemy in the same order as it adds their names to the popups, so a popup item
 * index is also a prefab index. SetMaster and CreateEnemy both remove and destroy the previous
 * master, clone a prefab, keep only its first ActorAI, register the clone as an ally, place it at
 * the m01 spawn, attach camera and controller, and schedule PlayMaster after defaultFadeTime.
 * CreateEnemy starts from masterTemplate and swaps in the chosen Demon's model and animator.
 */
using UnityEngine;
using System.Collections.Generic;

using Coma.Utility;

using Coma.Data;
using Coma.Game;

using Coma.Game.AI;
using Coma.Game.NodeTree.Logic;

namespace Coma.Game.GUI
{
	public class TestTrainingGround : GameScene
	{
		#region PUBLIC FIELDS

		#endregion

		#region PRIVATE FIELDS

		/// <summary>
		/// Popup under the child "MasterList"; item i names prefabs[i].
		/// </summary>
		UIScrollablePopupList		masterPopup;
		UIScrollablePopupList		enemyPopup;
		Master						master;
		Master[]					prefabs;

		/// <summary>
		/// Generic master shell used by CreateEnemy; its "model" child is replaced by the chosen
		/// demon's model.
		/// </summary>
		GameObject					masterTemplate;
		/// <summary>
		/// Filled with demons from Actor/Demon first, then Actor/Master, matching enemyPopup item
		/// order. Example: 3 demons and 2 masters give indices 0–2 for the demons and 3–4 for the
		/// masters.
		/// </summary>
		List<Demon>					prefabsEnemy = new List<Demon>();
		#endregion

		#region FUNCTIONS

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
			// Registers this scene as the current one under the "MasterInfo" key.
			EventManager.Send(new OutGame.Event.SetCurrentScene(this, "MasterInfo"));

			enemyPopup = transform.Find("EnemyList").GetComponent<UIScrollablePopupList>();
			// Unity object truth test: false when the component is missing, and then no enemy
			// prefabs are loaded.
			if (enemyPopup)
			{
				Demon[] enemy = Resources.LoadAll<Demon>("Actor/Demon");

				for (int i = 0; i < enemy.Length; i++)
				{
					prefabsEnemy.Add(enemy[i]);
					enemyPopup.AddItem(enemy[i].name);
				}

				enemy = Resources.LoadAll<Demon>("Actor/Master");

				for (int i = 0; i < enemy.Length; i++)
				{
					prefabsEnemy.Add(enemy[i]);
					enemyPopup.AddItem(enemy[i].name);
				}
			}

			masterPopup = transform.Find("MasterList").GetComponent<UIScrollablePopupList>();
			if (masterPopup)
			{
				prefabs = Resources.LoadAll<Master>("Actor/Master");
				
				for (int i = 0; i < prefabs.Length; i++)
				{
					masterPopup.AddItem(prefabs[i].name);
				}
			}

			masterTemplate = Resources.Load<GameObject>("Actor/Demon/MasterTemplate");
		}

		void StartPlay()
		{
		}

		/// <summary>
		/// Loads a prefab by Resources path and hands it to SetMaster.
		/// </summary>
		void CreateMaster(string file)
		{
			SetMaster(Resources.Load(file) as GameObject);
		}

		void CreateMaster(int index)
		{
			SetMaster(prefabs[index].gameObject);
		}

		void SetMaster(GameObject prefab)
		{
			// The old master is removed from both Field lists before it is destroyed, so the field
			// keeps no reference to a destroyed actor.
			if (master != null)
			{
				Field.instance.players.Remove(master);
				Field.instance.allies.Remove(master);
				
				DestroyImmediate(master.gameObject, true);
				
				master = null;
			}

			GameObject clone = Instantiate(prefab) as GameObject;
			if (clone != null)
			{
				clone.name = prefab.name;

				// Only the first ActorAI survives; the others are destroyed at once so they cannot
				// run, and the survivor becomes the actor's logic.
				ActorAI[] logics = clone.GetComponents<ActorAI>();
				for (int i = 1; i < logics.Length; ++i)
				{
					DestroyImmediate(logics[i]);
				}
				clone.GetComponent<Actor>().logic = logics[0];

				master			= clone.GetComponent<Master>();
				// The actor is registered first and given the Allies camp afterwards.
				Field.instance.RegisterActor(master);
				master.camp		= Actor.Camp.Allies;

				{
					// Fixed slot 0 and 5 stars; the owner is the current account uid from
					// DataManager.
					master.slotIndex = 0;
				    master.ownerAUID = Singleton<DataManager>.Instance.accountInfo.uid;
				    master.stars = 5;
				}

				// set position
				if (master != null)
				{
					// Spawn point found by its full hierarchy path; if absent, the clone keeps the
					// position it was instantiated at.
					GameObject point = GameObject.Find("World/spawns/masters/m01");
					if (point)
					{
						clone.transform.position = point.transform.position;
						clone.transform.rotation = point.transform.rotation;
					}

					// set follow camera...
					if (Field.instance.director != null)
					{
						Field.instance.director.SetTarget(master.gameObject, 1f);
					}
					// set controller
					if (master != null && Field.instance.controller != null)
					{
						Field.instance.controller.target = master;
						master.controller = Field.instance.controller;
					}
					// PlayMaster is called by name after defaultFadeTime seconds, so renaming that
					// method breaks this call without a compile error.
					Invoke("PlayMaster", defaultFadeTime);
				}

				EventManager.Send(new Event.SetMasterIcon(master, master.iconName));

				Field.instance.players.Add(master);
				master.OnFocusChanged(true);

			    // Runs the Root node tree found under "Passive" once, if the clone has one.
			    Root root = master.transform.FindComponent<Root>("Passive", true);
			    if (root != null)
			    {
			        root.Execute();
			    }
			}
		}

		/// <summary>
		/// Reached only through Invoke from SetMaster and CreateEnemy.
		/// </summary>
		void PlayMaster()
		{
			master.Play();
		}

		/// <summary>
		/// Builds a controllable ally from masterTemplate dressed as the Demon at this enemyPopup
		/// index.
		/// </summary>
		void CreateEnemy(int index)
		{
			GameObject prefab = prefabsEnemy[index].gameObject;

			if (master != null)
			{
				Field.instance.players.Remove(master);
				Field.instance.allies.Remove(master);
				
				DestroyImmediate(master.gameObject, true);
				
				master = null;
			}


			GameObject clone = Instantiate(masterTemplate) as GameObject;
			if (clone != null)
			{
				ActorAI[] logics = clone.GetComponents<ActorAI>();
				for (int i = 1; i < logics.Length; ++i)
				{
					DestroyImmediate(logics[i]);
				}
				clone.GetComponent<Actor>().logic = logics[0];
				clone.name = masterTemplate.name;
				master = clone.GetComponent<Master>();

				// Destroy is deferred to the end of the frame, so until then the old "model" child
				// exists alongside the new one.
				Destroy(clone.transform.Find("model").gameObject);
				GameObject OwnerModel = Instantiate(prefab.GetComponent<Demon>().model) as GameObject;
				master.body = OwnerModel;
				master.body.name = "model";
				// Parenting, then resetting local position, rotation and scale, places the new
				// model exactly at the shell's origin.
				master.body.transform.parent = clone.transform;
				master.body.transform.localPosition = Vector3.zero;
				master.body.transform.localRotation = Quaternion.identity;
				master.body.transform.localScale = Vector3.one;

				Animator masterAnim = master.GetComponent<Animator>();
				Animator prefabAnim = prefab.GetComponent<Animator>();

				// The demon's avatar and controller are copied so the shell's Animator drives the
				// new model's rig.
				masterAnim.avatar = prefabAnim.avatar;
				masterAnim.runtimeAnimatorController = prefabAnim.runtimeAnimatorController;

				Field.instance.RegisterActor(master);
				master.camp		= Actor.Camp.Allies;
				{
					master.slotIndex = 0;
					master.stars = 5;
				    long auid = Singleton<DataManager>.Instance.accountInfo.uid;
				    master.ownerAUID = auid;
				}

				// set position
				if (master != null)
				{
					GameObject point = GameObject.Find("World/spawns/masters/m01");
					if (point)
					{
						clone.transform.position = point.transform.position;
						clone.transform.rotation = point.transform.rotation;
					}

					// set follow camera...
					if (Field.instance.director != null)
					{
						Field.instance.director.SetTarget(master.gameObject, 1f);
					}
					// set controller
					if (master != null && Field.instance.controller != null)
					{
						Field.instance.controller.target = master;
						master.controller = Field.instance.controller;
					}
					Invoke("PlayMaster", defaultFadeTime);
				}

				EventManager.Send(new Event.SetMasterIcon(master, master.iconName));

				Field.instance.players.Add(master);
			}
		}
		#endregion
		/// <summary>
		/// Popup callback: scans the items for the selected value and creates the master at that
		/// index; with duplicate names the first match wins.
		/// </summary>
		public void OnChangeMasterPopup()
	   {
	     // Before the field exists, a selection change does nothing.
	     if (Field.instance == null)
	       return;
	     for (int i = 0; i < masterPopup.items.Count; i++)
	     {
	       if (UIScrollablePopupList.current.value == masterPopup.items[i])
	       {
	         // Guards against popup items beyond the loaded prefabs.
	         if (i < prefabs.Length)
	         {
	           CreateMaster(i);
	         }
	         break;
	       }
	     }
	   }

	   /// <summary>
	   /// Same scan as the master popup, but the index goes to CreateEnemy without a length check.
	   /// </summary>
	   public void OnChangeEnemyPopup()
	   {
	     if (Field.instance == null)
	       return;
	     for (int i = 0; i < enemyPopup.items.Count; i++)
	     {
	       if (UIScrollablePopupList.current.value == enemyPopup.items[i])
	       {
	           CreateEnemy(i);

	         break;
	       }
	     }
	   }
  
    /// <summary>
    /// Sends a debug event that resets actor skills.
    /// </summary>
    public void ResetCooltime()
    {
      EventManager.Send(new Event.DebugResetActorSkills());
    }
	}
}
