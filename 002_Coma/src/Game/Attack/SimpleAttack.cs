/*
 * Plays the attack sequence, waits one frame, then waits for the length of the animator's current
 * base-layer state, if there is an animator.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game.Attack
{
	public class SimpleAttack : ActorAttack
	{
		protected override IEnumerator Execute()
		{
			this.Animate(this.sequence, false);
			yield return 0f;
			if (this.animator != null)
			{
				AnimatorStateInfo info = base.animator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForSeconds(info.length);
			}
		}
	}
}
