/*
 * Walking attack: starts the animation, waits beginDelay, then repeats walkCount times adding an
 * ActorKnockback that pushes the actor along its facing by walkDistance over walkTime, pausing
 * walkInterval between steps, and finally waits endDelay. Each delay is armed with WaitFor and
 * then polled once per frame with Wait. The knockback field holds only the latest step, so a
 * cancel can stop it, and that step's completion callback clears it.
 */
using System;
using System.Collections;
using UnityEngine;
using Coma.Utility;

namespace Coma.Game.Attack
{
	//! The WalkAttack class
	/// 
	public class WalkAttack : ActorAttack
	{
		[Serializable]
		public class WalkAttributes
		{
			public Easing.Type walkEasing;
			public float beginDelay = 0.1f;
			public int walkCount = 4;
			public float walkDistance = 1.0f;
			public float walkTime = 0.2f;
			public float walkInterval = 0.05f;
			public float endDelay = 0.1f;
		}

		private ActorKnockback knockback;
		public WalkAttack.WalkAttributes walkAttributes = new WalkAttributes();
		protected WalkAttack.WalkAttributes attributes { get { return this.walkAttributes; } }
		
		protected override IEnumerator Execute()
		{
			this.Animate(this.sequence, false);
			this.WaitFor(this.attributes.beginDelay);
			while (this.Wait())
				yield return null;
			// With the defaults this is four 1.0-unit steps, taking roughly 0.1 + 4 × (0.2 + 0.05)
			// + 0.1 = 1.2 seconds.
			for (int i = 0; i < this.attributes.walkCount; ++i)
			{
				this.knockback = this.AddComponent<ActorKnockback>();
				if (this.knockback != null)
				{
					this.knockback.easing = this.attributes.walkEasing;
					this.knockback.direction = this.aht.transform.forward;
					this.knockback.distance = this.attributes.walkDistance;
					this.knockback.time = this.attributes.walkTime;
					this.knockback.onComplete = this.OnKnockbackComplete;
				}
				this.WaitFor(this.attributes.walkTime);
				while (this.Wait())
					yield return null;
				this.WaitFor(this.attributes.walkInterval);
				while (this.Wait())
					yield return null;
			}
			this.WaitFor(this.attributes.endDelay);
			while (this.Wait())
				yield return null;
			this.EndAttack();
			yield break;
		}
		
		private void EndAttack()
		{
		}

		protected override void OnCancelledEvent()
		{
			base.OnCancelledEvent();
			this.EndAttack();
			if (this.knockback != null)
				this.knockback.Stop();
		}

		protected void OnKnockbackComplete()
		{
			this.knockback = null;
		}
	}
}
