/*
 * Lifts the owning actor's first body, holds it, then lowers it back, as a one-shot component
 * driven by the base class's state machine. Awake registers the Raise, Stay and Fall handlers and
 * Start enters Raise, so registration must come before the first SetState. Leaving Fall clears the
 * offset, runs onComplete and removes the component.
 */
using UnityEngine;


namespace Coma.Game
{
	public class ActorAirborne : ActorPhysics
	{
		protected enum State
		{
			Raise,
			Stay,
			Fall
		}
		
		public float height;
		public float raiseTime;
		public float stayTime;
		public float fallTime;

		#region ActorPhysics
		protected override void Awake()
		{
			base.Awake();

			if ( fsm != null )
			{
				fsm.AddState(State.Raise, UpdateRaise);
				fsm.AddState(State.Stay, UpdateStay);
				fsm.AddState(State.Fall, UpdateFall);
			}
		}

		protected override void Start()
		{
			base.Start();

			if ( fsm != null )
			{
				fsm.SetState(State.Raise);
			}
		}
		#endregion



		protected void UpdateRaise(FsmStatus status)
		{
			switch ( status.condition )
			{
			case FsmCondition.Enter:
				if ( owner != null && owner.rigidbody != null && owner.rigidbody.useGravity == true )
				{
					Debug.LogWarning(string.Format("Gravity enabled. ({0})", owner.name));
				}
				break;

			case FsmCondition.Update:
				{
					// Progress is elapsed time over raiseTime, clamped, so the exact test t == 1
					// can pass: elapsed 0.6 with raiseTime 0.5 gives 1.2, clamped to 1, which
					// hands over to Stay.
					float t = Mathf.Clamp(status.elapsed / raiseTime, 0.0f, 1.0f);
					float y = easeOutExpo(0.0f, height, t);

					if ( owner != null && owner.body1 != null )
					{
						owner.body1.SetTranslate(this, new Vector3(0.0f, y, 0.0f));
					}

					if ( fsm != null && t == 1.0f )
					{
						fsm.SetState(State.Stay);
					}
				}
				break;
			}
		}

		protected void UpdateStay(FsmStatus status)
		{
			switch ( status.condition )
			{
			case FsmCondition.Update:
				{
					float t = Mathf.Clamp(status.elapsed / stayTime, 0.0f, 1.0f);

					if ( fsm != null && t == 1.0f )
					{
						fsm.SetState(State.Fall);
					}
				}
				break;
			}
		}

		protected void UpdateFall(FsmStatus status)
		{
			switch ( status.condition )
			{
			case FsmCondition.Update:
				{
					float t = Mathf.Clamp(status.elapsed / fallTime, 0.0f, 1.0f);
					// The eased value grows with t, so subtracting it from height moves the body
					// down from the raised offset.
					float y = height - easeInExpo(0.0f, height, t);

					if ( owner != null && owner.body1 != null )
					{
						owner.body1.SetTranslate(this, new Vector3(0.0f, y, 0.0f));
					}

					if ( fsm != null && t == 1.0f )
					{
						fsm.ExitState();
					}
				}
				break;

			case FsmCondition.Leave:
				if ( owner != null && owner.body1 != null )
				{
					owner.body1.ResetTranslate(this);
				}

				if ( onComplete != null )
				{
					onComplete();
				}

				Destroy(this);
				break;
			}
		}
	}

}
