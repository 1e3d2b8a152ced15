/*
 * Event data about actors: spawn, shutdown, death, loss of a whole group, hits on a team's master,
 * and an effect placed at a given spot. Characters are kept as ID<Character> built from the
 * Character that is passed in. On ActorShutdown the Field reads that ID's instance and removes it
 * from its actor list, together with any actors already destroyed.
 */
using UnityEngine;

namespace Coma.Game.Event
{
	public class ActorSpawn : EventData
	{
		/// <summary>
		/// Kept as an ID, not as the Character itself; readers get the actor through its instance,
		/// as the Field does.
		/// </summary>
		public readonly ID<Character> actor;

		public ActorSpawn( Character actor )
		{
			this.actor = actor;
		}
	}

	public class ActorShutdown : EventData
	{
		public readonly ID<Character> actor;

		public ActorShutdown( Character actor )
		{
			this.actor = actor;
		}
	}

	public class ActorDead : EventData
	{
		public readonly ID<Character> sender;
		public readonly ID<Character> target;

		public ActorDead( Character sender, Character target )
		{
			this.sender = sender;
			this.target = target;
		}
	}

	// Every actor of the target's group is gone.
	public class ActorGroupDestroy : EventData
	{
		public readonly ID<Character> sender;
		public readonly ID<Character> target;

		public ActorGroupDestroy( Character sender, Character target )
		{
			this.sender = sender;
			this.target = target;
		}
	}

	// A master of team A or B was hit; the AI of that camp listens.
	public class ATeamMasterHit : MasterHit
	{
		public ATeamMasterHit( Character sender, Master target, Power power ) : base( sender, target, power )
		{
		}
	}

	public class BTeamMasterHit : MasterHit
	{
		public BTeamMasterHit( Character sender, Master target, Power power ) : base( sender, target, power )
		{
		}
	}

	public class CreateEffect2 : EventData
	{
		public readonly Actor owner;
		public readonly Vector3 position;
		public readonly Quaternion rotation;
		public readonly EffectOrder order;

		/// <summary>
		/// The Field places this effect at the position and rotation given here, not at the owner's
		/// transform as it does for CreateEffect.
		/// </summary>
		public CreateEffect2( Actor owner, Vector3 position, Quaternion rotation, EffectOrder order )
		{
			this.owner = owner;
			this.position = position;
			this.rotation = rotation;
			this.order = order;
		}
	}
}
