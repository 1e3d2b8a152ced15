using UnityEngine;

namespace Coma.Game
{
	/// <summary>
	/// Base of the movements put on an actor from outside (knockback, slide, airborne, shake): a
	/// state machine on the actor's object that its subclass fills, and onComplete when it ends.
	/// </summary>
	public class ActorPhysics : MonoBehaviour
	{
		public System.Action onComplete;

		protected Fsm fsm;
		protected Actor owner;

		protected virtual void Awake()
		{
			owner = GetComponent<Actor>();
			fsm = Fsm.Create(this);
		}

		protected virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		/// <summary>
		/// Puts the actor at position at once, through its navigation agent while that is on.
		/// </summary>
		protected void MoveTo(Vector3 position)
		{
			NavMeshAgent nav = GetComponent<NavMeshAgent>();
			if (nav != null && nav.enabled)
				nav.Move(position - transform.position);
			else
				transform.position = position;
		}

		protected static float easeOutExpo(float start, float end, float t)
		{
			return Easing.GetValue(Easing.Type.EaseOutExpo, start, end, t);
		}

		protected static float easeInExpo(float start, float end, float t)
		{
			// 2^(10(t - 1)): slow at first, then fast; exactly start at t = 0.
			return t <= 0f ? start : start + (end - start) * Mathf.Pow(2f, 10f * (t - 1f));
		}
	}
}
