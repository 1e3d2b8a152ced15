/*
 * Lasts time seconds on an actor: Start announces the effect order named by effect, each frame
 * counts down, and removal sends an event to remove it.
 */
using UnityEngine;


namespace Coma.Game
{
	public class ActorStun : MonoBehaviour
	{
		public float time;
		public string effect;


		private void Start()
		{
			Actor owner = GetComponent<Actor>();

			if ( owner != null )
			{
				EffectOrder order = owner.GetEffectOrder(effect);

				if ( order != null )
				{
					EventManager.Send(new Event.CreateEffect(this, owner, order));
				}
			}
		}

		private void Update()
		{
			time -= Time.deltaTime;
			
			if ( time <= 0.0f )
			{
				Destroy(this);
			}
		}
		
		private void OnDestroy()
		{
			EventManager.Send(new Event.RemoveEffect(this));
		}
	}

}
