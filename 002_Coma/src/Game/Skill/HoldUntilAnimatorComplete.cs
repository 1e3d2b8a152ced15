using System.Collections;

namespace Coma.Game.Skill
{
	/// <summary>
	/// Holds for the length of the state the actor's animator is playing.
	/// </summary>
	public class HoldUntilAnimatorComplete : Holder
	{
		public HoldUntilAnimatorComplete(Actor actor) : base(actor)
		{
		}

		protected override IEnumerator Hold()
		{
			Actor actor = owner as Actor;
			if (actor != null && actor.animator != null)
				yield return new UnityEngine.WaitForSeconds(actor.animator.GetCurrentAnimatorStateInfo(0).length);
		}
	}
}
