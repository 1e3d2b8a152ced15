/*
 * A MonoBehaviour used to try out coroutines: it starts `Test` once through Unity's
 * `StartCoroutine` and once through `Execute`, and forwards each frame's delta time to
 * `Manager.Update`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity;
using Coma.Utility;
using UnityEngine;

namespace Coma.Test
{
	public class CodeTest : MonoBehaviour
	{
		[Serializable]
		public struct Resources{
			public Coma.Game.Actor master;
			public Coma.Game.Actor enemy;
		}

		public Resources resources;

		private void Start(){
			StartCoroutine(Test("A", true, 1.0f));
			Test ("B", false, 0.0f).Execute ();
		}

		private void Update(){
			Manager.Update (Time.deltaTime);
		}

		private IEnumerator Test(string id, bool async, float delay = 0.0f){
			for (int index = 0; index < 3; ++index) {
				// Only the async run waits, and it waits `delay` seconds on each of the three
				// iterations; with async false the loop yields nothing.
				if(async == true)
					yield return new WaitForSeconds(delay);
			}
		}

		private IEnumerator Run(){
			new CoroutineStopTest().Run (this);
			yield return 0;
		}
	}
}
