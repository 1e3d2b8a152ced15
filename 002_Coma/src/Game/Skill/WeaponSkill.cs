/*
 * Skill that applies its configured weapon status to aht. Without a sequence the status is applied
 * at once; otherwise it is applied delay seconds into the animation, after which the skill waits
 * out the rest of the clip.
 */
using UnityEngine;
using System.Collections;
using System;

using Coma.Game.Event;

namespace Coma.Game.Skill
{
	public class WeaponSkill : ActorSkill
	{
		[Serializable]
		public class WeaponAttributes
		{
			public float					delay		= 0.0f;
			public WeaponStatusOrder		status		= new WeaponStatusOrder();
		}
		
		public WeaponAttributes 	weaponAttributes = new WeaponAttributes();
		
		public WeaponSkill()
		{}
		
		protected override IEnumerator Execute()
		{
			if(string.IsNullOrEmpty(this.sequence))
			{
				AddStatus();
				yield break;
			}

			Animate(sequence);

			yield return 0.0f;

			WaitFor(weaponAttributes.delay);
			while(Wait()) yield return 0;	
			
			AddStatus();

			var state		= this.animator.GetCurrentAnimatorStateInfo(0);
			// The remaining wait is the clip length minus the delay already spent, so a 1.5 s clip
			// with a 0.5 s delay waits 1.0 s more.
			float time		= state.length - weaponAttributes.delay;			
			WaitFor(time);
			while(Wait()) yield return 0;			
		}
		
		private void AddStatus()
		{
			if (this.aht == null ||
				this.aht.gameObject == null)
				return;
			
			// aht is passed as both the source and the target of the status.
			StatusFactory.Create(aht, aht, weaponAttributes.status);
		}
	}
}
