/*
 * Skill that plays its sequence, if one is set, and then waits for the current animator state's
 * length before finishing.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Game.Skill
{
	public class SimpleSkill : ActorSkill
	{
	    protected float			activeTime;
		
		public SimpleSkill()
		{}
		
		protected override IEnumerator Execute()
		{
			// 시퀀스 실행.
			if (string.IsNullOrEmpty(sequence) == false)
				Animate(sequence);

			// One frame passes so that layer 0 reports the newly started sequence before its
			// length is read.
			yield return 0;

			// 시퀀스 끝내기. 
			if (string.IsNullOrEmpty(sequence) == false)
			{
				var state = this.animator.GetCurrentAnimatorStateInfo(0);
				WaitFor(state.length);
				while (Wait()) yield return 0;
			}
		}
	}
}
