using System.Collections;

namespace Coma.Game.Skill
{
	/// <summary>
	/// Holds until the actor's animator has played its current state through once.
	/// </summary>
	public class HoldUntilAnimatorComplete : Holder
	{
		public HoldUntilAnimatorComplete(Actor actor) : base(actor)
		{
		}

		protected override IEnumerator Hold()
		{
			Actor actor = owner as Actor;
			while (actor != null && actor.animator != null && actor.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
				yield return null;
		}
	}
}
