using System.Collections;
using UnityEngine;

namespace Coma
{
	/// <summary>
	/// Keeps an action waiting on a condition, as a coroutine run by its owner until the
	/// condition holds or the holder is stopped.
	/// </summary>
	public abstract class Holder
	{
		protected MonoBehaviour owner;
		private Coroutine coroutine;

		protected Holder(MonoBehaviour owner)
		{
			this.owner = owner;
		}

		protected abstract IEnumerator Hold();

		public Coroutine Play()
		{
			coroutine = owner.StartCoroutine(Hold());
			return coroutine;
		}

		public void Stop()
		{
			if (coroutine != null && owner != null)
				owner.StopCoroutine(coroutine);
			coroutine = null;
		}
	}
}
