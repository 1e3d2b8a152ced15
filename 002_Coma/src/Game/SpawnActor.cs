/*
 * Instantiates a networked actor from a prefab path and wires it into the field. Execute loads the
 * prefab, assigns the network view ID and calls Initialize to copy the spawn fields onto the
 * actor. It then registers the node and actor with Field.instance and calls PostCreate. Subclasses
 * extend Initialize and PostCreate: they choose the AI component, set master slots, give minions
 * objectives and start them.
 */
using UnityEngine;
using Coma.Game.AI;

using Coma.Data;
using Coma.OutGame.AbyssNest;

namespace Coma.Game
{
	public class SpawnActor
	{
		public string				prefabPath;
		public Vector3 				position;
		public Quaternion 			rotation;
		public Field.Node			node	= null;
		public string				groupID;
		public int					groupIndex;
		public string 				fieldID	= string.Empty;
		public Actor.Flags			flags;
		public Actor.Camp			camp;
		public Actor.Grade			grade;

		public void		Execute(NetworkViewID viewID)
		{
			GameObject go	= ResourceManager.InstantiatePrefab(prefabPath, position, rotation);
			if (null == go)
			{
				// A missing prefab is logged, and nothing is registered.
				Debug.LogError("Failed load prefab : " + prefabPath);
				return;
			}
			go.networkView.viewID = viewID;

			Actor actor = go.GetComponent< Actor >();
			Initialize(actor);
			// 액터 등록
			Field.instance.RegisterNode(node, go.transform);
			Field.instance.RegisterActor(actor);
			
			// FSM 등작 등 후 처리.
			PostCreate(actor);
		}

		protected virtual void Initialize(Actor actor)
		{
			actor.fieldInfo.groupID		= this.groupID;
			actor.fieldInfo.groupIndex	= this.groupIndex;
			actor.fieldID				= this.fieldID;
			actor.flags					= this.flags;
			actor.camp 					= this.camp;
			actor.grade					= this.grade;
		}

		protected virtual void PostCreate(Actor actor)
		{
			if (actor != null && actor.logic == null)
			{
				// If no logic is set yet, the first ActorAI found on the object is used.
				actor.logic = actor.GetComponent< ActorAI >();
			}
		}
	}

	public class SpawnCharacter : SpawnActor
	{
		public int 			level;
		public int			group;
		public int			stars;
		public string		logic;
		public bool			immediatelyPlay;
		public bool			remainDeadbody;

		protected override void Initialize(Actor actor)
		{
			base.Initialize(actor);
			Character character		= actor as Character;
			character.level		= this.level;
			character.group		= this.group;
			character.stars		= this.stars;
		}
		
		protected override void PostCreate(Actor actor)
		{
			int logicIndex = -1;
			var allAIs = actor.GetComponents< ActorAI >();
			for (int i=0; i<allAIs.Length; ++i)
			{
				// The component whose type name, cut by GetLastToken('.'), equals logic becomes
				// the actor's logic; AbyssStage, for example, passes GetType().Name.
				string type = allAIs [i].GetType( ).ToString( ).GetLastToken( '.' );
				if (type == this.logic)
				{
					logicIndex = i;
					actor.logic = allAIs[i];
					break;
				}
			}
			
			// When a match is found, every other ActorAI is destroyed; with no match all of them
			// remain and base.PostCreate picks one.
			if (logicIndex >= 0)
			{
				for (int i=0; i<allAIs.Length; ++i)
				{
					if (i != logicIndex)
						GameObject.Destroy(allAIs[i]);
				}
			}		
			
			base.PostCreate(actor);

			Character character = actor as Character;
			if (null != character)
			{
				// autoShutdown is the inverse of remainDeadbody.
				character.characterAttributes.autoShutdown		= !remainDeadbody;
				// Non-NPC characters with immediatelyPlay set start at once; every other character
				// has its NavMeshAgent disabled instead.
				if (this.immediatelyPlay == true  &&
				    character.flags.Has(Actor.Flags.NPC) == false)
				{
					character.Play();
				}
				else
				{
					var agent		= character.GetComponent< UnityEngine.NavMeshAgent >();
					if (null != agent)
						agent.enabled = false;
				}
			}
		}
	}

	public class SpawnMaster : SpawnCharacter
	{
		public int			slotIndex;
		public long			ownerAUID;

		protected override void Initialize(Actor actor)
		{
			base.Initialize(actor);
			Master master		= actor as Master;
			master.slotIndex	= this.slotIndex;
			master.ownerAUID	= ownerAUID;
		}
	}

	public class SpawnNexusMinion : SpawnCharacter
	{
		public int 				line;

		protected override void PostCreate(Actor actor)
		{
			base.PostCreate(actor);

			var stage		= GameObject.FindObjectOfType<Stage>() as Stage.SiegeMode;
			var character	= actor as Character;
			var ai			= character.logic as MinionAI;

			// The minion takes the objectives for its line index only if the stage has that many
			// for its camp; otherwise ai.objectives is left unchanged.
			if (stage.GetObjectives(camp).Length > line)
			{
				ai.objectives	= stage.GetObjectives(camp)[line];
			}

			character.PlayReserve();
		}
	}

	public class SpawnDefenseMinion : SpawnCharacter
	{
		protected override void PostCreate(Actor actor)
		{
			base.PostCreate(actor);

			var stage		= GameObject.FindObjectOfType<Stage>() as Stage.SiegeMode;
			var character	= actor as Character;
			var ai			= character.logic as MinionAI;

			// Defense minions take their camp's first objectives set whenever one exists.
			if (stage.GetObjectives(camp).Length > 0)
			{
				ai.objectives	= stage.GetObjectives(camp)[0];
			}

			character.PlayReserve();
		}
	}

	public class SpawnCreep : SpawnCharacter
	{
		protected override void PostCreate(Actor actor)
		{
			base.PostCreate(actor);
			
			var character	= actor as Character;

			character.PlayReserve();
		}
	}

	public class SpawnSlave : SpawnCharacter
	{
		public Actor		owner;

		protected override void PostCreate(Actor actor)
		{
			base.PostCreate(actor);

			Slave slave		= actor as Slave;
			// Only an actor that is a Slave receives the owner and is started with PlayReserve.
			if (slave == null)
				return;
			
			slave.owner		= owner;
			slave.PlayReserve();
		}
	}
}
