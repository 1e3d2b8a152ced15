/*
 * Character skill that plays its animation, waits beginDelay, then fires the rush ammo and moves
 * the owner forward every frame for rushTime. It then waits endDelay and removes its ammo and
 * effects; cancelling runs the same cleanup.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Coma.Game.Skill
{
	public class RushSkill : CharacterSkill
	{
		[Serializable]
		public class RushAttributes
		{
			public float		beginDelay		= 0.1f;
			public float		rushTime		= 0.1f;
			public float 		endDelay 		= 0.1f;

			public Easing.Type	rushEasing;
			public bool			rushCollision;
			public string		rushAmmo;
		}
		
		public RushAttributes 	rushAttributes = new RushAttributes();
		
		public RushSkill()
		{}

		protected RushAttributes attributes
		{
			get { return rushAttributes; }
		}

		protected override IEnumerator Execute()
		{
			// 애니메이션
			Animate(sequence);

			// 시작 까지 딜레이
			WaitFor(attributes.beginDelay);
			while (Wait()) yield return 0;

			// 어빌리티 - 이동
			owner.CreateAmmo(owner, attributes.rushAmmo, true);

			WaitFor(attributes.rushTime);
			while(Wait())
			{
				// Each frame targets a point one unit ahead along the owner's current facing.
				Vector3 position = owner.position + owner.transform.forward;
				owner.MoveTo(position);
				yield return 0;
			}
			CollisionRollback();

			// 종료 딜레이
			WaitFor(attributes.endDelay);
			while (Wait()) yield return 0;	

			EndSkill();
		}

		private void EndSkill()
		{
			// Clears the ammo and effects tied to the owner, both at the normal end and on
			// cancellation.
			EventManager.Send(new Coma.Game.Event.RemoveAmmo(owner));
			EventManager.Send(new Coma.Game.Event.RemoveEffect(owner));
			CollisionRollback();
		}

		private void CollisionRollback()
		{

		}

		protected override void OnCancelledEvent()
		{
 			base.OnCancelledEvent();
			EndSkill();
		}
	}
}
