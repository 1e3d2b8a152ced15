/*
 * Jolts the owner's first body along direction and back within time seconds, then clears the
 * offset and removes itself; Start registers and enters its single state.
 */
using UnityEngine;


namespace Coma.Game
{
	public class ActorShake : ActorPhysics
	{
		protected enum State
		{
			Shake
		}
		
		public float time = 0.08f;
		public Vector3 direction = Vector3.back;
		public float distance = 0.2f;
		public int count = 2;

		#region ActorPhysics
		protected override void Start()
		{
			base.Start();

			if ( fsm != null )
			{
				fsm.AddState(State.Shake, UpdateShake);
				fsm.SetState(State.Shake);
			}
		}
		#endregion



		private void UpdateShake(FsmStatus status)
		{
			switch ( status.condition )
			{
			case FsmCondition.Update:
				{
					float t = Mathf.Clamp(status.elapsed / time, 0.0f, 1.0f);

					if ( owner != null && owner.body1 != null )
					{
						// The absolute sine rises and falls count times as t goes from 0 to 1;
						// with count 2 the full distance is reached at t 0.25 and 0.75.
						float s = Mathf.Abs(Mathf.Sin((180.0f * count) * t * Mathf.Deg2Rad));
						Vector3 translate = direction * distance * s;
						owner.body1.SetTranslate(this, translate);
					}

					if ( t == 1.0f )
					{
						fsm.ExitState();
					}
				}
				break;

			case FsmCondition.Leave:
				owner.body1.ResetTranslate(this);
				Destroy(this);
				break;
			}
		}
	}

}
