using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Coma.Game.Event;

namespace Coma.Game
{
	/// <summary>
	/// The battlefield of a stage (the prefab Game/Field): spawns the stage's markers through the
	/// LanManager, keeps every actor on it, and answers who is on which side. The side lists hold
	/// only living characters, so a death or a respawn shows in them at once.
	/// </summary>
	public class Field : MonoBehaviour
	{
		/// <summary>
		/// Where a spawned actor is placed in the hierarchy; actors without one go under the field.
		/// </summary>
		public class Node
		{
		}

		public static Field instance;

		public Controller controller;
		public FieldCamera director;
		public bool isHardCoreStage;

		[System.NonSerialized] public SceneManager sceneManager;
		[System.NonSerialized] public Core core;
		[System.NonSerialized] public bool autoPlay;
		[System.NonSerialized] public Actor.Camp localPlayerCamp = Actor.Camp.Allies;
		[System.NonSerialized] public List<Actor> actors = new List<Actor>();

		IEnumerable<Character> living { get { return actors.OfType<Character>().Where(e => e != null && e.alive); } }

		public List<Character> allies { get { return living.Where(e => e.camp == Actor.Camp.Allies).ToList(); } }
		public List<Character> enemies { get { return living.Where(e => e.camp == Actor.Camp.Enemies).ToList(); } }
		public List<Character> neutrals { get { return living.Where(e => e.camp == Actor.Camp.Neutral).ToList(); } }
		public List<Character> npcs { get { return living.Where(e => e.flags.Has(Actor.Flags.NPC)).ToList(); } }
		public List<Character> bosses { get { return living.Where(e => e.grade == Actor.Grade.Boss).ToList(); } }
		public List<Master> masters { get { return living.OfType<Master>().ToList(); } }
		public List<Master> players { get { return living.OfType<Master>().Where(e => e.IsLocalPlayer && e.flags.HasNot(Actor.Flags.NPC)).ToList(); } }
		public List<Item> items { get { return actors.OfType<Item>().Where(e => e != null).ToList(); } }

		/// <summary>
		/// The living characters by camp, indexed by Actor.Camp: the same lists every time, brought up
		/// to date on each read and each frame, so one that is held sees deaths and spawns.
		/// </summary>
		public List<Character>[] characters { get { UpdateCamps(); return camps; } }

		readonly List<Character>[] camps = { new List<Character>(), new List<Character>(), new List<Character>() };

		void UpdateCamps()
		{
			for (int i = 0; i < camps.Length; ++i)
			{
				camps[i].Clear();
				camps[i].AddRange(living.Where(e => (int)e.camp == i));
			}
		}

		void Update()
		{
			UpdateCamps();
		}

		void Awake()
		{
			instance = this;
			sceneManager = FindObjectOfType<SceneManager>();
			EventManager.Add<ActorShutdown>(OnActorShutdown);
			EventManager.Add<ChangeMaster>(OnChangeMaster);
			EventManager.Add<AutoPlay>(OnAutoPlay);
			EventManager.Add<CreateAmmo>(OnCreateAmmo);
			EventManager.Add<CreateEffect>(OnCreateEffect);
			EventManager.Add<CreateEffect2>(OnCreateEffect2);
			EventManager.Add<CreateItem>(OnCreateItem);
			EventManager.Add<ActorHit>(OnActorHit);
		}

		void OnDestroy()
		{
			EventManager.Remove(this);
			if (instance == this)
				instance = null;
		}

		#region Actors

		public void RegisterNode(Node node, Transform transform)
		{
			transform.parent = this.transform;
		}

		public void RegisterActor(Actor actor)
		{
			if (actor == null || actors.Contains(actor))
				return;

			actors.Add(actor);
			if (actor is Core)
				core = actor as Core;

			Master master = actor as Master;
			if (master != null && master.IsLocalPlayer)
			{
				localPlayerCamp = master.camp;
				// The player's master gets its button on the HUD as it joins the field.
				EventManager.Send(new SetMasterIcon(master, master.iconName));
			}
		}

		public void UnregisterActor(Actor actor)
		{
			actors.Remove(actor);
		}

		/// <summary>
		/// A hit (of a shot, a tick, a reflection or a node) lands on the character it targets,
		/// and what it did is told as ActorHitted.
		/// </summary>
		void OnActorHit(ActorHit data)
		{
			Character target = data.target.instance as Character;
			if (target == null)
				return;

			target.Hit(data.sender.instance as Character, data.ammo.instance, ref data.power, ref data.reaction, ref data.statuses);
			EventManager.Send(new ActorHitted(data.sender.instance, data.ammo.instance, target, data.power));
		}

		public int GetCountOfGroupActors(string groupID)
		{
			return living.Count(e => e.fieldInfo.groupID == groupID);
		}

		/// <summary>
		/// The master under control, or the first player.
		/// </summary>
		public Master GetSelectedMaster()
		{
			Master master = controller != null ? controller.target as Master : null;
			if (master != null)
				return master;

			List<Master> list = players;
			return list.Count > 0 ? list[0] : null;
		}

		/// <summary>
		/// Starts the masters and towers, which wait for play, and gives the controller to the
		/// selected master.
		/// </summary>
		public void Play()
		{
			foreach (Character character in living.Where(e => (e is Master || e is Tower) && e.flags.HasNot(Actor.Flags.NPC)).ToList())
			{
				if (!character.playing)
					character.Play();
			}

			if (controller != null && controller.target == null)
				Focus(GetSelectedMaster());
		}

		public void Stop()
		{
			foreach (Character character in living.ToList())
				character.Stop();
		}

		void Focus(Master master)
		{
			if (master == null || controller == null)
				return;

			if (controller.target != null)
			{
				controller.target.controller = null;
				controller.target.OnFocusChanged(false);
			}

			controller.target = master;
			master.controller = controller;
			master.OnFocusChanged(true);
		}

		#endregion

		#region Queries

		/// <summary>
		/// The living characters of the kinds in types, seen from owner, inside the range placed at
		/// position and rotation, nearest first.
		/// </summary>
		public Character[] FindActors(Actor owner, Vector3 position, Quaternion rotation, Actor.Camp camp, Actor.Targets types, ActorRange range)
		{
			return living.Where(e =>
				(e == owner ? types.Has(Actor.Targets.Self) : e.camp == camp ? types.Has(Actor.Targets.Friends) : types.Has(Actor.Targets.Enemies)) &&
				range.Inclusion(position, rotation, e.position, e.radius))
				.OrderBy(e => (e.position - position).magnitude).ToArray();
		}

		public Character[] FindActors(Actor owner, Actor.Targets types, ActorRange range)
		{
			return FindActors(owner, owner.position, owner.rotation, owner.camp, types, range);
		}

		public Character[] FindEnemies(Actor.Camp camp, Vector3 position, Quaternion rotation, ActorRange range)
		{
			return FindActors(null, position, rotation, camp, Actor.Targets.Enemies, range);
		}

		public Character[] FindEnemies(Actor owner, ActorRange range)
		{
			return FindActors(owner, Actor.Targets.Enemies, range);
		}

		public Character[] FindFriends(Actor owner, ActorRange range, bool self)
		{
			return FindActors(owner, self ? Actor.Targets.Friends | Actor.Targets.Self : Actor.Targets.Friends, range);
		}

		#endregion

		#region Spawn

		static Quaternion Angle(FieldElements.Element element)
		{
			return Quaternion.Euler(0f, element.angle, 0f);
		}

		public void SpawnMasters(FieldMasters masters)
		{
			Stage stage = sceneManager != null ? sceneManager.mode as Stage : null;
			for (int i = 0; i < masters.elements.Length; ++i)
			{
				FieldMasters.Element e = masters.elements[i];
				if (e == null || e.actor == null)
					continue;

				// The stage's config says whether a fallen master stays, for each side.
				bool remain = stage == null || stage.config == null ||
					(e.camp == Actor.Camp.Allies ? stage.config.master.deadBodyRemain : stage.config.master.antiDeadBodyRemain);
				LanManager.Instance.RequestSpawnActor(new SpawnMaster()
				{
					prefabPath = e.actor.path, position = e.position, rotation = Angle(e),
					groupID = masters.id, groupIndex = i, fieldID = e.fieldID,
					camp = e.camp, grade = Actor.Grade.Master,
					level = e.level, group = e.group, stars = e.stars, logic = e.logic,
					slotIndex = i, ownerAUID = e.ownerAUID, remainDeadbody = remain,
				});
			}
		}

		public void SpawnActors(FieldActors actors, bool autoPlay = true)
		{
			for (int i = 0; i < actors.elements.Length; ++i)
			{
				FieldActors.Element e = actors.elements[i];
				// A place left without a prefab (as an OAD area the opponent left empty) spawns nothing.
				if (string.IsNullOrEmpty(e.actor.uri))
					continue;
				LanManager.Instance.RequestSpawnActor(new SpawnCharacter()
				{
					prefabPath = e.actor.path, position = e.position, rotation = Angle(e),
					groupID = actors.id, groupIndex = i, fieldID = e.fieldID, flags = e.flags,
					camp = e.camp, grade = e.grade,
					level = e.level, group = e.group, stars = e.stars, logic = e.logic,
					immediatelyPlay = autoPlay,
				});
			}
		}

		public void SpawnTowers(FieldTowers towers, bool immediatelyPlay)
		{
			for (int i = 0; i < towers.elements.Length; ++i)
			{
				FieldTowers.Element e = towers.elements[i];
				LanManager.Instance.RequestSpawnActor(new SpawnCharacter()
				{
					prefabPath = e.actor.path, position = e.position, rotation = Angle(e),
					groupID = towers.id, groupIndex = i, fieldID = e.fieldID, flags = e.flags,
					camp = e.camp, grade = e.grade,
					level = e.level, group = e.group, stars = e.stars, logic = e.logic,
					immediatelyPlay = immediatelyPlay, remainDeadbody = true,
				});
			}
		}

		public void SpawnItems(FieldItems items)
		{
			for (int i = 0; i < items.elements.Length; ++i)
			{
				FieldItems.Element e = items.elements[i];
				if (string.IsNullOrEmpty(e.item.uri))
					continue;
				LanManager.Instance.RequestSpawnActor(new SpawnActor()
				{
					prefabPath = e.item.path, position = e.position, rotation = Angle(e),
					groupID = items.id, groupIndex = i, fieldID = e.fieldID, flags = e.flags,
					camp = Actor.Camp.Neutral, grade = Actor.Grade.Prop,
				});
			}
		}

		/// <summary>
		/// useCount chests, each at one of the chest points picked at random.
		/// </summary>
		public void SpawnChests(FieldChests chests)
		{
			List<FieldChests.Element> points = new List<FieldChests.Element>(chests.elements);
			for (int i = 0; i < chests.useCount && points.Count > 0; ++i)
			{
				FieldChests.Element e = points[Random.Range(0, points.Count)];
				points.Remove(e);
				LanManager.Instance.RequestSpawnActor(new SpawnActor()
				{
					prefabPath = e.item.path, position = e.position, rotation = Angle(e),
					groupID = chests.id, groupIndex = i, fieldID = e.fieldID, flags = e.flags,
					camp = Actor.Camp.Neutral, grade = Actor.Grade.Prop,
				});
			}
		}

		/// <summary>
		/// Each element becomes a box of width by height on the ground that sends its event.
		/// </summary>
		public void SpawnTriggers(FieldTriggers triggers)
		{
			for (int i = 0; i < triggers.elements.Length; ++i)
			{
				FieldTriggers.Element e = triggers.elements[i];
				GameObject go = new GameObject(e.eventId);
				go.transform.parent = transform;
				go.transform.position = e.position;
				go.transform.rotation = Angle(e);

				BoxCollider box = go.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(e.width, 1f, e.height);
				go.AddComponent<FieldTrigger>().AddEvent(e.eventId, e.values);
			}
		}

		#endregion

		private void OnActorShutdown(ActorShutdown data)
		{
			// Items shut down without an event, so the destroyed ones go here too.
			Character character = data.actor.instance;
			actors.RemoveAll(e => e == null || e == character);
		}

		private void OnChangeMaster(ChangeMaster data)
		{
			if (controller != null && data.master != null && controller.target != data.master)
				Focus(data.master);
		}

		private void OnAutoPlay(AutoPlay data)
		{
			autoPlay = data.auto;
		}

		#region Creation

		/// <summary>
		/// Shots, effects and items are made here from their orders, placed by the order's
		/// transform.
		/// </summary>
		private void OnCreateAmmo(CreateAmmo data)
		{
			Actor owner = data.owner.instance;
			AmmoOrder order = data.order.Get(owner);
			if (order == null || order.prefab.source == null)
				return;

			Ammo ammo = Instantiate(order.prefab.source, data.position, data.rotation) as Ammo;
			order.prefab.transform.Transform(ammo.transform);
			ammo.owner = owner;
			ammo.target = data.target.instance;
			ammo.order = order;
			ammo.power = data.power;
			ammo.powerFlags = data.flags;
		}

		private void OnCreateEffect(CreateEffect data)
		{
			Transform at = data.owner != null ? data.owner.transform : transform;
			Effect effect = CreateEffect(data.owner, at.position, at.rotation, data.order);
			if (effect != null)
				effect.controlID = data.controlID;
		}

		private void OnCreateEffect2(CreateEffect2 data)
		{
			CreateEffect(data.owner, data.position, data.rotation, data.order);
		}

		Effect CreateEffect(Actor owner, Vector3 position, Quaternion rotation, EffectOrder order)
		{
			if (order == null || order.prefab.source == null)
				return null;

			Effect effect = Instantiate(order.prefab.source, position, rotation) as Effect;
			order.prefab.transform.Transform(effect.transform);
			effect.owner = owner;
			effect.order = order;
			return effect;
		}

		private void OnCreateItem(CreateItem data)
		{
			if (data.order == null || data.order.prefab.source == null)
				return;

			Item item = Instantiate(data.order.prefab.source, data.position, data.rotation) as Item;
			item.owner = data.owner;
			RegisterActor(item);
			EventManager.Send(new ItemCreated(item));
		}

		#endregion
	}
}
