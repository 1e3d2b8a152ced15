/*
 * Chains coroutines through `Do`, which tracks one `Enumerator` at a time: a previous one is
 * stopped on itself and on the owner before the new commands are wrapped, given the stop and
 * complete callbacks, and started.
 */
using System.Collections;
using System.Collections.Generic;
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class CoroutineStopTest
	{
		public delegate IEnumerator Commands();
		
		private MonoBehaviour owner = null;
		private Enumerator enumerator = null;

		public CoroutineStopTest(){
		}

		public void Run(MonoBehaviour owner){
			this.owner = owner;
			Do (TestA);
		}

		private Coroutine Do (Commands commands){
			if (this.enumerator != null) {
				this.enumerator.Stop();
				this.owner.StopCoroutine(this.enumerator);
			}
			this.enumerator = new Enumerator(commands());
			this.enumerator.onStop = OnStop;
			this.enumerator.onComplete = OnComplete;
			return this.owner.StartCoroutine (this.enumerator as IEnumerator);
		}

		private IEnumerator TestA(){
			// Called while TestA's own wrapper is the current one, so `Do` stops that wrapper
			// before TestB starts.
			Do (TestB);
			yield return 0;
		}

		private IEnumerator TestB(){
			// TestB waits on the `Coroutine` returned by `Do`, which has already stopped TestB's
			// own wrapper.
			yield return Do (TestC);
		}

		private IEnumerator TestC(){
			yield break;
		}

		private void OnStop (Enumerator enumerator){
		}

		private void OnComplete(Enumerator enumerator){
		}
	}
}
