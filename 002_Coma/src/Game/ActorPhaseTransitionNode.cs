namespace Coma.Game
{
	/// <summary>
	/// A condition of a phase that, once it succeeds, moves the actor to the phase named next.
	/// </summary>
	public abstract class ActorPhaseTransitionNode : Phases.ConditionNode
	{
		public string next;
	}
}
