/*
 * Starts `Main` on the given owner; `Main` wraps `Sub` in an `Enumerator` and then yields every
 * frame forever, so it only ends when the owner stops it.
 */
using System.Collections;
using System.Collections.Generic;
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class CoroutineEndTest
	{
		public CoroutineEndTest(){
		}

		public void Run(MonoBehaviour owner){
			owner.StartCoroutine (Main(owner));
		}

		private IEnumerator Main(MonoBehaviour owner){
			var enumerator = new Enumerator (Sub());
			while(true) yield return 0;
		}

		private IEnumerator Sub(){
			yield return new WaitForSeconds(0.1f);
		}
	}
}
