/*
 * Runs `Sub(1)`, `Sub(2)` and `Sub(3)` one after another, each started as its own coroutine and
 * awaited by `Main`.
 */
using System.Collections;
using System.Collections.Generic;
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class CoroutineRelayTest
	{
		public CoroutineRelayTest(){
		}

		public void Run(MonoBehaviour owner){
			// A null owner means nothing starts at all.
			if (owner != null) {
				owner.StartCoroutine (Main (owner));
			}
		}

		private IEnumerator Main(MonoBehaviour owner){
			for (int i = 0; i < 3; ++i) {
				yield return owner.StartCoroutine(Sub(i + 1));
			}
		}

		private IEnumerator Sub(int index){
			yield break;
		}
	}
}
